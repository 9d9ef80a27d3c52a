using UnityEngine;

public class ParticleActivator : MonoBehaviour
{
	//--------------------
	// Member Data
	//--------------------

		//Reference to a particle system object.
		public ParticleSystem m_Particles;
	//--------------------
	// Main Methods
	//--------------------

	// Use this for initialization
	void Start()
	{
			//Disables the particle system before it is used.
			m_Particles.gameObject.SetActive(false);
	}

		//Public method to activate the particle System.
		public void Activate()
		{
				//Enables the Particle System
				m_Particles.gameObject.SetActive(true);
				//Clears the Particle System(in case of re-use) and plays the inital Run.
				m_Particles.Clear();
				// Clear before Play so particles left over from an earlier activation do not show.
				m_Particles.Play();
				m_Particles.enableEmission = true;
		}

		/// <summary>
		/// Only emission stops. Particles already alive finish their lifetime.
		/// </summary>
		public void Deactivate()
		{
				//The particle System no longer Emits.
				m_Particles.enableEmission = false;
		}
}
