using UnityEngine;

public class ServerManagerCreator : MonoBehaviour
{
    public GameObject pfbServerManager = null;

    /// <summary>
    /// Creates the ServerManager from its prefab unless one exists already; it then outlives
    /// scene loads.
    /// </summary>
    void Awake( )
    {
        if (ServerManager.instance == null)
            Instantiate(pfbServerManager);
    }
}
