/*
 * Plays the GateOpen clip when a collider enters this trigger.
 */
using UnityEngine;

public class TriggerGateOpen : MonoBehaviour
{
	public Animation gateAnimation;

	private void OnTriggerEnter(Collider other)
	{
		if (null != gateAnimation)
		{
			gateAnimation.Play("GateOpen");
		}
	}
}
