/*
 * Tracks one craft in progress: the template being crafted and a settable remaining time.
 */
using UnityEngine;

public class CraftTask {

	
	private CraftTemplate		m_template;
	private float 				m_timeRemaining;
	
	public CraftTask( CraftTemplate template, float performanceBonus){
		m_template = template;
		// The duration is scaled by the bonus factor and truncated, so a duration of 90 with a
		// factor of 0.75 gives 67.5, stored as 67.
		m_timeRemaining = (int)(template.Duration * performanceBonus);
	}
	
	public CraftTemplate Template {
		get { return m_template; }
	}
	
	public float TimeRemaining {
		get {return m_timeRemaining;}
		set{ m_timeRemaining = value;}
	}
}
