using UnityEngine;

/// <summary>
/// Plays the game's sound effects by name, once each, through the AudioSource beside it: the clip
/// of a name is Resources "Sounds/<name>". Lives in each scene that plays sounds; callers check it
/// exists.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundFXManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so the last SoundFXManager to wake wins.
	/// </summary>
	public static SoundFXManager instance = null;

	private AudioSource thisAudioSource;

	/// <summary>
	/// Silent while the sound option (Option_SoundFXOn) is off; the option is read at each play, so
	/// the options pages only save it. Volume scales the one sound, ChangeVolume all of them.
	/// </summary>
	public void PlaySound(string SoundName, float Volume = 1.0f)
	{
		if (PlayerPrefs.GetInt("Option_SoundFXOn") > 0)
		{
			thisAudioSource.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + SoundName), Volume);
		}
	}

	public void ChangeVolume(float NewVolume)
	{
		thisAudioSource.volume = NewVolume;
	}

	void Awake()
	{
		instance = this;
		thisAudioSource = GetComponent<AudioSource>();
	}
}
