/*
 * Plays background music clips through one AudioSource on an object that survives scene loads.
 * PlayMusic, PlayRandomAlfeaTrack and PlayTreasureTrack each choose a clip and hand it to
 * InitPlayerThenPlay, which sets the volume from the music option and starts playback. While the
 * treasure flag is set, the first two ignore their choice and restart the last treasure clip. Each
 * frame, Update scales the volume by the transition alpha during a fade. It also starts another
 * random Alfea clip once a non-looping one has finished and its countdown has run out. Video
 * callbacks save and mute the music and effects options, then restore them when the video
 * finishes.
 */
using UnityEngine;

// Plays the music tracks of the game.
public class MusicLibrary : MonoBehaviour 
{
	/// <summary>
	/// Set in OnEnable, so it refers to the most recently enabled component.
	/// </summary>
	public static MusicLibrary instance;
	public AudioSource 	AudioPlayback;	
	/// <summary>
	/// Indexed by casting eTrack to int, so the array order must match the enum order; for example,
	/// TREASURE_URGENT reads Tracks[8].
	/// </summary>
	public AudioClip[] Tracks;	
	public IYoutubeDelegate YoutubeDelegate;

	private bool YoutubeMusicVolumeOn = false;
	private bool YoutubeFXVolumeOn = false;
	private bool isVideoPlaying = false;

	/// <summary>
	/// Target volume, 0 or 1, from the music option; Update multiplies it by the transition alpha.
	/// </summary>
	private float maxVolume;

	/// <summary>
	/// Set by the TransitionStarted event and cleared by Update once the transition ends; while
	/// true, volume setters only update maxVolume.
	/// </summary>
	bool isInTransitionState = false;

	private bool isPlayingAlfeaTrack = false;
	/// <summary>
	/// Seconds left before Update may chain the next Alfea clip; 999 parks it.
	/// </summary>
	private float timerAlfea;
	private eTrack lastAlfeaTrack = eTrack.NULL;

	private bool isPlayingTreasureTrack = false;
	private eTrack lastTreasureTrack = eTrack.NULL;

	/// <summary>
	/// Write-only, so outside code can clear the treasure override before asking for another track.
	/// </summary>
	public bool IsPlayingTreasureTrack
	{
		set
		{
			this.isPlayingTreasureTrack = value;
		}
	}

	public enum eTrack
	{
		INTRO = 0,
		ALFEA_1,
		ALFEA_2,
		ALFEA_3,
		ALFEA_4,
		BOUTIQUE,
		DORM,
		TREASURE_NORMAL,
		TREASURE_URGENT,
		LEVEL_UP,
		END_OF_GAME,
		NUM_TRACKS,
		NULL
	}

	public void PlayMusic(eTrack track)
	{
		AudioPlayback.Stop();
		
		AudioClip currentClip = null;
		if(this.isPlayingTreasureTrack == true)
		{
			currentClip = Tracks[(int)lastTreasureTrack];
		}
		else
		{
			// Matched by enum name, so ALFEA_1 to ALFEA_4 are recorded in lastAlfeaTrack, which
			// the random picker avoids repeating.
			if(track.ToString().Contains("ALFEA"))
			{
				lastAlfeaTrack = track;
			}
			currentClip = Tracks[(int)track];	
			isPlayingTreasureTrack = false;
		}

		AudioPlayback.loop = true;
		// Stops Update from chaining random Alfea clips after a fixed track starts.
		isPlayingAlfeaTrack = false;
		this.InitPlayerThenPlay(currentClip);
	}

	public void PlayRandomAlfeaTrack()
	{
		AudioPlayback.Stop();
		
		AudioClip currentClip = null;
		eTrack newTrack = eTrack.NULL;
		if(this.isPlayingTreasureTrack == true)
		{
			currentClip = Tracks[(int)lastTreasureTrack];
			AudioPlayback.loop = true;
		}
		else
		{
			do
			{
				// The upper bound is exclusive, so this yields 1 to 4, one for each Alfea case.
				int randomNum = UnityEngine.Random.Range(1,5);
				switch(randomNum)
				{
				case 1:
					newTrack = eTrack.ALFEA_1;
					break;
				case 2:
					newTrack = eTrack.ALFEA_2;
					break;
				case 3:
					newTrack = eTrack.ALFEA_3;
					break;
				case 4:
					newTrack = eTrack.ALFEA_4;
					break;
				}
			}while(newTrack == lastAlfeaTrack);

			lastAlfeaTrack = newTrack;

			currentClip = Tracks[(int)lastAlfeaTrack];
			// Not looping, so the clip ends. The 5-second timer counts down from the start of
			// playback, so the next clip can't start within 5 seconds even if this one is shorter.
			AudioPlayback.loop = false;
			isPlayingAlfeaTrack = true;
			timerAlfea = 5.0f; 
			isPlayingTreasureTrack = false;
		}


		this.InitPlayerThenPlay(currentClip);
	}

	public void PlayTreasureTrack()
	{
		lastTreasureTrack = eTrack.NULL;

		// Levels 3, 7 and 9 use the normal track, and 1, 2, 4, 5, 6 and 8 use the urgent one. Any
		// other level leaves NULL, so nothing changes and the current music keeps playing.
		switch(PlayerManager.FairyLevel)
		{
		case 1:
			lastTreasureTrack = eTrack.TREASURE_URGENT;
			break;
		case 2:
			lastTreasureTrack = eTrack.TREASURE_URGENT;
			break;
		case 3:
			lastTreasureTrack = eTrack.TREASURE_NORMAL;
			break;
		case 4:
			lastTreasureTrack = eTrack.TREASURE_URGENT;
			break;
		case 5:
			lastTreasureTrack = eTrack.TREASURE_URGENT;
			break;
		case 6:
			lastTreasureTrack = eTrack.TREASURE_URGENT;
			break;
		case 7:
			lastTreasureTrack = eTrack.TREASURE_NORMAL;
			break;
		case 8:
			lastTreasureTrack = eTrack.TREASURE_URGENT;
			break;
		case 9:
			lastTreasureTrack = eTrack.TREASURE_NORMAL;
			break;
		}

		if(lastTreasureTrack != eTrack.NULL)
		{
			AudioClip currentClip = Tracks[(int)lastTreasureTrack];
			AudioPlayback.loop = true;
			isPlayingTreasureTrack = true;
			this.InitPlayerThenPlay(currentClip);
		}
	}

	public void UpdateVolume()
	{
		float volume = 0;

		// Any positive option value means full volume, otherwise silence; there are no levels in
		// between.
		if(PlayerPrefs.GetInt("Option_MusicOn") > 0)
			volume = 1.0f;

		maxVolume = volume;

		if (isInTransitionState == false)
		       AudioPlayback.volume = volume;
	}

	public void PauseMusic(bool isMusicPaused)
	{
		if(isMusicPaused)
			AudioPlayback.Pause();
		else
			AudioPlayback.Play();
	}

	public void OnWebBrowserActivatedEvent()
	{
		AudioPlayback.Stop();
	}
	
	
	internal void ChangeVolume(float newVolume)
	{
		Utils.DebugLog("***************** ChangeVolume Music "+ newVolume +" ****************************");

		if(AudioPlayback != null)
		{
		
		AudioPlayback.volume = newVolume;
		Utils.DebugLog("***************** (AudioPlayback!=null) ****************************");
		}
		else
		{
		
		Utils.DebugLog("***************** (AudioPlayback==null) ****************************");
		}

	}


	void Awake()
	{     
	    DontDestroyOnLoad(this.gameObject); 
	}

	void OnDisable() 
	{		
		TransitionManager.TransitionStarted -= SetTransitionStateOn;
		TransitionManager.OnFadeOutCompletedEvent -= OnFadeOutCompleteEvent;
		if (YoutubeDelegate != null)	{
			YoutubeDelegate.MPMoviePlaybackStateCallback -= OnYoutubeCallback;
		}
		AudioPlayback.loop = true;
		isPlayingAlfeaTrack = false;
		timerAlfea = 999;
	}

	void OnEnable() 
	{		
		instance = this;
		TransitionManager.TransitionStarted += SetTransitionStateOn;
		TransitionManager.OnFadeOutCompletedEvent += OnFadeOutCompleteEvent;
		if (YoutubeDelegate != null)	{
			YoutubeDelegate.MPMoviePlaybackStateCallback += OnYoutubeCallback;
		}
		AudioPlayback.loop = true;
		isPlayingAlfeaTrack = false;
		timerAlfea = 999;
	}

	private void OnYoutubeCallback(IYoutubeDelegate.MPMoviePlaybackState state)
	{
		switch (state)	{
		case IYoutubeDelegate.MPMoviePlaybackState.MPMoviePlaybackStatePlaying:
			Utils.DebugLog("Playing youtube");
			// Only the first Playing callback saves the options; a repeated one would otherwise
			// save the already-muted zeros.
			if (!isVideoPlaying)
			{
				if (PlayerPrefs.GetInt("Option_MusicOn") == 0)
					YoutubeMusicVolumeOn = false;
				else 
					YoutubeMusicVolumeOn = true;

				if (PlayerPrefs.GetInt("Option_SoundFXOn") == 0)
					YoutubeFXVolumeOn = false;
				else 
					YoutubeFXVolumeOn = true;

				// Writes zeros to the stored options so any code that reads them treats sound as
				// off; UpdateVolume applies this to the music.
				PlayerPrefs.SetInt("Option_MusicOn", 0);
				PlayerPrefs.SetInt("Option_SoundFXOn", 0);
				UpdateVolume();
			}
			isVideoPlaying = true;
			break;
		case IYoutubeDelegate.MPMoviePlaybackState.MPMoviePlaybackStateFinish:
			Utils.DebugLog("Finish youtube");
			// Restores the options only if a Playing callback came first, writing back 1 or 0 from
			// the saved flags.
			if (isVideoPlaying)
			{
				if (YoutubeMusicVolumeOn)
					PlayerPrefs.SetInt("Option_MusicOn", 1);
				else 
					PlayerPrefs.SetInt("Option_MusicOn", 0);

				if (YoutubeFXVolumeOn)
					PlayerPrefs.SetInt("Option_SoundFXOn", 1);
				else 
					PlayerPrefs.SetInt("Option_SoundFXOn", 0);

				UpdateVolume();

			}
			isVideoPlaying = false;
			break;
		}
	}

	// Use this for initialization
	void Start () 
	{			
		maxVolume = 1.0f;
		AudioPlayback.volume = 1.0f;
		this.isPlayingTreasureTrack = false;
		this.isVideoPlaying = false;
	}

	// Update is called once per frame
	void Update () 	
	{	
		if (isInTransitionState == true)
		{
			if (TransitionManager.instance.IsInTransition())
			{
				if (TransitionManager.instance.IsNormalFade())
				{						
					// For example, maxVolume 1 and alpha 0.25 give a volume of 0.25.
					float alpha = TransitionManager.instance.GetAlpha();
					AudioPlayback.volume = maxVolume * alpha;						
				}
			}
			else
			{
				isInTransitionState = false;
			}
		}

		if(isPlayingAlfeaTrack == true)
		{
			if(timerAlfea <= 0.0f)
			{
				if(AudioPlayback.isPlaying == false)
				{
					// Outside any Alfea location, the timer is parked at 999 so the check waits
					// about that many seconds before trying again.
					if(Helpers.GetCurrentAlfeaLocation() == eAlfeaLocation.NULL)
					{
						timerAlfea = 999.0f;
						Utils.DebugLog("Blocked MusicLibrary->Update trying to play alfea track.");
						return;
					}

					this.PlayRandomAlfeaTrack();
				}
			}
			else
			{
				timerAlfea -= Time.deltaTime;
			}
		}
	}

	private void InitPlayerThenPlay(AudioClip currentClip)
	{
		float volume = 0;

		if(PlayerPrefs.GetInt("Option_MusicOn") > 0)
			volume = 1.0f;
		
		
		AudioPlayback.audio.volume = volume;
		maxVolume = volume;

		// During a transition, the volume is left for Update's fade to set.
		if (isInTransitionState == false)
		{
			AudioPlayback.volume = volume;		
		}

		AudioPlayback.clip = currentClip;
		AudioPlayback.Play();
	}
	
	void SetTransitionStateOn()
	{
		isInTransitionState = true;
	}

	void OnFadeInCompleteEvent()
	{
		AudioPlayback.volume = maxVolume;
	}
	
	/// <summary>
	/// Silences and pauses the music; playback resumes through a later Play call, such as
	/// PauseMusic(false).
	/// </summary>
	void OnFadeOutCompleteEvent()
	{
		AudioPlayback.volume = 0;
		AudioPlayback.Pause();
	}
	
	void OnBrowserDismissedEvent()
	{
		AudioPlayback.Play();
	}
	
}
