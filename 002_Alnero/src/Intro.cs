/*
 * Runs the game's launch sequence. Start copies the inspector build settings into levelinfo, seeds
 * default option prefs, starts analytics and social plugins, and unpacks any fairyclub.zip into
 * the data folder. Update then drives a timed state machine: it fades the EM splash in and out,
 * shows the intro letter only when the player's game stage is INVALID, and in IS_END prepares the
 * managers and loads the LoadingScreen scene with the next scene name stored in PlayerPrefs. Taps
 * skip ahead through the states. StartSpreadsheetUpdate and UpdateSpreadsheetDownload fetch 13
 * sheets into .txt files and set UseLocalSpreadsheets once all of them have been saved.
 */
using UnityEngine;
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;

public class Intro : MonoBehaviour {

	/// <summary>
	/// States of the Update machine. The splash states come in threes: FADEIN shows a screen and
	/// starts a fade, WAIT counts down, and FADEOUT counts down again before the screen is hidden.
	/// </summary>
	public enum eIntroState
	{
		IS_FADEIN_PUBLISHER,
		IS_WAIT_PUBLISHER,
		IS_FADEOUT_PUBLISHER,
		IS_FADEIN_EM,
		IS_WAIT_EM,
		IS_FADEOUT_EM,
		IS_FADEIN_INTROLETTER,
		IS_WAIT_INTROLETTER,
		IS_FADEOUT_INTROLETTER,
		IS_END,
		IS_DEBUG_DOWNLOAD_SPREADSHEETS
	}

	//=============================
	// PUBLIC
	//=============================

	public eGameSKU m_GameSKU;
	public eGameVendor m_GameVendor;
	public eGamePlatform m_GamePlatform = eGamePlatform.IOS;
	public eGameIAPSystem m_GameIAPSystem = eGameIAPSystem.APPLE;
	public GameObject m_EMScreen;
	public GameObject m_PublisherScreen;
	public GameObject m_IntroLetter;
	public GameObject m_IntroLetter_Overlay_RU;
	
	//==============================
	// PRIVATE
	//=============================
	private eIntroState m_CurState;
	/// <summary>
	/// Seconds left in the current state, counted down by Time.deltaTime. Transitions set it to 3.5
	/// for a splash, 0.6 to cover a 0.5 s fade, or 20.5 for the letter.
	/// </summary>
	private float m_StateTimer;
	/// <summary>
	/// Holds one pending request per sheet, at the same index as its name in m_DebugDownloadNames;
	/// an entry is set to null once it has been handled.
	/// </summary>
	private WWW[] m_hDebugDownload;
	private string[] m_DebugDownloadNames;
	/// <summary>
	/// Number of sheets saved without error; when it reaches 13, the download is complete.
	/// </summary>
	private int m_SheetsDownloaded;

	//============================
	// INITIALIZATION.
	//============================
	void Start ()
	{
		// Starts the sequence at the EM splash. Both screens are hidden so that the FADEIN states
		// are what turn them on.
		m_CurState = eIntroState.IS_FADEIN_EM;
		m_StateTimer = 0;
		m_EMScreen.SetActive(false);
		m_PublisherScreen.SetActive(false);
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		// Pushes the inspector build settings into the shared levelinfo instance.
		levelinfo.instance.GamePlatform = m_GamePlatform;
		levelinfo.instance.GameIAPSystem = m_GameIAPSystem;
		levelinfo.instance.GameSKU = m_GameSKU;
		levelinfo.instance.GameVendor = m_GameVendor;
		
		// Default options data.
		if(PlayerPrefs.HasKey("Option_MusicOn") == false)
			PlayerPrefs.SetInt("Option_MusicOn", 1);
		if(PlayerPrefs.HasKey("Option_SoundFXOn") == false)
			PlayerPrefs.SetInt("Option_SoundFXOn", 1);
		if(PlayerPrefs.HasKey("Option_PopupSpeed") == false)
			PlayerPrefs.SetInt("Option_PopupSpeed", 0);
		if(PlayerPrefs.HasKey("Option_PopupPos") == false)
			PlayerPrefs.SetInt("Option_PopupPos", 0);
		
		// Tells LoadingScreen to use the intro background; LoadingScreen sets this back to 0 once
		// it has read it.
		PlayerPrefs.SetInt("UseIntroLoadingScreen", 1);
		PlayerPrefs.SetInt("ReplayLevelUp", 0);
		
		GoogleAnalytics.LogScreen("Intro", true);
		FacebookCombo.init();
		TwitterCombo.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");

		Application.targetFrameRate = 60;
		
		// Move any external game data over to the storage file
		LoadGameDataUpdate();

		VideoAdManager.SetUpAdColony();
	}
	
	/// <summary>
	/// Unpacks fairyclub.zip from the data folder into that same folder. If the file cannot be
	/// opened, the error is logged and the file is left in place. Once it has been opened, it is
	/// deleted whether extraction succeeded, failed the integrity check, or threw.
	/// </summary>
	void LoadGameDataUpdate()
	{
		string FilePath = Helpers.GetFileFolderPath();
		string FileFairyPath = FilePath + "fairyclub.zip";
		if (!File.Exists(FileFairyPath))
			return;

		FileStream stream = null;
		
		try
		{
			stream = new FileStream(FileFairyPath, FileMode.Open);
		}
		catch
		{
			Utils.DebugLog("GameData file open exception: " + FileFairyPath);
		}
		
		if (stream != null)
		{
			try
			{
				ZipFile myZipFile = new ZipFile(stream);
				int nGameDataFilesUpdated = 0;
				// TestArchive(true) checks every entry's data before anything is written, so a
				// corrupt archive overwrites no files.
				if (!myZipFile.TestArchive(true))
				{
					Utils.DebugLog("Zip file failed integrity check!");
					// Clearing IsStreamOwner makes Close leave the FileStream alone, so it is
					// closed explicitly on the next line.
					myZipFile.IsStreamOwner = false;
					myZipFile.Close(); // Ensure we release resources
					stream.Close();
				}
				else
				{
	
					foreach (ZipEntry e in myZipFile)
					{
						if (e.IsFile)
						{
							string filename = e.Name;

							// Skips macOS Finder metadata entries packed into the archive.
							if (filename.Contains("DS_Store") == true)
							{
								continue;
							}
							
							// create the file from the zip entry
							Utils.DebugLog("Unpacking zip file entry: " + filename);
							
							byte[] buffer = new byte[4096];         // 4K is optimum
							Stream zipStream = myZipFile.GetInputStream(e);
							
							// Write the file to the data folder.
							string FilePath2 = Helpers.GetFileFolderPath() + Path.GetFileName(filename);
							
							// Path.GetFileName drops any folders in the entry name. Every file
							// therefore lands flat in the data folder, and entries that share a
							// name overwrite one another in archive order.
							using (FileStream streamWriter = File.Create(FilePath2)) {
								StreamUtils.Copy(zipStream, streamWriter, buffer);
							}
							
							nGameDataFilesUpdated++;
						}
					}

					myZipFile.IsStreamOwner = false;
					myZipFile.Close(); // Ensure we release resources
					stream.Close();

					// 13 or more unpacked files, the same count StartSpreadsheetUpdate fetches,
					// switch the game to local spreadsheets. With 12 or fewer, the flag keeps
					// whatever value it had.
					if (nGameDataFilesUpdated >= 13)
					{
						PlayerPrefs.SetInt("UseLocalSpreadsheets", 1);
					}
				}
			}
			catch
			{
				Utils.DebugLog("Zip file error!");
			}

			// Now delete the zip file
			Utils.DebugLog("Removing zip file");
			File.Delete(FileFairyPath);
		}
	}
	
	//=============================================
	// UPDATE
	//=============================================
	void Update () 
	{
		// ESC key quit.
		if(Input.GetKeyDown(KeyCode.Escape))
			Application.Quit();

		// Only landscape readings change the screen orientation; portrait, face-up and unknown
		// readings keep the current one.
		switch(Input.deviceOrientation)
		{
			case DeviceOrientation.LandscapeLeft:
				Screen.orientation = ScreenOrientation.LandscapeLeft;
				break;
			case DeviceOrientation.LandscapeRight:
				Screen.orientation = ScreenOrientation.LandscapeRight;
				break;
		}

		switch (m_CurState)
		{
		case eIntroState.IS_FADEIN_PUBLISHER:
		{
			m_PublisherScreen.SetActive(true);
			TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEIN, 0.5f);		
			m_CurState = eIntroState.IS_WAIT_PUBLISHER;
			m_StateTimer = 3.5f;
		}
			break;
		case eIntroState.IS_WAIT_PUBLISHER:
		{
			m_StateTimer -= Time.deltaTime;
			// When the timer runs out, the screen fades out normally. Otherwise a tap after the
			// first 0.7 s (timer below 2.8) jumps straight to the intro letter, with 0.6 s left
			// for the fade to finish.
			if(m_StateTimer < 0)
			{
				TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEOUT, 0.5f);		
				m_CurState = eIntroState.IS_FADEOUT_PUBLISHER;
				m_StateTimer = 0.6f;
			}
			//                   - Prevent input counting against too early
			else if(m_StateTimer < 3.5f - 0.7f && Input.GetMouseButtonDown(0))
			{
				TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEOUT, 0.5f);		
				m_CurState = eIntroState.IS_FADEIN_INTROLETTER;
				m_StateTimer = 0.6f;
			}
		}
			break;
		case eIntroState.IS_FADEOUT_PUBLISHER:
		{
			m_StateTimer -= Time.deltaTime;
			if(m_StateTimer < 0)
			{
				m_PublisherScreen.SetActive(false);
				m_CurState = eIntroState.IS_FADEIN_EM;
			}
			else if(Input.GetMouseButtonDown(0))
			{
				// A tap during this fade-out also skips the EM splash. The fade already running
				// continues, and 0.6 s is waited again before the letter appears.
				m_CurState = eIntroState.IS_FADEIN_INTROLETTER;
				m_StateTimer = 0.6f;
			}
		}
			break;

		case eIntroState.IS_FADEIN_EM:
		{
			m_EMScreen.SetActive(true);
			TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEIN, 0.5f);		
			m_CurState = eIntroState.IS_WAIT_EM;
			m_StateTimer = 3.5f;
		}
			break;
		case eIntroState.IS_WAIT_EM:
		{
			m_StateTimer -= Time.deltaTime;
			// After 3.5 s the screen fades out. A tap fades out too, with no 0.7 s guard here, and
			// goes straight to the letter state.
			if(m_StateTimer < 0)
			{
				TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEOUT, 0.5f);		
				m_CurState = eIntroState.IS_FADEOUT_EM;
				m_StateTimer = 0.6f;
			}
			else if(Input.GetMouseButtonDown(0))
			{
				TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEOUT, 0.5f);
				m_CurState = eIntroState.IS_FADEIN_INTROLETTER;
				m_StateTimer = 0.6f;
			}
		}
			break;
		case eIntroState.IS_FADEOUT_EM:
		{
			m_StateTimer -= Time.deltaTime;
			if(m_StateTimer < 0)
			{
				m_EMScreen.SetActive(false);
				m_CurState = eIntroState.IS_FADEIN_INTROLETTER;
				// A timer of zero lets IS_FADEIN_INTROLETTER act on its first frame, because that
				// state tests for <= 0.
				m_StateTimer = 0;
			}
			else if(Input.GetMouseButtonDown(0))
			{
				m_CurState = eIntroState.IS_FADEIN_INTROLETTER;
				m_StateTimer = 0.6f;
			}
		}
			break;
		case eIntroState.IS_FADEIN_INTROLETTER:
		{
			// Any stage other than INVALID skips the letter entirely and goes to IS_END after a
			// 0.6 s fade-out.
			if(PlayerManager.CurrentGameStage != eGameStageWelcome.INVALID)
			{
				TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEOUT, 0.5f);		
				m_CurState = eIntroState.IS_END;
				m_StateTimer = 0.6f;
			}
			else
			{
				// Otherwise the remaining fade time is waited out, then both splashes are hidden
				// and the letter fades in.
				m_StateTimer -= Time.deltaTime;
				if(m_StateTimer <= 0) // LOL Inverse from above
				{
					m_EMScreen.SetActive(false);
					m_PublisherScreen.SetActive(false);
					m_IntroLetter.SetActive(true);
					// The Russian overlay is shown only for language code ru and is explicitly
					// hidden for every other language.
					string languageCode = PreHelpers.GetLanguageCode();
					if (languageCode == "ru")
					{
						m_IntroLetter_Overlay_RU.SetActive(true);
					}
					else
					{
						m_IntroLetter_Overlay_RU.SetActive(false);
					}

					TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEIN, 0.5f);		
					m_CurState = eIntroState.IS_WAIT_INTROLETTER;
					// The letter stays up for 20.5 s unless it is tapped.
					m_StateTimer = 20.5f;
				}
				}
		}
			break;
		case eIntroState.IS_WAIT_INTROLETTER:
		{
			m_StateTimer -= Time.deltaTime;
			if(m_StateTimer < 0)
			{
				TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEOUT, 0.5f);		
				m_CurState = eIntroState.IS_FADEOUT_INTROLETTER;
				m_StateTimer = 0.6f;
			}
			else if(Input.GetMouseButtonDown(0))
			{
				// A tap ends the letter early and goes straight to IS_END; the letter objects stay
				// active until the scene changes.
				TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEOUT, 0.5f);
				m_CurState = eIntroState.IS_END;
				m_StateTimer = 0.6f;
			}
		}
			break;
		case eIntroState.IS_FADEOUT_INTROLETTER:
		{
			m_StateTimer -= Time.deltaTime;
			if(m_StateTimer < 0)
			{
				m_IntroLetter.SetActive(false);
				m_IntroLetter_Overlay_RU.SetActive(false);
				m_CurState = eIntroState.IS_END;
				m_StateTimer = 0;
			}
			else if(Input.GetMouseButtonDown(0))
			{
				m_CurState = eIntroState.IS_END;
				m_StateTimer = 0.6f;
			}
		}
			break;

		case eIntroState.IS_END:
		{
			m_StateTimer -= Time.deltaTime;
			// Because the test is <= 0, the zero timer from IS_FADEOUT_INTROLETTER loads at once,
			// while the 0.6 s set by the tap paths waits for the fade.
			if(m_StateTimer <= 0)
			{
				// The timer is parked far above zero so this block runs only once while the scene
				// load is pending.
				m_StateTimer = 10000;
				InventoryManager.Touch();
				SkillTemplateManager.Touch();
				SettingsManager.Touch();

				// On a first run, INVALID is replaced by FIRST_LAUNCH before MaxFairyLevel is
				// called.
				if (PlayerManager.CurrentGameStage == eGameStageWelcome.INVALID)
				{
					// Start at the first launch
					PlayerManager.CurrentGameStage = eGameStageWelcome.FIRST_LAUNCH;
				}
				
				PlayerManager.MaxFairyLevel();

				Alnero.DeviceTest.Init();

				// Testing:
				if(PlayerPrefs.GetInt("ForceFaragondaVisit") != 0)
				{
					// A nonzero ForceFaragondaVisit is consumed once: it is cleared, and
					// Room_Faragonda is loaded instead of MainMenu.
					PlayerPrefs.SetInt("ForceFaragondaVisit", 0);
					PlayerPrefs.SetString("GameInfo_LoadingScene", "Room_Faragonda");
				}
				else
				{
					PlayerPrefs.SetString("GameInfo_LoadingScene", "MainMenu");
				}
				
				// LoadingScreen reads GameInfo_LoadingScene to pick the scene it loads next.
				Application.LoadLevel("LoadingScreen");
			}
		}
			break;
			
		case eIntroState.IS_DEBUG_DOWNLOAD_SPREADSHEETS:
		{
			// Polls the downloads every frame. StartSpreadsheetUpdate must have run first, because
			// otherwise the request array is null. When all sheets are in, the state moves to the
			// letter after a 0.6 s fade.
			if(UpdateSpreadsheetDownload())
			{
				TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEOUT, 0.5f);		
				m_CurState = eIntroState.IS_FADEIN_INTROLETTER;
				m_StateTimer = 0.6f;
			}			
		}
			break;
		}
	}

	/// <summary>
	/// Builds the request for one sheet from its name and a locale column number. The WWW request
	/// begins on creation and is polled through isDone.
	/// </summary>
	private WWW DownloadXML(string Name, int LocaleColumn)
	{
		WWW hRequest = new WWW("http://app.content-host.example/www/include/getxmlparsed_locale.php?name=" + Name + "&localecolumn=" + LocaleColumn);
		return hRequest;
	}
	
	/// <summary>
	/// Starts all 13 requests at once and resets the counter; the name at each index becomes that
	/// sheet's file name. Sheets with language suffixes pass columns 2, 4 and 5; the rest pass 0.
	/// </summary>
	public void StartSpreadsheetUpdate()
	{
		m_hDebugDownload = new WWW[13];
		m_DebugDownloadNames = new string[13];
		
		m_hDebugDownload[0] = DownloadXML("AvatarItems", 0);
		m_DebugDownloadNames[0] = "AvatarItems";
		
		m_hDebugDownload[1] = DownloadXML("DormItems", 0);
		m_DebugDownloadNames[1] = "DormItems";
		
		m_hDebugDownload[2] = DownloadXML("InventoryItems", 0);
		m_DebugDownloadNames[2] = "InventoryItems";
		
		m_hDebugDownload[3] = DownloadXML("Skills", 0);
		m_DebugDownloadNames[3] = "Skills";
		
		m_hDebugDownload[4] = DownloadXML("Errands", 0);
		m_DebugDownloadNames[4] = "Errands";

		m_hDebugDownload[5] = DownloadXML("Settings", 0);
		m_DebugDownloadNames[5] = "Settings";

		m_hDebugDownload[6] = DownloadXML("Localisations_EN", 2);
		m_DebugDownloadNames[6] = "Localisations_EN";

		m_hDebugDownload[7] = DownloadXML("Localisations_RU", 4);
		m_DebugDownloadNames[7] = "Localisations_RU";
	
		m_hDebugDownload[8] = DownloadXML("Localisations_IT", 5);
		m_DebugDownloadNames[8] = "Localisations_IT";

		m_hDebugDownload[9] = DownloadXML("MyStory_EN", 2);
		m_DebugDownloadNames[9] = "MyStory_EN";

		m_hDebugDownload[10] = DownloadXML("MyStory_RU", 4);
		m_DebugDownloadNames[10] = "MyStory_RU";

		m_hDebugDownload[11] = DownloadXML("MyStory_IT", 5);
		m_DebugDownloadNames[11] = "MyStory_IT";

		m_hDebugDownload[12] = DownloadXML("Packs", 0);
		m_DebugDownloadNames[12] = "Packs";
		
		m_SheetsDownloaded = 0;
	}
	
	/// <summary>
	/// Called once per frame. It saves each finished, error-free request as name plus .txt in the
	/// data folder and counts it. A finished request is set to null whether it failed or not, so
	/// each one is handled once. A sheet that errors is not requested again, and the count then
	/// stays below 13, so this returns false from then on.
	/// </summary>
	public bool UpdateSpreadsheetDownload()
	{
		for(int i = 0 ; i < 13 ; i++)
		{
			if(m_hDebugDownload[i] != null)
			{
				if(m_hDebugDownload[i].isDone)
				{
					if(String.IsNullOrEmpty(m_hDebugDownload[i].error))
					{
						// Write the file to the data folder
						string FilePath = Helpers.GetFileFolderPath();
						string FilePath2 = FilePath + m_DebugDownloadNames[i];
						FilePath2 += ".txt";
						
						StreamWriter filestream = File.CreateText(FilePath2);
						filestream.Write(m_hDebugDownload[i].text);
						filestream.Close();
						
						m_SheetsDownloaded++;
					}
					
					m_hDebugDownload[i] = null;			
				}
			}
		}
		
		// Slides the EM screen down 96 units per saved sheet as visible progress; for example, 5
		// sheets gives y = -480.
		m_EMScreen.transform.position = new Vector3(0.0f, -m_SheetsDownloaded * 96, 0.0f);
		if(m_SheetsDownloaded == 13)
		{
			// This is the same flag that LoadGameDataUpdate sets after unpacking the zip.
			PlayerPrefs.SetInt("UseLocalSpreadsheets", 1);
			return true;
		}
		
		return false;
	}
}
