using UnityEngine;

public class ServerManagerCreator : MonoBehaviour
{
    public GameObject pfbServerManager = null;

    /// <summary>
    /// Awake is empty, so this component creates nothing at startup.
    /// </summary>
    void Awake( )
    {
    }
}
