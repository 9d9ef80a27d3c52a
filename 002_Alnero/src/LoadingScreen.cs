/*
 * Shows a loading background, then loads the scene named in GameInfo_LoadingScene. Start picks a
 * random room background, or the intro one when Intro left UseIntroLoadingScreen at 1, and fades
 * in. Update waits for that fade, then starts an async load that is held back from activating.
 * Once progress passes 0.85 it fades out, and after the fade it activates the scene and, the first
 * time only, stores how long the load took.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour {
	
	private bool bLoadingLevel = false;	// To allow it to render on a frame first.
	/// <summary>
	/// When true, Update returns at once and no load starts, so only the indicator keeps running.
	/// </summary>
	public bool TestingIndicator = false;
	
	public UITexture m_imgBackground;
	public GameObject objFadePanel;
	
	AsyncOperation LevelSync;
	bool bLoadComplete = false;
	bool bSceneActivated = false;

	/// <summary>
	/// Seconds accumulated while progress was at or below 0.85, saved per scene.
	/// </summary>
	private float RecordedLoadingTime;
	private bool bHasPreviousLoadingTime = false;
	private bool bUseIntroLoadingScreen = false;
	/// <summary>
	/// Load time saved by an earlier visit to the same scene, read in Start.
	/// </summary>
	private float PreviousLoadingTime;
	
	// Use this for initialization
	void Start ()
	{
		bLoadComplete = false;
		bSceneActivated = false;
		
		string SceneString = "Game";
		if(PlayerPrefs.HasKey("GameInfo_LoadingScene"))
		{
			SceneString = PlayerPrefs.GetString("GameInfo_LoadingScene");
		}
		
		// The key is per scene, for example GameInfo_LoadTime_MainMenu.
		string sLoadTimeKey = "GameInfo_LoadTime_" + SceneString;
		if(PlayerPrefs.HasKey(sLoadTimeKey))
		{
			PreviousLoadingTime = PlayerPrefs.GetFloat(sLoadTimeKey);
			bHasPreviousLoadingTime = true;
		}
		
		
		// With int arguments, Random.Range excludes the upper bound, so this picks LoadingRoom1 to
		// LoadingRoom7.
		string texturepath = "Loading/LoadingRoom" + Random.Range(1, 8).ToString();
		if(PlayerPrefs.GetInt("UseIntroLoadingScreen") == 1)
		{
			// Load the static texture for intro
			bUseIntroLoadingScreen = true;
			// Cleared so that only the first loading screen after Intro uses the intro art; the
			// spinning indicator is removed for that screen.
			PlayerPrefs.SetInt("UseIntroLoadingScreen", 0);
			
			texturepath = "Loading/LoadingIntro";
			GameObject hLoadingIndicator = GameObject.Find("pfbLoadingIndicator");
			if(hLoadingIndicator != null)
			{
				Destroy(hLoadingIndicator, 0.0f);
			}
		}
		
		Texture2D tBackgroundTexture = Resources.Load(texturepath, typeof(Texture2D)) as Texture2D;
		m_imgBackground.mainTexture = tBackgroundTexture;
		m_imgBackground.gameObject.SetActive(true);
		
		TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEIN, 0.1f);		

		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(TestingIndicator == true)
			return;
		
		if(bLoadComplete)
		{
			if(!TransitionManager.instance.IsInTransition())
			{
				if(!bSceneActivated)
				{
					// Save load time
					string SceneString = "Game";
					if(PlayerPrefs.HasKey("GameInfo_LoadingScene"))
					{
						SceneString = PlayerPrefs.GetString("GameInfo_LoadingScene");
					}
					
					string sLoadTimeKey = "GameInfo_LoadTime_" + SceneString;
					// Only the first recorded time for each scene is kept; later loads never
					// update it.
					if(!PlayerPrefs.HasKey(sLoadTimeKey))
						PlayerPrefs.SetFloat(sLoadTimeKey, RecordedLoadingTime);
					
					bSceneActivated = true;
					// Activation is released only after the fade-out has finished.
					LevelSync.allowSceneActivation = true;
				}
			}
		}
		else
		{
			if(!TransitionManager.instance.IsInTransition())
			{
				Utils.DebugLog("Update TransitionManager.instance.IsInTransition() == false");

				// Until we change it, bLoadingLevel is false, so we start loading. 
				if(bLoadingLevel == false)
				{
					// Start loading our level.
					bLoadingLevel = true;
					
					string SceneString = "MainMenu";
					
					if(PlayerPrefs.HasKey("GameInfo_LoadingScene"))
					{
						SceneString = PlayerPrefs.GetString("GameInfo_LoadingScene");
					}
					
					// In the editor the load is synchronous, so LevelSync stays null and the
					// progress branch never runs.
					if(Application.isEditor)
					{
						Application.LoadLevel(SceneString);
					}
					else
					{
						LevelSync = Application.LoadLevelAsync(SceneString);
						// While activation is held, Unity stops an async load's progress at 0.9,
						// which is why completion is tested against 0.85 instead of isDone.
						LevelSync.allowSceneActivation = false;
					}
				}
				else if(LevelSync != null)
				{
					Utils.DebugLog("Update bLoadingLevel");

					if(LevelSync.progress <= 0.85f)
					{
							Utils.DebugLog("Update LevelSync.progress <= 0.85f");

						RecordedLoadingTime += Time.deltaTime;
						if(bHasPreviousLoadingTime)
						{
							// Use the elapsed time to show the progress.
							float percentage = RecordedLoadingTime / PreviousLoadingTime;
							// Maps elapsed time over the previous time into the range 0.065 to
							// 0.94; for example, half the previous time gives 0.5 * 0.875 + 0.065
							// = 0.5025.
							float ft = Mathf.Clamp(percentage * 0.875f + 0.065f, 0.065f, 0.94f);
						}
						else
						{
							// 1.1764705 is 1/0.85, which stretches progress from 0..0.85 to 0..1
							// before the same mapping is applied.
							float progress = LevelSync.progress * 1.1764705f;
							float ft = Mathf.Clamp(progress * 0.875f + 0.065f, 0.065f, 0.94f);
						}
					}
					else
					{
						TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEOUT, 0.1f);		
						
						bLoadComplete = true;
						// Only for the intro loading screen, the fade panel is pushed far away
						// while the fade-out runs.
						if(bUseIntroLoadingScreen)
						{
							objFadePanel.transform.position = new Vector3(0.0f, 5000, 5000);
						}
					}
				}
			}
		}
	}
}
