/*
 * Spawns a wings prefab, loops its "BelievixIdle" animation and spins it about Y, while TriggerHit
 * asks RoomEditor to replay ceremony 10 once.
 */
using UnityEngine;

public class DormWings : MonoBehaviour {

    public GameObject[] pfbWings;

    private GameObject objWings;
    private float objTimer;
    private bool bAnimSet;
    private bool bTriggered;


	// Use this for initialization
	void Start () {

        objTimer = 0;
        bAnimSet = false;
        bTriggered = false;

        SetHouse(0);

    }

    public void SetHouse(int House)
    {
        // Only the first call spawns; later calls with any House are ignored while the wings
        // exist.
        if (objWings != null) return;

        objWings = Instantiate(pfbWings[House], transform.position, transform.rotation) as GameObject;
        bAnimSet = false;
        objTimer = 0;
    }

    // Update is called once per frame
    void Update () {

        if (objWings == null) return;

        // Animation setup waits for the first Update after spawning, then runs once.
        if (bAnimSet == false)
        {
            objWings.animation.Play("BelievixIdle");
            objWings.animation["BelievixIdle"].wrapMode = WrapMode.Loop;
            bAnimSet = true;
        }

        objTimer += Time.deltaTime;
        // Y turns 30 degrees per second, so after 3 s it is 90; X stays 0 and Z stays 270.
        objWings.transform.eulerAngles = new Vector3(0, objTimer * 30, 270);
	}

    public void TriggerHit()
    {
        if (bTriggered) return;
        // Set before the call so later hits return immediately.
        bTriggered = true;

        RoomEditor.instance.OnReplayCeremony(10);
    }
}
