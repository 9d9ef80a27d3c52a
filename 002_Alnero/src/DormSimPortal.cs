/*
 * On Start, spawns one of two portal prefabs at this object's position and rotation; TriggerHit
 * asks RoomEditor to enter the simulator room.
 */
using UnityEngine;

public class DormSimPortal : MonoBehaviour {

    public GameObject[] pfbPortals;

    private float objTimer;
    private bool bTriggered;


	// Use this for initialization
	void Start () {

        objTimer = 0;
        bTriggered = false;

        // Fairy level 11 or higher picks index 1, so level 10 gives 0 and level 11 gives 1.
        int portal = (PlayerManager.GetFairyLevel() >= 11) ? 1 : 0;

        Instantiate(pfbPortals[portal], transform.position, transform.rotation);

        objTimer = 0;

    }

    // Update is called once per frame
    void Update () {

        objTimer += Time.deltaTime;
	
	}

    public void TriggerHit()
    {
        if (bTriggered) return;
        RoomEditor.instance.OnEnterSimulatorRoom();
    }
}
