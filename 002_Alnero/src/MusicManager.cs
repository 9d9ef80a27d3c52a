/*
 * Plays one looping track from m_Tracks through a single AudioSource, at full volume or muted
 * depending on the Option_MusicOn preference read by UpdateVolume.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
	public AudioClip[] m_Tracks;
	public AudioSource m_AudioPlayback;
	
	public static MusicManager instance;

	private void Awake()
	{
		instance = this;
		m_AudioPlayback.loop = true;
	}

	public void UpdateVolume()
	{
		float volume = 0f;
		if(PlayerPrefs.GetInt("Option_MusicOn") > 0){
			volume = 1.0f;
		}
		m_AudioPlayback.audio.volume = volume;
	}

	public void PlayMusic(int Track)
	{
		Utils.DebugLog(m_Tracks);

		// Out-of-range indices clamp to the ends: -2 plays track 0, and 7 with five tracks plays
		// track 4.
		if(0 > Track)
			Track = 0;
		if(m_Tracks.Length <= Track)
			Track = m_Tracks.Length - 1;

		AudioClip newTrack = m_Tracks[Track];
		UpdateVolume();
		m_AudioPlayback.Stop();
		m_AudioPlayback.clip = newTrack;
		m_AudioPlayback.Play();
	}

	public void StopMusic()
	{
		m_AudioPlayback.Stop();
	}
}
