/*
 * Plays a fairy level-up ceremony as a scene script: Start picks the music, logs an analytics
 * event, shows the characters for the reached level and drops a treasure. Update then drives a
 * per-frame state machine, either the standard level-up sequence or the final-ceremony party
 * sequence chosen by m_bIsFinalCeremony. Both sequences share one countdown timer and the current
 * speech bubble, reset progress unless a replay is running, wait for the social-sharing panel to
 * close, save dirty data and load the loading screen. A replay is flagged in PlayerPrefs and takes
 * its fairy level from there rather than from PlayerManager.
 */
using UnityEngine;
using System;
using JsonFx.Json;


public class LevelUpManager : MonoBehaviour {


  /// <summary>
  /// Both update loops share these states, but each walks a different subset in its own order. The
  /// final ceremony uses the WIZGIZ, disco-ball and party states, and the level-up uses the popup
  /// states.
  /// </summary>
  public enum eLevelUpState
  {
    LUS_PREINIT,
    LUS_INIT,
    LUS_FARAGONDA_SPEECH,
    LUS_FARAGONDA_SPEECH_FX1,
    LUS_FARAGONDA_SPEECH_POSTDELAY,
    LUS_HOUSEFAIRY_SPEECH,
    LUS_HOUSEFAIRY_SPEECH_POSTDELAY,
    LUS_SHOWPOPUP,
    LUS_WAITPOPUP,
    LUS_IDLE,
    LUS_WIZGIZ_DANCE_TIMETOPARTYLOOP,      
    LUS_WIZGIZ_DANCE_TIMETOPARTYLOOP_WAIT, 
    LUS_WIZGIZ_DANCE_START,                
    LUS_WIZGIZ_DANCE_START2,               
    LUS_LOWERDISCOBALL,                    
    LUS_PARTYFXLOOP,                       
    LUS_FARAGONDA_EXIT_SPEECH,             
    LUS_FARAGONDA_EXIT_SPEECH_POSTDELAY,
    LUS_WAITFORSOCIALEVENT,
    LUS_STARTFADEOUT,
    LUS_PLAYVIDEO,
    LUS_EXIT,
  }

  // INSPECTOR
  public GameObject[] m_pfbTreasures;
  /// <summary>
  /// Spawn point whose position and rotation the treasure prefab copies in Start.
  /// </summary>
  public GameObject   m_pfbTreasurePos;
  /// <summary>
  /// In the final ceremony this starts 4 units up and is eased down to 0 during LUS_LOWERDISCOBALL.
  /// </summary>
  public GameObject   m_pfbDiscoBall;
  public GameObject   m_pfbDiscoBallProjector;
  public GameObject   m_pfbFXBelievix;
  public GameObject   m_pfbFXThanks;
  public GameObject   m_pfbFXHeart;
  /// <summary>
  /// Indexed by m_PlayerHouse, so it needs at least six entries when a house maps to index 5.
  /// </summary>
  public GameObject[] m_pfbFXWings;
  public GameObject   m_pfbFXBloomixWings;
  public GameObject   m_pfbLevelUpPopup;
  public GameObject   m_pfbSpeechBubble;
  public GameObject   m_pfbMagicSparkle;
  public GameObject   m_pfbLevelUpWings;
  /// <summary>
  /// The fairy that speaks, spins, celebrates and, in the final ceremony, receives the wings.
  /// </summary>
  public GameObject   m_FairyObj;
  public Camera       m_GUICamera;
  public Camera       m_RenderCamera;

  /// <summary>
  /// Selects UpdateFinalCeremony over UpdateLevelUp every frame, and also triggers
  /// SetupFinalCeremony in Start.
  /// </summary>
  public bool         m_bIsFinalCeremony  = false;



  /// <summary>
  /// Destroyed and nulled when the popup releases input, but not assigned in this class.
  /// </summary>
  private GameObject  m_CurLevelUpPopup;
  private GameObject  m_CurSpeechBubble;
  /// <summary>
  /// Polled by LUS_WAITPOPUP. It becomes true at once in a replay, or when OnLevelUpBlockInputEvent
  /// receives false.
  /// </summary>
  private bool        m_bPopupComplete;


  /// <summary>
  /// Indices 0 to 5 are switched on by SetupCharacters as the fairy count passes set thresholds.
  /// </summary>
  public  GameObject[] m_CharacterList;
  /// <summary>
  /// SetupCharacters swaps the player's house fairy into slot 0, so later code treats index 0 as
  /// the house fairy.
  /// </summary>
  public  GameObject[] m_FairyList;
  /// <summary>
  /// Paired with m_FairyList by index: fairy i is moved to position i and turned to face the
  /// opposite way.
  /// </summary>
  public  GameObject[] m_FairyPositionList;
  
  /// <summary>
  /// The single state shared by both update loops.
  /// </summary>
  private eLevelUpState m_State = eLevelUpState.LUS_PREINIT;
  /// <summary>
  /// One countdown reused by every timed state. Each state sets it on entry and moves on once it
  /// drops below zero.
  /// </summary>
  private float m_Timer = 0.5f;
  /// <summary>
  /// Countdown until the house fairy may start another random celebration in UpdateFairyPartyAnims.
  /// </summary>
  private float m_FairyCelebrateTimer = 0;
  /// <summary>
  /// Phase of the party effect loop: 0 restarts the first effect, 1 waits, 2 restarts the second, 3
  /// waits and wraps to 0.
  /// </summary>
  private int   m_FXLoopIndex;
  /// <summary>
  /// Holds a value from 0 to 5, derived from PlayerManager.House in SetupCharacters.
  /// </summary>
  private int   m_PlayerHouse;
  /// <summary>
  /// Wings created under the fairy's spine bone in the final ceremony, so their spin and idle clips
  /// can be played later.
  /// </summary>
  private GameObject m_FairyWingsObj;

  /// <summary>
  /// Only used to log each state change once. It starts at the default value, LUS_PREINIT, so the
  /// first log appears when LUS_INIT is entered.
  /// </summary>
  private eLevelUpState laststate;
  // ---------------------------------------------------------------------------
  
  void Start()
  {
    // Start resets the state and the delay itself, so the ceremony begins from the top even if the
    // field values were changed.
    m_State = eLevelUpState.LUS_PREINIT;
    m_Timer = 0.5f;  // hold still for a moment befor starting the camera pan

    // The call's only visible purpose is to reach TextManager before the speech bubbles later ask
    // it for strings.
    TextManager.Touch();  // make sure the text manager gets an early head start

    // Music is skipped entirely when no MusicLibrary instance exists.
    if (MusicLibrary.instance != null)
    {
      // Cleared before any ceremony track is chosen.
      MusicLibrary.instance.IsPlayingTreasureTrack = false;

      // we set the music according to the fairy you are unlocking at this cermony 
      // (or whether it's a win ceremony, or a 10-day anniversary)
      string levelUpType = PlayerManager.GetLevelUpCeremonyType(GetCurrentFairyLevel());
      // A ceremony type other than these three cases leaves the current music unchanged.
      switch(levelUpType)
      {
        case "Standard":
          MusicLibrary.instance.PlayMusic(MusicLibrary.eTrack.LEVEL_UP);
          break;
        case "BelievixWings":
          MusicLibrary.instance.PlayMusic(MusicLibrary.eTrack.END_OF_GAME);
          break;
        case "BloomixWings":
          MusicLibrary.instance.PlayMusic(MusicLibrary.eTrack.END_OF_GAME);
          break;
      }
    }

	// Google Analytics event
	if( GetCurrentFairyLevel() < PlayerManager.MaxFairyLevel()-1 )
	{
		// Below the second-to-last level the next level number is logged. For example, at level 4
		// the value logged is "5". Otherwise the win event logs the player's house.
		GoogleAnalytics.LogEvent("Game", "Level", (GetCurrentFairyLevel()+1).ToString(), 0);
	}
	else
	{
		GoogleAnalytics.LogEvent("Game", "Win", PlayerManager.House.ToString(), 0);
	}


    /** SETUP PLAYER HOUSE AND HOUSE FAIRY **/
    if(m_bIsFinalCeremony)
      SetupFinalCeremony();
    // This runs after SetupFinalCeremony and before any Update, so m_PlayerHouse and the reordered
    // m_FairyList are ready when the final ceremony picks its wings.
    SetupCharacters();

   
    //play coin drop anim
    if (GetCurrentFairyLevel() >= 1 && GetCurrentFairyLevel() <= 9 && m_pfbTreasures.Length == 9)
    {
      // A treasure only drops for levels 1 to 9 and only when exactly nine prefabs are assigned.
      // For example, level 3 spawns m_pfbTreasures[2].
      Instantiate(m_pfbTreasures[GetCurrentFairyLevel() - 1], m_pfbTreasurePos.transform.position, m_pfbTreasurePos.transform.rotation);
    
    }



  }


  /// <summary>
  /// Sets the final-ceremony starting layout. The disco ball is raised to 4 units, the height where
  /// LUS_LOWERDISCOBALL begins its descent, and its projector is hidden until WizGig starts
  /// dancing.
  /// </summary>
  void SetupFinalCeremony()
  {
    m_pfbDiscoBall.transform.localPosition = new Vector3(0, 4.0f, 0);
    m_pfbDiscoBallProjector.gameObject.SetActive(false);
  }




  /// <summary>
  /// Shows the characters for the current level and moves the visible fairies onto their marks.
  /// </summary>
  void SetupCharacters()
  {
    // The house number is shifted down by two and clamped to 0..5. For example, House 4 gives
    // index 2, and House 1 gives -1, which clamps to 0 and leaves the swap with no effect.
    m_PlayerHouse = PlayerManager.House - 2;
    if(m_PlayerHouse < 0) m_PlayerHouse = 0;
    if(m_PlayerHouse > 5) m_PlayerHouse = 5;
    // Swapping rather than copying keeps every fairy in the list once while putting the house
    // fairy at index 0.
    GameObject c = m_FairyList[0];
    m_FairyList[0] = m_FairyList[m_PlayerHouse];
    m_FairyList[m_PlayerHouse] = c;

    // One more than the level. For example, level 6 gives 7: characters 0 to 5 appear, plus
    // fairies 0, 1 and 2.
    int numFairies = GetCurrentFairyLevel() + 1;
    // The final ceremony ignores the current level and shows one fewer than the maximum level.
    if(m_bIsFinalCeremony)
      numFairies = PlayerManager.MaxFairyLevel()-1;

    if(numFairies >= 1)
    {
      m_CharacterList[0].SetActive(true);      // faragonda
      m_FairyList[0].SetActive(true);        // house fairy
      // Adds the idle-behaviour component to the fairy's first child. The same call with false
      // removes it again.
      AddCharacterComponent(m_FairyList[0],true);              //make fairy speak
      m_FairyList[0].transform.position = m_FairyPositionList[0].transform.position;
      Vector3 dir = m_FairyPositionList[0].transform.eulerAngles;
      // The fairy copies its marker's rotation and then turns 180 degrees about Y to face the
      // other way.
      dir.y += 180;
      m_FairyList[0].transform.eulerAngles = dir;
    }
    if(numFairies >= 2)
    {
      m_CharacterList[1].SetActive(true);      // eldora
    }
    if(numFairies >= 3)
    {
      m_CharacterList[2].SetActive(true);      // grisel
      m_CharacterList[3].SetActive(true);      // pallad
    }
    if(numFairies >= 4)
    {
      m_CharacterList[4].SetActive(true);      // breezix
    }
    if(numFairies >= 5)
    {
      m_CharacterList[5].SetActive(true);      // icy
    }
    if(numFairies >= 6)
    {
      m_FairyList[1].SetActive(true);        // harmonix
      AddCharacterComponent(m_FairyList[1],true);              //make fairy speak
      m_FairyList[1].transform.position = m_FairyPositionList[1].transform.position;
      Vector3 dir = m_FairyPositionList[1].transform.eulerAngles;
      dir.y += 180;
      m_FairyList[1].transform.eulerAngles = dir;
    }
    if(numFairies >= 7)
    {
      m_FairyList[2].SetActive(true);        // sunsparkle
      AddCharacterComponent(m_FairyList[2],true);              //make fairy speak
      m_FairyList[2].transform.position = m_FairyPositionList[2].transform.position;
      Vector3 dir = m_FairyPositionList[2].transform.eulerAngles;
      dir.y += 180;
      m_FairyList[2].transform.eulerAngles = dir;     
    }
    if(numFairies >= 8)
    {
      m_FairyList[3].SetActive(true);        // shadowsoul
      AddCharacterComponent(m_FairyList[3],true);              //make fairy speak
      m_FairyList[3].transform.position = m_FairyPositionList[3].transform.position;
      Vector3 dir = m_FairyPositionList[3].transform.eulerAngles;
      dir.y += 180;
      m_FairyList[3].transform.eulerAngles = dir;   
    }
    if(numFairies >= 9)
    {
      m_FairyList[4].SetActive(true);        //imagix
      AddCharacterComponent(m_FairyList[4],true);              //make fairy speak
      m_FairyList[4].transform.position = m_FairyPositionList[4].transform.position;
      Vector3 dir = m_FairyPositionList[4].transform.eulerAngles;
      dir.y += 180;
      m_FairyList[4].transform.eulerAngles = dir;  
    }
    if(numFairies >= 10)
    {
      m_FairyList[5].SetActive(true);        //huri
      AddCharacterComponent(m_FairyList[5],true);              //make fairy speak
      m_FairyList[5].transform.position = m_FairyPositionList[5].transform.position;
      Vector3 dir = m_FairyPositionList[5].transform.eulerAngles;
      dir.y += 180;
      m_FairyList[5].transform.eulerAngles = dir;
    }
  }




  ///////////////////////////////////////////////////////////////////////
  // basic update loop
  void Update()
  {
    // The flag is read every frame, so the two loops never mix within one scene.
    if(m_bIsFinalCeremony)
      UpdateFinalCeremony();
    else
      UpdateLevelUp();
  }

  void UpdateLevelUp()
  {
    // State names are logged only on the frame the state changes, not every frame.
    if(laststate != m_State)
    {
      Utils.DebugLog("m_State=" + m_State.ToString());
      laststate = m_State;
    }

  // Each case runs at most one step per frame. Timed cases subtract Time.deltaTime, and wait cases
  // poll a bubble, popup or panel.
  switch (m_State)
    {
      // PRE-initialisation: delay for a little bit before we start
      case eLevelUpState.LUS_PREINIT:
      {
        m_Timer -= Time.deltaTime;
        if (m_Timer < 0)
        {
          AddCharacterComponent(m_FairyObj,true);          //make fairy speak
          // The fade-in lasts 1.5s while LUS_INIT pans the camera for 3.5s, so the fade ends
          // partway through the pan.
          TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEIN, 1.5f); // fade as the camera pans into position
          m_State = eLevelUpState.LUS_INIT;
          m_Timer = 3.5f;
        }
        break;
      }


      // Delay at start: Wait for the faragonda zoom-in camera move
      case eLevelUpState.LUS_INIT:
      {
        m_Timer -= Time.deltaTime;
        // This eases the camera in as the timer runs from 3.5 to 0. At 3.5, cos(1.57) is about 0,
        // so scale is about 1 and the angles are about (340, 77). At 0, scale is 0 and the camera
        // ends at (347, 32).
        float scale = 1f - Mathf.Cos(m_Timer / 3.5f * 1.57f);
        float rot_y = 32 + (scale * 45f);
        float rot_x = 347 - (scale * 7f);   
        m_RenderCamera.transform.eulerAngles = new Vector3(rot_x, rot_y, 0);
        if (m_Timer < 0)
        {
          m_State = eLevelUpState.LUS_FARAGONDA_SPEECH;
          // Bubble1 is kept in m_CurSpeechBubble, and the next state polls it until the bubble
          // reports it is complete.
          m_CurSpeechBubble = ShowSpeechBubble("Bubble1", "pfbFaragonda", "FARAGONDA_LEVELUP_SUCCESS", 0.0f, false);
        }
        break;
      }

      case eLevelUpState.LUS_FARAGONDA_SPEECH:
      {
        // Wait until Faragonda says her speech bubble.
        if (WaitSpeechBubble(m_CurSpeechBubble))
        {
          // The idle-behaviour component is removed so it doesn't override the Spin clip played
          // next.
          AddCharacterComponent(m_FairyObj,false);   //make fairy NOT speak
          PlayAnim(m_FairyObj, "Spin", null);
          // Spawned at a fixed world position.
          Instantiate(m_pfbMagicSparkle, new Vector3(0.3036f, 2.237f, 0.451f), Quaternion.identity);
          m_State = eLevelUpState.LUS_FARAGONDA_SPEECH_FX1;
          m_Timer = 0.5f;
        }
        break;
      }
      case eLevelUpState.LUS_FARAGONDA_SPEECH_FX1:
      {
        m_Timer -= Time.deltaTime;
        if(m_Timer < 0)
        {
          // Wings effect follows the sparkle after a 0.5s gap.
          Instantiate(m_pfbLevelUpWings, new Vector3(0.588791f, 2.734977f, 0.674652f), Quaternion.identity);
          m_State = eLevelUpState.LUS_FARAGONDA_SPEECH_POSTDELAY;
          m_Timer = 1.6f;
        }
        break;
      }

      // Small Fairy (e.g. Gizmo) responds!
      case eLevelUpState.LUS_FARAGONDA_SPEECH_POSTDELAY:
      {
        m_Timer -= Time.deltaTime;
        if (m_Timer < 0)
        {
          PlayAnim(m_FairyObj, "Celebrate03", null);
          m_State = eLevelUpState.LUS_HOUSEFAIRY_SPEECH;
          // Bubble1 is destroyed only now, 1.6s after the wings, so it stays on screen through the
          // effects.
          GameObject.Destroy(m_CurSpeechBubble);
          m_CurSpeechBubble = ShowSpeechBubble("Bubble2", m_FairyList[0].name, "FARAGONDA_LEVELUP_SUCCESS_2", 0.0f, true);
          // After this expires the fairy is put back to Idle on every frame until Bubble2
          // completes, which limits the Celebrate03 clip to 3.2s.
          m_Timer = 3.2f; /*Max Timeout*/
        }
        break;
      }

      // Next: Wait for small Fairy to finish speech.
      case eLevelUpState.LUS_HOUSEFAIRY_SPEECH:
      {
        m_Timer -= Time.deltaTime;
        if(m_Timer < 0)
        {
          PlayAnim(m_FairyObj, "Idle", null);
        }
        if (WaitSpeechBubble(m_CurSpeechBubble))
        {
          m_State = eLevelUpState.LUS_HOUSEFAIRY_SPEECH_POSTDELAY;
          m_Timer = 1.0f;
        }
        break;
      }

      case eLevelUpState.LUS_HOUSEFAIRY_SPEECH_POSTDELAY:
      {
        m_Timer -= Time.deltaTime;
        if (m_Timer < 0)
        {
          m_State = eLevelUpState.LUS_SHOWPOPUP;

          // clear game progress
          if(!IsReplayingScene())
          {
            // Experience drops to zero by subtracting its current value. Both calls are skipped
            // during a replay, so replaying doesn't touch saved progress. Later calls to
            // GetCurrentFairyLevel read PlayerManager, so they see whatever this update changed.
            PlayerManager.UpdateExperience(-PlayerManager.Experience, false);
            PlayerManager.UpdateFairyLevel(1, true);
          }
        }
        break;
      }

      // Show the pop-up dialog
      case eLevelUpState.LUS_SHOWPOPUP:
      {
        PlayAnim(m_FairyObj, "Idle", null);
        // A replay skips the popup by marking it complete at once, so LUS_WAITPOPUP passes on the
        // next frame.
        if (IsReplayingScene())
        {
          m_bPopupComplete = true;
        }
        else
        {
          m_bPopupComplete = false;
          // The popup reports back through OnLevelUpBlockInputEvent, which sets m_bPopupComplete.
          OnOpenLevelUpEvent();
        }
        m_State = eLevelUpState.LUS_WAITPOPUP;

        break;
      }

      // Wait for State To Be Popup completed
      case eLevelUpState.LUS_WAITPOPUP:
      {
        if (m_bPopupComplete)
        {
          // Delay before Faragonda's post-popup line.
          m_Timer = 1.0f;
          m_State = eLevelUpState.LUS_IDLE;
        }
        break;
      }

      case eLevelUpState.LUS_IDLE:
      {
        m_Timer -= Time.deltaTime;
        if (m_Timer < 0)
        {
          // Faragonda has her second piece of dialogue
          GameObject.Destroy(m_CurSpeechBubble);
          m_CurSpeechBubble = ShowSpeechBubble("Bubble3", "pfbFaragonda", "FARAGONDA_LEVELUP_SUCCESS_POSTPOPUP", 0.0f, false);
          m_State = eLevelUpState.LUS_FARAGONDA_EXIT_SPEECH;
        }
        break;
      }

      // Wait for faragonda to finish her second piece of dialogue
      case eLevelUpState.LUS_FARAGONDA_EXIT_SPEECH:
      {
        if (WaitSpeechBubble(m_CurSpeechBubble))
        {
          GameObject.Destroy(m_CurSpeechBubble);
          m_State = eLevelUpState.LUS_FARAGONDA_EXIT_SPEECH_POSTDELAY;
          m_Timer = 1.0f;
        }
        break;
      }

      case eLevelUpState.LUS_FARAGONDA_EXIT_SPEECH_POSTDELAY:
      {
        m_Timer -= Time.deltaTime;
        if (m_Timer < 0)
        {
          /*Social Event*/
          PopupMyClub.instance.OnShowSocialSharingPanel(true);
          m_State = eLevelUpState.LUS_WAITFORSOCIALEVENT;
        }
        break;
      }

      case eLevelUpState.LUS_WAITFORSOCIALEVENT:
      {
        if (PopupMyClub.instance.IsActive() == false)
        {
          m_State = eLevelUpState.LUS_STARTFADEOUT;
        }
        break;
      }

      case eLevelUpState.LUS_STARTFADEOUT:
      {
        // This case runs for one frame only. The 2.0s fade-out is shorter than the 2.5s timer that
        // LUS_PLAYVIDEO counts down, so the screen is dark before the video or exit step.
        TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEOUT, 2.0f);
        m_Timer = 2.5f;
        m_State = eLevelUpState.LUS_PLAYVIDEO;

        // save to online, if we need to
        if (PlayerManager.IsDataDirty && !IsReplayingScene())
        {
          // The dirty flag is cleared before the save is sent, so the flag stays cleared even when
          // no ServerManager exists.
          PlayerManager.IsDataDirty = false;
          if (ServerManager.instance != null)
          {
            ServerManager.instance.SavePlayerData("playerManager16", PlayerManager.GetJSON16());
          }
        }
        // Unlike the player data above, errand data is saved whenever it is dirty, even during a
        // replay.
        if (ErrandManager.IsDataDirty)
        {
          ErrandManager.IsDataDirty = false;
          if (ServerManager.instance != null)
          {
            ServerManager.instance.SavePlayerData("errandManager16", ErrandManager.GetJSON());
          }
        }


        break;
      }
      case eLevelUpState.LUS_PLAYVIDEO:
      {
        m_Timer-= Time.deltaTime;
        // This is the reverse pan as the timer runs from 2.5 to 0. At 2.5, scale is 0 and the
        // angles are (347, 32). At 0, scale is about 1 and the angles are about (340, -13).
        float scale = 1f - Mathf.Cos((2.5f-m_Timer) / 2.5f * 1.57f);
        float rot_y = 32 - (scale * 45f);
        float rot_x = 347 - (scale * 7f);   
        m_RenderCamera.transform.eulerAngles = new Vector3(rot_x, rot_y, 0);
        if(m_Timer < 0)
        {
          // play the levelup video
          if(!IsReplayingScene())
          {
            // A video plays only when the current level is 1, which makes newLevel 0, and never
            // during a replay.
            int newLevel = GetCurrentFairyLevel() - 1;
            if (newLevel == 0)
            {
              Helpers.PlayVideo(true, newLevel);
            }
          }
          m_State = eLevelUpState.LUS_EXIT;
          m_Timer = 0.5f;
        }
        break;
      }  
      case eLevelUpState.LUS_EXIT:
      {
        m_Timer -= Time.deltaTime;
        if (m_Timer < 0)
        {
          // Return to the correct scene
          if(IsReplayingScene())
          {
            // A replay returns to the scene stored under ReplayLevelUpReturnScene, or to MainMenu
            // if none is stored.
            String sceneName = PlayerPrefs.GetString("ReplayLevelUpReturnScene", "MainMenu");
            PlayerPrefs.SetString("GameInfo_LoadingScene", sceneName);
          }
          else
          {
            // Outside a replay, reaching the maximum fairy level sends the player to
            // Room_Faragonda instead of MainMenu.
            if (PlayerManager.GetFairyLevel() >= PlayerManager.MaxFairyLevel())
            {
              PlayerPrefs.SetString("GameInfo_LoadingScene", "Room_Faragonda");
            }
            else
            {
              PlayerPrefs.SetString("GameInfo_LoadingScene", "MainMenu");
            }
          }
          // Clears the replay flag so the next visit to this scene is treated as a real level-up.
          PlayerPrefs.SetInt("ReplayLevelUp", 0);
          Application.LoadLevel("LoadingScreen");

          // Moving off LUS_EXIT keeps this branch from calling LoadLevel again on later frames.
          m_State = eLevelUpState.LUS_IDLE;
        }
        break;
      }
    }
  }






  // FINAL CEREMONY
  void UpdateFinalCeremony()
  {
    // Shares the timer, bubble and early states with the level-up loop, but adds wings, WizGig's
    // dance, the disco ball and a repeating party loop. This sequence has no popup.
    switch (m_State)
    {
      // PRE-initialisation: delay for a little bit before we start
      case eLevelUpState.LUS_PREINIT:
      {
        m_Timer -= Time.deltaTime;
        if (m_Timer < 0)
        {
          TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEIN, 1.5f); // fade as the camera pans into position
          m_State = eLevelUpState.LUS_INIT;
          m_Timer = 3.5f;


          AddCharacterComponent(m_FairyObj,true);          //make fairy speak

          // add wings
          Transform[] gameObjectList = m_FairyObj.GetComponentsInChildren<Transform>();
          // Searches every descendant transform. A wings object is created for each transform
          // named bn_spine02.
          foreach(Transform t in gameObjectList)
          {
            if(t.name == "bn_spine02")
            {
              // Fairy level 19 or above selects the Bloomix wings, clips and lines throughout this
              // loop. Lower levels use the house-indexed wings and the Believix variants.
              if (PlayerManager.FairyLevel >= 19)
              {
                m_FairyWingsObj = Instantiate(m_pfbFXBloomixWings) as GameObject;
              }
              else
              {
                m_FairyWingsObj = Instantiate(m_pfbFXWings[m_PlayerHouse]) as GameObject; 
              }
             
              // The wings' legacy animations are stopped so the wings stay still until
              // LUS_FARAGONDA_SPEECH plays their spin clip.
              StopAnim(m_FairyWingsObj);
              // Parenting to the spine bone makes the wings follow the fairy. The position and
              // angle after this are then local to that bone.
              m_FairyWingsObj.transform.parent = t;
              m_FairyWingsObj.transform.localPosition = new Vector3(0f,22.0f,0f);
              m_FairyWingsObj.transform.localEulerAngles = new Vector3(0f,0f,12f);
            }
          }
        }
        break;
      }

      // Delay at start: Wait for the faragonda zoom-in camera move
      case eLevelUpState.LUS_INIT:
      {
        m_Timer -= Time.deltaTime;
        // Same ease-in as the level-up loop: from about (340, 77) at 3.5s left to (347, 32) at
        // zero.
        float scale = 1f - Mathf.Cos(m_Timer / 3.5f * 1.57f);
        float rot_y = 32 + (scale * 45f);
        float rot_x = 347 - (scale * 7f);   
        m_RenderCamera.transform.eulerAngles = new Vector3(rot_x, rot_y, 0);
        if (m_Timer < 0)
        {
          m_State = eLevelUpState.LUS_FARAGONDA_SPEECH;
            if (PlayerManager.FairyLevel >= 19)
            {
              m_CurSpeechBubble = ShowSpeechBubble("Bubble1", "pfbFaragonda", "LEVELUP_FINAL_BLOOMIX_1", 0.0f, false);
            }
            else
          {
              m_CurSpeechBubble = ShowSpeechBubble("Bubble1", "pfbFaragonda", "LEVELUP_FINAL_1", 0.0f, false);
          }
        }
        break;
      }


      case eLevelUpState.LUS_FARAGONDA_SPEECH:
      {
        // Wait until Faragonda says her speech bubble.
        if (WaitSpeechBubble(m_CurSpeechBubble))
        {
          AddCharacterComponent(m_FairyObj,false);   //make fairy NOT speak
          PlayAnim(m_FairyObj, "LevelUp", null);
            if (PlayerManager.FairyLevel >= 19)
            {
              PlayAnim(m_FairyWingsObj, "BloomixSpin", null);
            }
            else
          {
              PlayAnim(m_FairyWingsObj, "BelievixSpin", null);
          }
          
          // Starts the fairy's Sparkle particle systems together with the wing spin.
          ActivateWingParticleFX(true);
          Instantiate(m_pfbMagicSparkle, new Vector3(0.3036f, 2.237f, 0.451f), Quaternion.identity);
          m_State = eLevelUpState.LUS_FARAGONDA_SPEECH_FX1;
          m_Timer = 0.5f;
        }
        break;
      }
      case eLevelUpState.LUS_FARAGONDA_SPEECH_FX1:
      {
        m_Timer -= Time.deltaTime;
        if(m_Timer < 0)
        {
          // Same wings effect as the level-up, but placed about 1.08 units higher.
          Instantiate(m_pfbLevelUpWings, new Vector3(0.588791f, 3.814977f, 0.674652f), Quaternion.identity);
          m_State = eLevelUpState.LUS_FARAGONDA_SPEECH_POSTDELAY;
          // A longer gap than the level-up's 1.6s, which gives the wing spin more time before the
          // idle clip.
          m_Timer = 3.6f;
        }
        break;
      }

      // Small Fairy (e.g. Gizmo) responds!
      case eLevelUpState.LUS_FARAGONDA_SPEECH_POSTDELAY:
      {
        m_Timer -= Time.deltaTime;
        if (m_Timer < 0)
        {
            if (PlayerManager.FairyLevel >= 19)
            {
              // Wings switch from their spin clip to a resting loop at the same moment the fairy
              // starts Celebrate03.
              PlayAnim(m_FairyWingsObj, "BloomixIdle", null);
            }
            else
            {
              PlayAnim(m_FairyWingsObj, "BelievixIdle", null);
            }
          PlayAnim(m_FairyObj, "Celebrate03", null);
          m_State = eLevelUpState.LUS_HOUSEFAIRY_SPEECH;
          GameObject.Destroy(m_CurSpeechBubble);
            if (PlayerManager.FairyLevel >= 19)
            {
              m_CurSpeechBubble = ShowSpeechBubble("Bubble2", m_FairyList[0].name, "LEVELUP_FINAL_BLOOMIX_2", 0.0f, true);
            }
            else
            {
              m_CurSpeechBubble = ShowSpeechBubble("Bubble2", m_FairyList[0].name, "LEVELUP_FINAL_2", 0.0f, true);
            }

          m_Timer = 3.2f; /*Max Timeout*/
        }
        break;
      }



      // Next: Wait for small Fairy to finish speech.
      case eLevelUpState.LUS_HOUSEFAIRY_SPEECH:
      {
        m_Timer -= Time.deltaTime;
        if(m_Timer < 0)
        {
          PlayAnim(m_FairyObj, "Idle", null);
        }
        if (WaitSpeechBubble(m_CurSpeechBubble))
        {
          m_State = eLevelUpState.LUS_HOUSEFAIRY_SPEECH_POSTDELAY;
          m_Timer = 1.0f;
        }
        break;
      }



      case eLevelUpState.LUS_HOUSEFAIRY_SPEECH_POSTDELAY:
      {
        m_Timer -= Time.deltaTime;
        if (m_Timer < 0)
        {
          PlayAnim(m_FairyObj, "Idle", null);
          // The timer is already below zero when this state is entered, so LUS_IDLE fires on the
          // very next frame.
          m_State = eLevelUpState.LUS_IDLE;

          // clear game progress
          if(!IsReplayingScene())
          {
            PlayerManager.UpdateExperience(-PlayerManager.Experience, false);
            PlayerManager.UpdateFairyLevel(1, true);
          }
        }
        break;
      }

      // FIRST - WIZGIG INTRODUCES THE BALL
      case eLevelUpState.LUS_IDLE:
      {
        m_Timer -= Time.deltaTime;
        if (m_Timer < 0)
        {
          GameObject.Destroy(m_CurSpeechBubble);
            if (PlayerManager.FairyLevel >= 19)
            {
              m_CurSpeechBubble = ShowSpeechBubble("Bubble3", "pfbWizGig", "LEVELUP_FINAL_BLOOMIX_3", 0.0f, false);
            }
            else
            {
              m_CurSpeechBubble = ShowSpeechBubble("Bubble3", "pfbWizGig", "LEVELUP_FINAL_3", 0.0f, false);
            }

          // Switches WizGig's character components to custom animation before the party clips are
          // played on it.
          SetCustomAnim(GameObject.Find("pfbWizGig"),true);
          PlayAnim(GameObject.Find("pfbWizGig"), "TimeToPartyStart", null);
          // TimeToPartyStart plays for 1.5s before the loop clip takes over.
          m_State = eLevelUpState.LUS_WIZGIZ_DANCE_TIMETOPARTYLOOP;
          m_Timer = 1.5f;
        }
        break;
      }
      // START OF THE DISCO
      case eLevelUpState.LUS_WIZGIZ_DANCE_TIMETOPARTYLOOP:
      {
        m_Timer -= Time.deltaTime;
        if(m_Timer < 0)
        {
          PlayAnim(GameObject.Find("pfbWizGig"), "TimeToPartyLoop", null);
          m_State = eLevelUpState.LUS_WIZGIZ_DANCE_TIMETOPARTYLOOP_WAIT;
        }
        break;
      }
      // WEAVE RANDOM ANIMATIONS IN WHILE WAITING FOR THE SPEECH TO COMPLETE
      case eLevelUpState.LUS_WIZGIZ_DANCE_TIMETOPARTYLOOP_WAIT:
      {
        // The fairies keep celebrating at random for as long as Bubble3 stays open.
        UpdateFairyPartyAnims();
        if (WaitSpeechBubble(m_CurSpeechBubble))
        {
          m_State = eLevelUpState.LUS_WIZGIZ_DANCE_START;
          // The end clip plays once Bubble3 completes, and the projector turns on 0.2s later.
          PlayAnim(GameObject.Find("pfbWizGig"), "TimeToPartyEnd", null);
          m_Timer = 0.2f;     // 0.508 + 0.2
        }
        break;
      }
      // START OF THE DISCO
      case eLevelUpState.LUS_WIZGIZ_DANCE_START:
      {
        UpdateFairyPartyAnims();
        m_Timer -= Time.deltaTime;
        if(m_Timer < 0)
        {
          // The disco projector hidden by SetupFinalCeremony is switched on when WizGig starts
          // dancing.
          m_pfbDiscoBallProjector.gameObject.SetActive(true);
          PlayAnim(GameObject.Find("pfbWizGig"), "DanceStart", null);
          m_State = eLevelUpState.LUS_WIZGIZ_DANCE_START2;
          // Time given to DanceStart before DanceLoop.
          m_Timer = 1.36f;
        }
        break;
      }
      // NOW, WIZ GIG IS ACTUALLY DANCING
      case eLevelUpState.LUS_WIZGIZ_DANCE_START2:
      {
        UpdateFairyPartyAnims();
        m_Timer -= Time.deltaTime;
        if(m_Timer < 0)
        {
          PlayAnim(GameObject.Find("pfbWizGig"), "DanceLoop", null);
          m_State = eLevelUpState.LUS_FARAGONDA_EXIT_SPEECH;
          // Four named characters are switched to their party behaviour. Each GameObject.Find must
          // succeed for these calls to work.
          SetPartyingAnim(GameObject.Find("pfbFaragonda"));
          SetPartyingAnim(GameObject.Find("pfbEldora"));
          SetPartyingAnim(GameObject.Find("pfbGriselda"));
          SetPartyingAnim(GameObject.Find("pfbPalladium"));
        }
        break;
      }
      // WAIT FOR FARAGONDA TO DO HER FINAL SPEECH
      case eLevelUpState.LUS_FARAGONDA_EXIT_SPEECH:
      {
        UpdateFairyPartyAnims();
        // No new bubble is shown before this state, so the bubble checked here is still Bubble3
        // from LUS_IDLE.
        if (WaitSpeechBubble(m_CurSpeechBubble))
        {
          GameObject.Destroy(m_CurSpeechBubble);
          m_State = eLevelUpState.LUS_FARAGONDA_EXIT_SPEECH_POSTDELAY;
          m_Timer = 1.4f;
        }
        break;
      }
      case eLevelUpState.LUS_FARAGONDA_EXIT_SPEECH_POSTDELAY:
      {
        UpdateFairyPartyAnims();
        m_Timer -= Time.deltaTime;
        if (m_Timer < 0)
        {
          m_State = eLevelUpState.LUS_LOWERDISCOBALL;
          m_Timer = 3.0f;
        }
        break;
      }
      // AFTER FINAL SPEECH, LOWER THE DISCO BALL 
      case eLevelUpState.LUS_LOWERDISCOBALL:
      {
        UpdateFairyPartyAnims();
        // This lowers the ball as the timer runs from 3 to 0. At 3, scale is about 1 and y is
        // about 4, matching SetupFinalCeremony. At 0, y is 0, and the descent slows as it nears
        // the end.
        float scale = 1f - Mathf.Cos(m_Timer / 3.0f * 1.57f);
        float ypos = scale * 4.0f;
        m_pfbDiscoBall.transform.localPosition = new Vector3(0, ypos, 0);
        m_Timer -= Time.deltaTime;
        if (m_Timer < 0)
        {
          m_State = eLevelUpState.LUS_PARTYFXLOOP;
          // Starting at zero with phase 0 makes the first effect restart on the first party frame.
          m_Timer = 0f;
          m_FXLoopIndex = 0;
          PlayAnim(m_FairyObj, "Celebrate02", null);
          // The house fairy's random celebrations wait 1.5s after Celebrate02 starts.
          m_FairyCelebrateTimer = 1.5f;

          // set fairies to partying
          foreach(GameObject f in m_FairyList)
          {
            // Removing the idle components leaves the fairies to the random party clips in
            // UpdateFairyPartyAnims.
            AddCharacterComponent(f,false);
          }
        }
        break;
      }
      // PARTY!
      case eLevelUpState.LUS_PARTYFXLOOP:
      {
        UpdateFairyPartyAnims();
		// The party loops until the player clicks or taps. The state then moves to the social
		// panel, though the effect switch below still runs for this frame.
		if (Input.GetMouseButtonDown(0))
		{
          /*Social Event*/
          PopupMyClub.instance.OnShowSocialSharingPanel(true);
          m_State = eLevelUpState.LUS_WAITFORSOCIALEVENT;
		}
        // A cycle of 13s: the first effect restarts, 6.5s pass, the second effect restarts,
        // another 6.5s pass, then it repeats.
        switch(m_FXLoopIndex)
        {
          case 0:
          {
            // BELIEVIX
            ResetAnim(m_pfbFXBelievix);
            m_FXLoopIndex++;
            m_Timer = 6.5f;
            break;
          }
          case 1:
          {
            m_Timer -= Time.deltaTime;
            if(m_Timer < 0)
            {
              m_FXLoopIndex++;
            }
            break;
          }
          case 2:
          {
            // THANKS!
            ResetAnim(m_pfbFXThanks);
            m_FXLoopIndex++;
            m_Timer = 6.5f;
            break;
          }
          case 3:
          {
            m_Timer -= Time.deltaTime;
            if(m_Timer < 0)
            {
              m_FXLoopIndex = 0;
            }
            break;
          }
        }
        break;
      }
      // WAIT FOR SOCIALEVENT TO COMPLETE
      case eLevelUpState.LUS_WAITFORSOCIALEVENT:
      {
        // Same panel wait as the level-up loop. Once the panel is inactive, the fade and save
        // follow.
        if (PopupMyClub.instance.IsActive() == false)
        {
          m_State = eLevelUpState.LUS_STARTFADEOUT;
        }
        break;
      }
      case eLevelUpState.LUS_STARTFADEOUT:
      {
        // Same one-frame fade-and-save step as the level-up loop.
        TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEOUT, 2.0f);
        m_Timer = 2.5f;
        m_State = eLevelUpState.LUS_PLAYVIDEO;

        // save to online, if we need to
        if (PlayerManager.IsDataDirty && !IsReplayingScene())
        {
          PlayerManager.IsDataDirty = false;
          if(ServerManager.instance != null)
          {
            ServerManager.instance.SavePlayerData("playerManager16", PlayerManager.GetJSON16());
          }
        }
        if (ErrandManager.IsDataDirty)
        {
          ErrandManager.IsDataDirty = false;
          if (ServerManager.instance != null)
          {
            ServerManager.instance.SavePlayerData("errandManager16", ErrandManager.GetJSON());
          }
        }

        break;
      }
      case eLevelUpState.LUS_PLAYVIDEO:
      {
        m_Timer-= Time.deltaTime;
        float scale = 1f - Mathf.Cos((2.5f-m_Timer) / 2.5f * 1.57f);
        float rot_y = 32 - (scale * 45f);
        float rot_x = 347 - (scale * 7f);   
        m_RenderCamera.transform.eulerAngles = new Vector3(rot_x, rot_y, 0);
        if(m_Timer < 0)
        {
          // play the levelup video
          if(!IsReplayingScene())
          {
            // As in the level-up loop, only a current level of 1 outside a replay plays the video.
            int newLevel = GetCurrentFairyLevel() - 1;
            if (newLevel == 0)
            {
              Helpers.PlayVideo(true, newLevel);
            }
          }
          m_State = eLevelUpState.LUS_EXIT;
          m_Timer = 0.5f;
        }
        break;
      }  
      case eLevelUpState.LUS_EXIT:
      {
        m_Timer -= Time.deltaTime;
        if (m_Timer < 0)
        {
          // Return to the correct scene
          PlayerPrefs.SetString("GameInfo_LoadingScene", "Room_Faragonda");

        // The final ceremony always returns to Room_Faragonda, even during a replay, and then
        // clears the replay flag.
        PlayerPrefs.SetInt("ReplayLevelUp", 0);
        Application.LoadLevel("LoadingScreen");

        m_State = eLevelUpState.LUS_IDLE;
        }
        break;
      }
    }
  }







  ////////////////////////////////////////////////////////////////////////
  // Update the fairies during the party stage, to make sure that they animate randomly
  void UpdateFairyPartyAnims()
  {
    // Activate House Fairy Celebration
    m_FairyCelebrateTimer -= Time.deltaTime;
    // When the countdown expires it is reset to 1.5s. The code below may then lengthen it or
    // replace it.
    if(m_FairyCelebrateTimer < 0)
    {
      m_FairyCelebrateTimer = 1.5f;
      // The integer maximum is exclusive, so this picks 1, 2 or 3, which maps to Celebrate01 to
      // Celebrate03.
      int celebrationIndex = UnityEngine.Random.Range(1,4);

      // check if in the middle of an anim, then just make the FSM not do anything
      bool bActive = false;
      // This reads only the first Animator under the house fairy. Without one, bActive stays false
      // and a celebration is requested anyway.
      Animator currentFairyAnimator = m_FairyObj.GetComponentInChildren<Animator>();
      if(currentFairyAnimator != null)
      {
        AnimatorStateInfo currentInfo = currentFairyAnimator.GetCurrentAnimatorStateInfo(0);
        AnimatorStateInfo nextInfo = currentFairyAnimator.GetNextAnimatorStateInfo(0);
        if(currentInfo.IsName("Celebrate01") || currentInfo.IsName("Celebrate02") || currentInfo.IsName("Celebrate03"))
        {
          bActive = true;
          // The next check waits for the clip in progress to finish, plus 0.06s. For example, a
          // clip of length 2 at normalizedTime 0.4 gives 0.06 + 0.6 × 2 = 1.26s.
          m_FairyCelebrateTimer = 0.06f + (1.0f - currentInfo.normalizedTime) * currentInfo.length;
          Utils.DebugLog("m_FairyCelebrateTimer changed:" + m_FairyCelebrateTimer + "  currentAnim.length:" + currentInfo.length);
        }
        else if(nextInfo.IsName("Celebrate01") || nextInfo.IsName("Celebrate02") || nextInfo.IsName("Celebrate03"))
        {
          bActive = true;
          // The fairy is already blending into a celebration, so 0 to 0.49s is added to the fresh
          // 1.5s before the next try.
          m_FairyCelebrateTimer += UnityEngine.Random.Range(0,50)/100f;
        }
      }

      if(!bActive)
      {
        // Idle is passed as the return clip, so legacy rigs go back to Idle once the celebration
        // ends.
        PlayAnim(m_FairyObj, "Celebrate0" + celebrationIndex, "Idle");
      }
    }

    // Activate random other fairy anims
    int CelebratingFairyIdx = UnityEngine.Random.Range(0, m_FairyList.Length);
    // The roll happens every frame, so at 60 frames per second about two fairies per second are
    // picked. Only one picked while fully in Idle and not blending actually starts a clip.
    if(UnityEngine.Random.Range(0f,100.0f) < 3.5f) // 3.5%
    {
      Animator currentFairyAnimator = m_FairyList[CelebratingFairyIdx].GetComponentInChildren<Animator>();
      if(currentFairyAnimator != null)
      {
        AnimatorStateInfo currentInfo = currentFairyAnimator.GetCurrentAnimatorStateInfo(0);
        AnimatorStateInfo nextInfo = currentFairyAnimator.GetNextAnimatorStateInfo(0);
        if(currentInfo.IsName("Idle") && nextInfo.nameHash == 0)   // Next info empty if it's not transitioning.
        {
          // Integer range with exclusive maximum: 1 to 7, one value for each case below.
          int celebrationIdx = UnityEngine.Random.Range(1,8);
          switch(celebrationIdx)
          {
            case 1:
            {
              PlayAnim(m_FairyList[CelebratingFairyIdx], "Celebrate01", "Idle");
              break;
            }
            case 2:
            {
              PlayAnim(m_FairyList[CelebratingFairyIdx], "Celebrate02", "Idle");
              break;
            }
            case 3:
            {
              PlayAnim(m_FairyList[CelebratingFairyIdx], "Celebrate03", "Idle");
              break;
            }
            case 4:
            {
              PlayAnim(m_FairyList[CelebratingFairyIdx], "FistPump", "Idle");
              break;
            }
            case 5:
            {
              PlayAnim(m_FairyList[CelebratingFairyIdx], "Applause", "Idle");
              break;
            }
            case 6:
            {
              PlayAnim(m_FairyList[CelebratingFairyIdx], "Spin", "Idle");
              break;
            }
            case 7:
            {
              PlayAnim(m_FairyList[CelebratingFairyIdx], "Wave", "Idle");
              break;
            }
          }
        }
      }
    }
  }

  /////////////////////////////////////////////////////////////
  // On Open Level Up Event
  public void OnOpenLevelUpEvent()
  {
    // Subscribes before Show, so the popup's first block-input notification reaches this handler.
    PopupLevelUp.BlockInputEvent += new System.Action<bool>(OnLevelUpBlockInputEvent);
    m_pfbLevelUpPopup.GetComponent<PopupLevelUp>().Show();
  }
  /// <summary>
  /// True moves the UI camera to the LevelUp layer while the popup runs. False undoes the
  /// subscription, marks the popup complete for LUS_WAITPOPUP and restores the GUI layer.
  /// </summary>
  public void OnLevelUpBlockInputEvent(bool bBlockInput)
  {
    if(bBlockInput)
    {
        SetUIMask((int)BSGUI.eCAMERAMASK.CAM_LEVELUP_GUI);
    }
    else
    {
          // Removal works with a fresh delegate because C# delegates compare equal when they have
          // the same target and method.
          PopupLevelUp.BlockInputEvent -= new System.Action<bool>(OnLevelUpBlockInputEvent);
          GameObject.Destroy(m_CurLevelUpPopup);
          m_CurLevelUpPopup = null;
          m_bPopupComplete = true;
          SetUIMask((int)BSGUI.eCAMERAMASK.CAM_PREGAME_GUI);
    }
  }



  /// <summary>
  /// Only the first UI camera is changed. A mask value other than the two handled cases changes
  /// nothing.
  /// </summary>
  private void SetUIMask(int MaskType)
  {
    int nCurIndex = 0;

    switch (MaskType)
    {
      case (int)BSGUI.eCAMERAMASK.CAM_PREGAME_GUI:
        // A single-bit mask, so this camera renders the GUI layer and nothing else.
        UIManager.instance.uiCameras[nCurIndex].mask = 1 << LayerMask.NameToLayer("GUI");
        UIManager.instance.SetupPointers();
        break;
      case (int)BSGUI.eCAMERAMASK.CAM_LEVELUP_GUI:
        UIManager.instance.uiCameras[nCurIndex].mask = 1 << LayerMask.NameToLayer("LevelUp");
        UIManager.instance.SetupPointers();
        break;
    }
  }


  /////////////////////////////////////
  // SPEECH BUBBLES 
  GameObject ShowSpeechBubble(string ID, string AttachToObject, string Text, float Duration, bool bAlignLeft)
  {
    // With no prefab assigned, nothing is shown and null is returned.
    GameObject prefab = m_pfbSpeechBubble;

    Utils.DebugLog(" ShowSpeechBubble( ID="+ID + " , AttachToObject="+AttachToObject+ ", Text="+Text +" , Duration="+Duration +" , bAlignLeft="+bAlignLeft+" )");
    if(prefab != null)
    {
      // Spawn prefab
      Quaternion rot = Quaternion.Euler(new Vector3(0,0,0));
      GameObject SpeechBubbleInst = Instantiate(prefab, new Vector3(0,0,0), rot) as GameObject;
      SpeechBubbleInst.name = ID;

      // Set the text
      SpeechBubble tmpSpeechBubble = SpeechBubbleInst.GetComponent(typeof(SpeechBubble)) as SpeechBubble;

      // get the string
      string str = TextManager.GetText(Text);
      if(PlayerManager.Name != null)
      {
        // Placeholders are replaced in the localized text. (Player) is replaced only when a player
        // name exists, and (FairyLevel) is always replaced with the level plus one.
        str = str.Replace("(Player)", PlayerManager.Name);
      }

      // For example, at level 2 the text shows 3.
      str = str.Replace("(FairyLevel)", (GetCurrentFairyLevel() + 1).ToString());

      tmpSpeechBubble.SetText(str, Duration, bAlignLeft);

      // lookup the object to attach to
      GameObject AttachObject = null;
      if(AttachToObject.Length > 0)
      {
        bool bFind = false;

        AttachObject = GameObject.Find(AttachToObject);
        if(AttachObject != null) bFind = true;

        if(bFind == false)
          Utils.DebugLog("Couldn't find object to attach to: " + AttachToObject);
      }

      Vector3 ScreenPos = m_RenderCamera.WorldToScreenPoint(AttachObject.transform.position);
      Vector3 NGUIPos = Utils.GetNGUIPosForScreenPos(ScreenPos);

      // calculate offsets to the side
      if(bAlignLeft)
      {
        // Left-aligned bubbles sit 290 units left of the speaker's projected position, and the
        // others 290 units right.
        NGUIPos.x -= 290;  
      }
      else
      {
        NGUIPos.x += 290;
      }

      // parent to the hud root
      // positioning is specified in HUD ROOT coordinates
      SpeechBubbleInst.transform.parent = UI_Hud.GetRoot().transform;
      // Offsets are in HUD-root coordinates because the bubble has just been parented to the HUD
      // root. It is raised 475 units, and z is flattened to 0.
      NGUIPos.y += 475;
      NGUIPos.z = 0;
      SpeechBubbleInst.transform.localPosition = NGUIPos;
      return SpeechBubbleInst;
    }

    return null;
  }

  bool WaitSpeechBubble(GameObject Obj)
  {
    // Returns true only when the object has a SpeechBubble component that reports it is complete.
    // Otherwise the caller keeps waiting.
    SpeechBubble tmpSpeechBubble = Obj.GetComponent(typeof(SpeechBubble)) as SpeechBubble;
    if(tmpSpeechBubble && tmpSpeechBubble.IsComplete())
      return true;

    return false;
  }

  /////////////////////////////////////
  // ANIMATION 
  void ResetAnim(GameObject Obj)
  {
    // For legacy animation
    Animation[] AnimComponentList = Obj.GetComponentsInChildren<Animation>();
    foreach(Animation Anim in AnimComponentList)
    {
      // Rewinding before Play restarts each legacy animation from its first frame.
      Anim.Rewind();
      Anim.Play();
    }
    // For Particles
    ParticleSystem[] PSComponentList = Obj.GetComponentsInChildren<ParticleSystem>();
    foreach(ParticleSystem PSComponent in PSComponentList)
    {
      // Stopping before Play restarts each particle system, so the effect can be triggered again
      // on each loop.
      PSComponent.Stop();
      PSComponent.Play();
    }
  }

  /// <summary>
  /// Stops every legacy Animation under the object. Animator-driven children are not affected.
  /// </summary>
  void StopAnim(GameObject Obj)
  {
    // For legacy animation
    Animation[] AnimComponentList = Obj.GetComponentsInChildren<Animation>();
    foreach(Animation Anim in AnimComponentList)
    {
      Anim.Stop();
    }
  }

  /// <summary>
  /// Crossfades every legacy Animation that has the named clip and queues ReturnAnim after it. The
  /// legacy flag is set only when a return clip is given, so calls without one also crossfade the
  /// first Animator found, over 0.1s.
  /// </summary>
  void PlayAnim(GameObject Obj, string AnimName, string ReturnAnim=null)
  {
    // For legacy animation
    bool bFoundLegacyAnim = false;
    Animation[] AnimComponentList = Obj.GetComponentsInChildren<Animation>();
    foreach(Animation Anim in AnimComponentList)
    {
      // Animations without this clip are left untouched.
      if(Anim[AnimName] != null)
      {
        Anim.CrossFade(AnimName, 0.18f);
        if(ReturnAnim != null)
        {
          Anim.PlayQueued(ReturnAnim, QueueMode.CompleteOthers);
          // QueueMode.CompleteOthers starts the return clip only after the other clips on that
          // Animation finish.
          bFoundLegacyAnim = true;
        }
      }
    }

    // For Mechanim
    if(!bFoundLegacyAnim)
    {
      // play that funky Mechanim music
      Animator Anim = Obj.GetComponentInChildren<Animator>();
      if(Anim != null)
      {
        Anim.CrossFade(AnimName, 0.1f);
      }
    }
  }

  /// <summary>
  /// Applies the flag to every Character and NewCharacter under the object, so legacy and Mecanim
  /// rigs behave the same.
  /// </summary>
  void SetCustomAnim(GameObject Obj, bool bCustom)
  {
    // For legacy animation
    Character[] CharacterList = Obj.GetComponentsInChildren<Character>();
    foreach(Character C in CharacterList)
    {
      C.SetCustomAnim(bCustom);
    }
    NewCharacter[] MecanimCharacterList = Obj.GetComponentsInChildren<NewCharacter>();
    foreach(NewCharacter C in MecanimCharacterList)
    {
      C.SetCustomAnim(bCustom);
    }
  }
  /// <summary>
  /// Puts both kinds of character component, at any depth, into their partying behaviour.
  /// </summary>
  void SetPartyingAnim(GameObject Obj)
  {
    // For legacy animation
    Character[] CharacterList = Obj.GetComponentsInChildren<Character>();
    foreach(Character C in CharacterList)
    {
      C.SetPartyingAnim();
    }
    NewCharacter[] MecanimCharacterList = Obj.GetComponentsInChildren<NewCharacter>();
    foreach(NewCharacter C in MecanimCharacterList)
    {
      C.SetPartyingAnim();
    }
  }

  /// <summary>
  /// The presence of a FairyAvatar decides whether a Mecanim or a legacy character component is
  /// added.
  /// </summary>
  void AddCharacterComponent(GameObject Obj, bool bAdd=true)
  {
    if(bAdd)
    {
      FairyAvatar fAvatar = Obj.GetComponentInChildren<FairyAvatar>();
      if(fAvatar == null)
      {
        // Add Legacy characters
        foreach (Transform t in Obj.transform)
        {
          Character c = (Character)t.gameObject.AddComponent(typeof(Character));
          c.idleTimeoutMin = 1.5f;  // don't use default timing
          c.idleTimeoutMax = 3.5f;  // don't use default timing
          c.IdleTimer = UnityEngine.Random.Range(0.2f, 0.5f);   // make it less likely that we'll sync fairies flying around
          // The break means only the first direct child receives a component.
          break;
        }
      }
      else
      {
        // Add Mechanim characters
        foreach (Transform t in Obj.transform)
        {
          NewCharacter c = (NewCharacter)t.gameObject.AddComponent(typeof(NewCharacter));
          c.idleTimeoutMin = 1.5f;  // don't use default timing
          c.idleTimeoutMax = 3.5f;  // don't use default timing
          c.IdleTimer = UnityEngine.Random.Range(0.2f, 0.5f);   // make it less likely that we'll sync fairies flying around
          break;
        }
      }
    }
    else
    {
      // Removal checks every direct child, for both component types, regardless of which one was
      // added.
      foreach (Transform t in Obj.transform)
      {
        // remove any from legacy or mechanim
        Destroy(t.gameObject.GetComponent(typeof(Character)));
      }
      foreach (Transform t in Obj.transform)
      {
        // remove any from legacy or mechanim
        Destroy(t.gameObject.GetComponent(typeof(NewCharacter)));
      }
    }
  }

  /// <summary>
  /// Only particle systems whose names contain "Sparkle" under m_FairyObj are affected.
  /// </summary>
  void ActivateWingParticleFX(bool bActive)
  {
    // Play all the particle children (who have a Sparkle in their name)
    ParticleSystem[] EnvParticleList = m_FairyObj.GetComponentsInChildren<ParticleSystem>();
    foreach(ParticleSystem Particle in EnvParticleList)
    {
      if(Particle.name.Contains("Sparkle"))
      {
        if(bActive)
        {
          Particle.Play();
        }
        else
        {
          // Clearing before stopping removes particles already emitted, so they vanish at once
          // instead of fading out.
          Particle.Clear();
          Particle.Stop();
        }
      }
    }
  }

  /// <summary>
  /// Outside a replay this is the live PlayerManager level. In a replay it is the stored value
  /// clamped to 0..MaxFairyLevel, and a missing value reads as 0.
  /// </summary>
  private int GetCurrentFairyLevel()
  {
    if (!IsReplayingScene())
    {
      return PlayerManager.FairyLevel;
    }
    else
    {
      int levelVal = PlayerPrefs.GetInt("ReplayLevelUpFairyLevel");
      if (levelVal < 0)
      {
        levelVal = 0;
      }
      if (levelVal >  PlayerManager.MaxFairyLevel())
      {
        levelVal = PlayerManager.MaxFairyLevel();
      }
      return levelVal;
    } 
  }

  /// <summary>
  /// A replay is flagged only by ReplayLevelUp being exactly 1. The exit states reset it to 0.
  /// </summary>
  private bool IsReplayingScene()
  {
    if(PlayerPrefs.GetInt("ReplayLevelUp", 0) == 1)
    {
      return true;
    }
    return false;
  }
}
