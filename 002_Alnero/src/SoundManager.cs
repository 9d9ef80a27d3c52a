/*
 * Component that plays button-click and location sounds as one-shots on its own AudioSource; Awake
 * stores the latest instance statically, which stays null until then.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour 
{

	public static SoundManager instance = null;

	public AudioClip clipBtnClick;
	public AudioClip clipDrip01;

	private AudioSource thisAudioSource;

	public void PlayButtonClick()
	{
		thisAudioSource.PlayOneShot( clipBtnClick );
	}
	public void PlayOpenGuiLocation()
	{
		thisAudioSource.PlayOneShot( clipDrip01 );
	}


	// Use this for initialization
	void Awake () 
	{
		instance = this;
		thisAudioSource = GetComponent<AudioSource>();
	}
}
