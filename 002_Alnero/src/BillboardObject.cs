/*
 * Turns its object each frame to follow the main camera's yaw, offset by -45 degrees and kept
 * upright. GetAxis maps an Axis value to a unit vector, with up as the default.
 */
using UnityEngine;

public class BillboardObject : MonoBehaviour 
{
	private Camera referenceCamera;
	public bool reverseFace;
	
	public enum Axis { up, down, left, right, forward, back };
	public Axis axis;
		
	public Vector3 GetAxis (Axis refAxis)
	{
		switch(refAxis)
		{
			case Axis.down:
				return Vector3.down;
			case Axis.forward:
				return Vector3.forward;
			case Axis.back:
				return Vector3.back;
			case Axis.left:
				return Vector3.left;
			case Axis.right:
				return Vector3.right;
		}
		
		return Vector3.up;
	}
	
	// Use this for initialization
	void Awake () 
	{
		if(!referenceCamera)
			referenceCamera = Camera.main;
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 j = referenceCamera.transform.eulerAngles;
		// Zeroing pitch keeps the object upright; only yaw and roll follow the camera.
		j.x = 0;
		j.y -= 45;
		transform.eulerAngles = j;
	}
}
