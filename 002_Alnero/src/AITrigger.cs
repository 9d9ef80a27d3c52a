/*
 * Holds a public hit counter that Reset sets back to zero.
 */
using UnityEngine;

public class AITrigger : MonoBehaviour {
	public int NumHits;
	
	public AITrigger() {
	
	}
	
	public void Reset() {
		NumHits = 0;	
	}
}
