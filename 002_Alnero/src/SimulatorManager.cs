/*
 * Runs a timed swipe-to-cast minigame in which holographic enemies and friends appear over a ring
 * of orb nodes and the player flicks spells at them. Update drives a small state machine of
 * delegate states (initialise with a camera intro, playing, sharing a score panel, exiting to the
 * loading screen), and each state method handles its own enter, update and handover phases. Within
 * the playing state a second enum tracks the get-ready countdown, live play and game over. Orbs
 * and projectiles are plain records held in lists and advanced once per frame by UpdateOrbs and
 * UpdateProjectiles, which share the score, spell count and game timer.
 */
using UnityEngine;
using System.Collections.Generic;

public class SimulatorManager : MonoBehaviour
{
	#region State Machine
	/// <summary>
	/// Each state is a delegate called every frame; the four fixed states are built in Awake, and
	/// m_CurrentState points at whichever one is running.
	/// </summary>
	private StateSimulator m_StateInitialise;
	private StateSimulator m_StatePlaying;
	private StateSimulator m_StateSharing;
	private StateSimulator m_StateExiting;
	private StateSimulator m_CurrentState;
	/// <summary>
	/// Target of a pending ChangeState; it becomes m_CurrentState only when the running state
	/// reaches its handover branch on its next call.
	/// </summary>
	private StateSimulator m_NextState;
	/// <summary>
	/// Entering is true for the first frame a state runs; exiting is set by ChangeState and makes
	/// the next call perform the handover instead of the normal update.
	/// </summary>
	private bool m_bEnteringState;
	private bool m_bExitingState;
	#endregion
	
	#region Public Variables
	/// <summary>
	/// Set in Awake to the most recently awakened manager.
	/// </summary>
	public static SimulatorManager instance;
	public Camera m_RenderCamera;
	public Camera m_GUICamera;
    /// <summary>
    /// One SimulatorOrb is built per node at startup, so this array's length fixes how many spawn
    /// points exist.
    /// </summary>
    public GameObject[] m_OrbNodes;
    public GameObject m_PlayerNode;
	public GameObject m_pfbFairyContainer;
	public GameObject[] m_pfbEnemies;
	public GameObject[] m_pfbFriends;
	public GameObject m_pfbOrb;
	/// <summary>
	/// Indexed by m_house, as is the explosion array, so both need an entry for every value
	/// PlayerManager.House - 2 can take.
	/// </summary>
	public GameObject[] m_pfbProjectile;
	public GameObject[] m_pfbProjectileExplosion;
	public GameObject m_DebugCube;
	private GameObject m_pfbBelievixWings;
	private GameObject m_pfbBloomixWings;
    public UILabel m_sprGameState;
	#endregion
	
	#region Private Variables
	/// <summary>
	/// Inner phase used only while the playing state runs: countdown, live play, then the game-over
	/// pause before sharing.
	/// </summary>
	private enum eSimulatorState
	{
		SIM_GAMESTART, SIM_PLAYING, SIM_GAMEOVER,
	};
	private eSimulatorState m_SimulatorState;
	private List<SimulatorOrb> m_GameOrbs = new List<SimulatorOrb>();
	private List<SimulatorProjectile> m_GameProjectiles = new List<SimulatorProjectile>();
	private GameObject m_PlayerGameObject;
	private GameObject m_PlayerWings;
	private bool m_bSharePopupComplete;
	private bool m_bTutorialActive;
	/// <summary>
	/// Seconds of play left, starting at 60.99 and counting down only during SIM_PLAYING.
	/// </summary>
	private float m_GameTimer;
	/// <summary>
	/// Reused for three clocks: the camera intro progress (rising at 0.3 per second), the get-ready
	/// countdown and the game-over pause.
	/// </summary>
	private float m_IntroTimer;
	private int m_NumSpells;
	private int m_CurrentScore;
	/// <summary>
	/// True from the frame the pointer goes down until the frame it is released; m_SwipeStartPos
	/// holds the start point from GetCameraMousePos.
	/// </summary>
	private bool m_bSwipeStarted;
	private Vector2 m_SwipeStartPos;
	
	private string m_ExitScene;
	/// <summary>
	/// Added to the swipe angle in degrees before it is wrapped into [0, 360).
	/// </summary>
	public float fCorrection = 188;
	/// <summary>
	/// Read once in Start and used as the index for projectile and explosion prefabs.
	/// </summary>
	private int m_house;
	#endregion

	internal int NumSpells
	{
		get { return m_NumSpells; }
	}
	
	internal int CurrentScore
	{
		get { return m_CurrentScore; }
	}
	
	internal float GameTimer
	{
		get { return m_GameTimer; }
	}
	
	/// <summary>
	/// Only builds the state delegates and primes the machine so the first Update runs
	/// SimulatorInitialise's enter branch; scene setup waits for that branch.
	/// </summary>
	void Awake()
	{
		instance = this;
		m_StateInitialise = new StateSimulator(SimulatorInitialise);
		m_StatePlaying = new StateSimulator(SimulatorPlaying);
		m_StateSharing = new StateSimulator(SimulatorSharing);
		m_StateExiting = new StateSimulator(SimulatorExiting);

		m_bEnteringState = true;
		m_bExitingState = false;
		m_CurrentState = m_NextState = m_StateInitialise;
	}
	
	void OnDestroy()
	{
	}

	// Use this for initialization
	void Start()
	{
		// Start runs after Awake, so the inner phase is SIM_GAMESTART before the playing state
		// first reads it.
		m_SimulatorState = eSimulatorState.SIM_GAMESTART;
		playarea.instance.Init();
		
		if (null != MusicLibrary.instance)
		{
			MusicLibrary.instance.PlayMusic(MusicLibrary.eTrack.DORM);
		}
		
		m_house = PlayerManager.House - 2;
	}

	// Update is called once per frame
	void Update()
	{
		// A zero time scale while the tutorial is open makes Time.deltaTime zero, so every
		// countdown and animation driven by it stops.
		if(m_bTutorialActive)
			Time.timeScale = 0.0f;
		else
			Time.timeScale = 1.0f;
		
		// The running state always receives false for its post-render flag from here.
		m_CurrentState(false);
	}

	#region State Updates
	/// <summary>
	/// Records the target and flags an exit; the caller's state finishes this frame, hands over on
	/// its next call, and the new state's enter branch runs on the call after that.
	/// </summary>
	private void ChangeState(StateSimulator newState)
	{
		m_NextState = newState;
		
		m_bEnteringState = false;
		m_bExitingState = true;
	}

	/// <summary>
	/// Enter branch builds orbs and player, dresses the player, resets score and timer and starts a
	/// half-second fade-in; later frames animate the camera until the intro ends.
	/// </summary>
	private void SimulatorInitialise(bool bOnPostRender)
	{
		if (m_bEnteringState)
		{
			m_bEnteringState = false;
			SetupSimulatorObjects();
			SetupPlayerCostumeAndSpells();
			
            m_GameTimer=60.99f;
			m_CurrentScore = 0;
			m_bSwipeStarted = false;
			m_IntroTimer = 0.0f;
			
			TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEIN, 0.5f);
		}
		else if (!m_bExitingState)
		{
			
			UpdateGUI();
			
			// Intro timer
			m_IntroTimer += Time.deltaTime * 0.3f;
			
			// Rotate camera
			float ZRot = 91.0f;
			// EaseT maps the intro timer 0..1 onto a smooth 0..1 curve, so yaw goes from 405 down
			// to 314 degrees; at timer 0.25 the ease gives 0.125 and yaw is about 393.6.
			ZRot *= EaseT(m_IntroTimer, 0.2f, 1.0f);
			ZRot = 405.0f - ZRot;
			m_RenderCamera.transform.eulerAngles = new Vector3(27.0f, ZRot, 0.0f);
			
			// Camera size
			float CameraSize = 1.8f;
			// Orthographic size grows from 2.2 to 4.0 on the same curve; at timer 0.75 the ease is
			// 0.875 and the size is 3.775.
			CameraSize *= EaseT(m_IntroTimer, 0.2f, 1.0f);
			CameraSize = 2.2f + CameraSize;
			m_RenderCamera.orthographicSize = CameraSize;
			
			// The intro lasts about 3.3 seconds at 0.3 per second; setting the timer to 2 here
			// seeds the two-second get-ready countdown in the playing state.
			if (m_IntroTimer > 1.0f)
			{
				ChangeState(m_StatePlaying);
				m_IntroTimer = 2.0f;
			}
		}
		else
		{
			// Handover branch shared by every state: re-arm the enter flag and switch to the
			// target queued by ChangeState.
			m_bEnteringState = true;
			m_bExitingState = false;
			m_CurrentState = m_NextState;
		}
	}

	private void SimulatorPlaying(bool bOnPostRender)
	{
		if (m_bEnteringState)
		{
			m_bEnteringState = false;
		}
		else if (!m_bExitingState)
		{
			// Pointer status polled here feeds UpdatePlayer's swipe detection.
			playarea.instance.Update();
			
			// State
			bool bAddEnemies = false;
			// bAddEnemies stays false outside live play, so new orbs only spawn in SIM_PLAYING
			// while spells remain.
			switch (m_SimulatorState)
			{
			case eSimulatorState.SIM_GAMESTART:
				// Score and timer are reset every frame of the countdown, so each round starts
				// from a full timer and zero score.
				m_GameTimer = 60.99f;
				m_CurrentScore = 0;
				m_bSwipeStarted = false;
				
				// GET READY!
				m_sprGameState.gameObject.SetActive(true);
				m_sprGameState.text=TextManager.GetText("SIMULATOR_GETREADY");
				// Counts down from the value the caller seeded: 2 seconds after the intro, 3 after
				// a restart.
				m_IntroTimer -= Time.deltaTime; 
				if(m_IntroTimer<0.0f)
				{
					m_SimulatorState = eSimulatorState.SIM_PLAYING;
					// Hide State Label
	                m_sprGameState.gameObject.SetActive(false);
				}
				break;
			case eSimulatorState.SIM_PLAYING:
				// Either time running out or having no spells and no projectiles in flight ends
				// the round; waiting for projectiles lets the last spell still score.
				m_GameTimer -= Time.deltaTime;
				if (m_GameTimer < 0.0f)
				{
					m_SimulatorState = eSimulatorState.SIM_GAMEOVER;
					m_IntroTimer = 2.0f;
				}
				if (m_NumSpells <= 0 && m_GameProjectiles.Count <= 0)
				{
					m_SimulatorState = eSimulatorState.SIM_GAMEOVER;
					m_IntroTimer = 2.0f;
				}
					
				if(!m_bTutorialActive)
					UpdatePlayer();
				
				if (m_NumSpells > 0)
				{
					bAddEnemies = true;
				}
				break;
			case eSimulatorState.SIM_GAMEOVER:
				m_sprGameState.gameObject.SetActive(true);
				if (m_NumSpells <= 0)
					m_sprGameState.text=TextManager.GetText("SIMULATOR_GAMEOVER_SPELLS");
				else
					m_sprGameState.text=TextManager.GetText("SIMULATOR_GAMEOVER_TIME");
				
				// Deactivate all active orbs
				foreach (SimulatorOrb theOrb in m_GameOrbs)
				{
					// Only fully active orbs are forced out; orbs still warning or activating keep
					// running their sequence.
					if (theOrb.m_State == SimulatorOrb.eOrbState.Active)
					{
						theOrb.m_State = SimulatorOrb.eOrbState.Deactivate;
					}
				}
				
				// Two-second pause on the game-over message before the high score is saved and
				// sharing begins; ChangeState runs once because the exit flag skips this switch on
				// the next frame.
				m_IntroTimer -= Time.deltaTime; 
				if(m_IntroTimer<0.0f)
				{
                    
					// Only a strictly higher score replaces the saved best.
					if (m_CurrentScore > PlayerManager.SimHighScore)
                    {
                        PlayerManager.SimHighScore = m_CurrentScore;
                    }
					
					// Quit
					ChangeState(m_StateSharing);
				}
				break;
			}
			
			// Update
			if(!m_bTutorialActive)
			{
				// Skipped while the tutorial is open, matching the frozen time scale.
				UpdateOrbs(bAddEnemies);
				UpdateProjectiles();
			}
			UpdateGUI();
			
		}
		else
		{
			m_bEnteringState = true;
			m_bExitingState = false;
			m_CurrentState = m_NextState;
		}
		
	}
	
	/// <summary>
	/// Opening the tutorial pauses play through Update's time scale; both handlers drop any
	/// half-finished swipe so a press on the tutorial is not read as a throw.
	/// </summary>
	public void OnTutorialButtonPressed()
	{
		m_bTutorialActive = true;
		m_bSwipeStarted = false;
	}
	
	public void OnTutorialPlayButtonPressed()
	{
		m_bTutorialActive = false;
		m_bSwipeStarted = false;
	}
	
	/// <summary>
	/// Enter branch opens the share panel with the final score and clears the completion flag; the
	/// update branch then waits for OnSimulatorPopupBlockInputEvent(false) before reading which
	/// action the panel reports.
	/// </summary>
	private void SimulatorSharing(bool bOnPostRender)
	{
		if (m_bEnteringState)
		{
			m_bEnteringState = false;
			
			if (UI_SimulatorGUIController.instance != null)
			{
				UI_SimulatorGUIController.instance.OpenSharePanel(m_CurrentScore);
			}
			
			m_bSharePopupComplete = false;
		}
		else if (!m_bExitingState)
		{
			
			if (m_bSharePopupComplete && UI_SimulatorGUIController.instance != null)
			{
				// On selection
				if (UI_SimulatorGUIController.instance.GetPopupAction() == UI_SimulatorGUIController.eSimPanelAction.QUIT)
				{
					// Quit
                    TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEOUT, 0.5f);
					// Fade-out starts here; the exiting state waits for it before loading.
					ChangeState(m_StateExiting);
				}
				else
				{
					// Restart
					ChangeState(m_StatePlaying);
					// Restart goes straight back to playing with a three-second countdown; orbs
					// and the player object are reused, while costume and spell count are
					// reloaded.
					m_SimulatorState = eSimulatorState.SIM_GAMESTART;
                    m_sprGameState.gameObject.SetActive(false);
					m_IntroTimer = 3.0f;
					m_PlayerGameObject.transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
					SetupPlayerCostumeAndSpells();
				}
			}
		}
		else
		{
			m_bEnteringState = true;
			m_bExitingState = false;
			m_CurrentState = m_NextState;
		}
	}
	
	/// <summary>
	/// Logs the exit once on entry, then each frame checks the transition; once the fade-out ends
	/// it stores the dorm scene name and loads the loading screen.
	/// </summary>
	private void SimulatorExiting(bool bOnPostRender)
	{
		if (m_bEnteringState)
		{
			m_bEnteringState = false;
			GoogleAnalytics.LogEvent("Room", "Exit", "Simulator");
		}
		else if (!m_bExitingState)
		{
			if(TransitionManager.instance.IsInTransition())
				return;//return control to TransitionManager.instance
			
			PlayerPrefs.SetString("GameInfo_LoadingScene", "Room_Dorm");
			Application.LoadLevel("LoadingScreen");
		}
		else
		{
			m_bEnteringState = true;
			m_bExitingState = false;
			m_CurrentState = m_NextState;
		}
	}
	
	/// <summary>
	/// Lets other code leave from any state; the current state hands over on its next call.
	/// </summary>
	internal void QuitSimulator()
	{
		TransitionManager.instance.StartTransition(TransitionManager.eTransitionType.TT_FADEOUT, 0.5f);
		ChangeState(m_StateExiting);
	}
	
	/// <summary>
	/// Only the event that releases input marks the popup as finished; a true value is ignored.
	/// </summary>
	public void OnSimulatorPopupBlockInputEvent(bool bBlockInput)
	{
		if (bBlockInput == false)
			m_bSharePopupComplete = true;
	}
	#endregion


	#region Update Methods
	private void UpdateGUI()
	{
	}
	#endregion
	
	#region Orbs
	/// <summary>
	/// Called from the initialise enter branch; the lists are cleared first, then one orb is
	/// spawned per node and parented to it, and the player container goes at the player node with
	/// the debug cube attached.
	/// </summary>
	private void SetupSimulatorObjects()
	{
		// Clear
		m_GameOrbs.Clear();
		m_GameProjectiles.Clear();
		
		// Orbs
		for (int i = 0; i < m_OrbNodes.Length; i++ )
		{
			SimulatorOrb so = new SimulatorOrb();
			so.m_GameObjectParentNode = m_OrbNodes[i];
			so.m_GameObjectOrb = Instantiate(m_pfbOrb,
											 so.m_GameObjectParentNode.transform.position,
											 so.m_GameObjectParentNode.transform.rotation) as GameObject;
			so.m_GameObjectOrb.transform.parent = so.m_GameObjectParentNode.transform;
			m_GameOrbs.Add(so);
		}
		
		// Player
		m_PlayerGameObject = Instantiate(m_pfbFairyContainer,
										 m_PlayerNode.transform.position,
										 m_PlayerNode.transform.rotation) as GameObject;
		m_DebugCube.transform.parent = m_PlayerGameObject.transform;
		
	}
	
	/// <summary>
	/// Runs at initialise and on each restart; wings from the previous round are destroyed first so
	/// they don't stack on the model.
	/// </summary>
	private void SetupPlayerCostumeAndSpells()
	{
		// Destroy wings
		if (m_PlayerWings != null)
		{
			Destroy(m_PlayerWings);
			m_PlayerWings = null;
		}
		
		// Dress character
		AvatarRoomEditor theAvatar = m_PlayerGameObject.GetComponent(typeof(AvatarRoomEditor)) as AvatarRoomEditor;
		
		FairyAvatar fairyAvatar = theAvatar.GetComponentInChildren<FairyAvatar>();
		// Wings attach to this spine bone when it is found; otherwise they stay unparented where
		// the prefab places them.
		Transform bnSpine = fairyAvatar.GetBone("bn_spine02");
		
		if (theAvatar != null)
		{
			// House check
			int theHouse = PlayerManager.House - 2;
			
			// Costume
			if (PlayerPrefs.GetInt("SimulatorCostume", 0) == 0)
			{
				// Load if necessary
				if (m_pfbBelievixWings == null)
				{
					// Costume choice 0, the default, selects the Believix set; the prefab is
					// loaded once and cached in the field, with the house index appended to the
					// path.
					m_pfbBelievixWings = (GameObject) Resources.Load("Avatars/Prefabs/WingsSimulatorRoom/pfbWingsBelievix" + theHouse); 
				}

				// Item names embed the house index: with theHouse 1 this requests
				// FemaleTop601Style01, and the other branch uses the 61 series instead.
				theAvatar.OnChangeFairyItem(eBodyCategory.TOP, "FemaleTop60" + theHouse + "Style01");
				theAvatar.OnChangeFairyItem(eBodyCategory.SKIRT, "FemaleSkirt60" + theHouse + "Style01");
				theAvatar.OnChangeFairyItem(eBodyCategory.FEET, "FemaleFeet60" + theHouse + "Style01");
				
				m_PlayerWings = Instantiate(m_pfbBelievixWings) as GameObject;
				if (bnSpine != null)
				{
					m_PlayerWings.transform.parent = bnSpine;
					// Local position is copied from the prefab so the wings keep its authored
					// offset relative to the bone.
					m_PlayerWings.transform.localPosition = m_pfbBelievixWings.transform.localPosition;
				}
			}
			else
			{
				// Load if necessary
				if (m_pfbBloomixWings == null)
				{
					m_pfbBloomixWings = (GameObject) Resources.Load("Avatars/Prefabs/WingsSimulatorRoom/pfbWingsBloomix" + theHouse);
				}
				theAvatar.OnChangeFairyItem(eBodyCategory.TOP, "FemaleTop61" + theHouse + "Style01");
				theAvatar.OnChangeFairyItem(eBodyCategory.SKIRT, "FemaleSkirt61" + theHouse + "Style01");
				theAvatar.OnChangeFairyItem(eBodyCategory.FEET, "FemaleFeet61" + theHouse + "Style01");
				
				m_PlayerWings = Instantiate(m_pfbBloomixWings) as GameObject;
				Transform[] arrBones = m_PlayerGameObject.GetComponentsInChildren<Transform>();
				if (bnSpine != null)
				{
					m_PlayerWings.transform.parent = bnSpine;
					m_PlayerWings.transform.localPosition = m_pfbBloomixWings.transform.localPosition;
				}
			}
		}
		
		// Spell count comes from PlayerPrefs, defaulting to 10, and is refilled on every restart.
		m_NumSpells = PlayerPrefs.GetInt("SimulatorNumSpells", 10);
	}
	#endregion
	
	#region Helper Methods
	/// <summary>
	/// Moves Current toward Target independently of frame rate: elapsed time is split into whole
	/// steps that each close 20% of the gap, plus one partial step. For DeltaMult 10 and 0.05
	/// seconds, 0.5 / 0.2 = 2.5 gives two full steps and a 0.1 fraction, so 0 moves toward 1 as
	/// 0.2, 0.36, then 0.424.
	/// </summary>
	public void DeltaTend(ref float Current, float Target, float DeltaMult, float fDeltaTime)
	{
		float fDeltaPower = 0.2f;
        float fDeltaMult = fDeltaTime * DeltaMult / fDeltaPower;
		
		int iLoop = (int) fDeltaMult;
		fDeltaMult -= iLoop;
		fDeltaMult *= fDeltaPower;
		for (int i = 0; i < iLoop; i++)
		{
			float fDist = Target - Current;
			Current += fDist * fDeltaPower;
		}
		float fDist2 = Target - Current;
		Current += fDist2 * fDeltaMult;
	}
	
	// Timer ease
	private float EaseT(float PosT, float EaseDuration, float TotalDuration)
	{
		// Quadratic ease-in-out on PosT: the doubled input below 1 gives 0.5x², above it the
		// mirrored curve, mapping 0 to 0, 0.5 to 0.5 and 1 to 1; inputs past 1 fall back down, so
		// 1.2 gives 0.92.
		float fTimer = 0.0f;
        PosT *= 2.0f;
	    if (PosT < 1.0f)
	    {
	        fTimer = 0.5f * PosT * PosT;
	    }
	    else
	    {
	        PosT--;
	        fTimer = -0.5f * (PosT * (PosT - 2.0f) - 1.0f);
	    }
		return fTimer;
	}
	
	/// <summary>
	/// Returns the bearing of the first orb in list order that lies within SnapDelta degrees of
	/// InAngle, otherwise InAngle unchanged, so near-miss swipes fly straight at an orb.
	/// </summary>
	private float SnapToOrbAngle(float InAngle,
								 float SnapDelta = 3.0f)
	{
		foreach (SimulatorOrb so in m_GameOrbs)
        {
            Vector3 vExpected = so.m_GameObjectOrb.transform.position;
            
            // Orb's bearing around the origin on the XZ plane: Atan2 gives (-180, 180], and adding
            // 180 then taking modulo 360 puts it in [0, 360).
            float fDegree = Mathf.Atan2(-vExpected.z, vExpected.x);
            fDegree *= Mathf.Rad2Deg;
            fDegree += 180.0f;
            if (fDegree < 0.0f)
                fDegree += 360.0f;
            fDegree %= 360.0f;
			
			// Angle snap
			float AngleDiff = Mathf.Abs((InAngle + 180.0f - fDegree) % 360.0f - 180.0f);
			if (AngleDiff < SnapDelta)
			{
				Utils.DebugLog("Snap " + InAngle + " to " + fDegree);
				return fDegree;
			}
        }
		
		return InAngle;
	}
	#endregion
	
	#region Orb Updates
	/// <summary>
	/// Spawns at most one new orb per frame when allowed, then advances every orb through its
	/// lifecycle.
	/// </summary>
	private void UpdateOrbs(bool bAddEnemies)
	{
		// Add enemies
		if (bAddEnemies)
		{
			// Check active
			int numActive = 0;
			// Any non-idle orb counts toward the cap, including ones still warning or fading out.
			foreach (SimulatorOrb theOrb in m_GameOrbs)
			{
				if (theOrb.m_State != SimulatorOrb.eOrbState.Idle)
					numActive++;
			}
			// The cap rises as time runs out: 2 orbs with 50 or more seconds left, 3 from 30, 4
			// from 20 and 5 below 20.
			int maxOrbs = 2;
			if(m_GameTimer<20.0f)
				maxOrbs = 5;
			else if(m_GameTimer<30.0f)
				maxOrbs = 4;
			else if(m_GameTimer<50.0f)
				maxOrbs = 3;
			else
				maxOrbs = 2;
			// Add
			if (numActive < maxOrbs && Random.Range(0.0f, 60.0f) < 1.25f)
			{
				// The spawn roll passes on about 2% of frames (1.25 in 60); the orb is then picked
				// at random and the attempt is dropped if that orb is busy, with no retry this
				// frame.
				int orbRand = Random.Range(0, m_GameOrbs.Count);
				SimulatorOrb theOrb = m_GameOrbs[orbRand];
				if (theOrb.m_State == SimulatorOrb.eOrbState.Idle)
				{
					// This value is replaced in the Start state by the warning animation's length.
					theOrb.m_Timer = 3.0f;
					theOrb.m_State = SimulatorOrb.eOrbState.Start;

					// Spawn
					Vector3 theOrbPos = theOrb.m_GameObjectOrb.transform.position;

					// Enemy/friend
					if (Random.Range(0, 100) < 30)
					{
						// Friend
						theOrb.m_bIsEnemy = false;
						
						// About 30% of spawns are friends, since integer Random.Range excludes its
						// upper bound; hitting a friend costs points.
						int theType = Random.Range(0, m_pfbFriends.Length);
						theOrb.m_GameObjectEnemy = Instantiate(m_pfbFriends[theType], theOrbPos, m_pfbFriends[theType].transform.rotation) as GameObject;
						theOrb.m_GameObjectEnemy.transform.parent = theOrb.m_GameObjectParentNode.transform;
						// Local position is set from the prefab's world position, so prefab
						// placement acts as an offset from the orb node.
						theOrb.m_GameObjectEnemy.transform.localPosition = m_pfbFriends[theType].transform.position;
						theOrb.m_GameObjectEnemy.transform.rotation = m_pfbFriends[theType].transform.rotation;
					}
					else
					{
						// Enemy
						theOrb.m_bIsEnemy = true;
						
						// Enemy variety grows with fairy level: only the first prefab below 13,
						// then one more type at 13, 15, 17 and 19, so the enemy array needs at
						// least five entries from level 19.
						int playerLevel = PlayerManager.FairyLevel;
						int enemyArrLength = 1;	//Earth enemies
						
						if(playerLevel >= 13)
							enemyArrLength = 2;	//Air
						if(playerLevel >= 15)
							enemyArrLength = 3;	//Water
						if(playerLevel >= 17)
							enemyArrLength = 4;	//Fire
						if(playerLevel >= 19)
							enemyArrLength = 5;	//Frost
						
						int theType = Random.Range(0, enemyArrLength);
						theOrb.m_GameObjectEnemy = Instantiate(m_pfbEnemies[theType], theOrbPos, m_pfbEnemies[theType].transform.rotation) as GameObject;
						theOrb.m_GameObjectEnemy.transform.parent = theOrb.m_GameObjectParentNode.transform;
						theOrb.m_GameObjectEnemy.transform.localPosition = m_pfbEnemies[theType].transform.position;
						theOrb.m_GameObjectEnemy.transform.rotation = m_pfbEnemies[theType].transform.rotation;
					}
					// Kept hidden until the orb finishes its activation animation.
					theOrb.m_GameObjectEnemy.SetActive(false);
				}
			}
		}
		
		// Update per orb
		foreach (SimulatorOrb theOrb in m_GameOrbs)
		{
			switch (theOrb.m_State)
			{
			case SimulatorOrb.eOrbState.Idle:
				break;
			// Start lasts one frame: it plays the warning animation and uses its length as the
			// Warning countdown.
			case SimulatorOrb.eOrbState.Start:
				// Preset orb
				theOrb.m_GameObjectOrb.animation.Play("warning");
				theOrb.m_Timer = theOrb.m_GameObjectOrb.animation["warning"].length;
				theOrb.m_State = SimulatorOrb.eOrbState.Warning;
				
				if(null != SoundFXManager.instance)
				{
					SoundFXManager.instance.PlaySound("SimHologramAppearing",1.0f);
				}
				
				break;
			case SimulatorOrb.eOrbState.Warning:
				theOrb.m_Timer -= Time.deltaTime;
				// The transition plays forward at speed 1 and its length becomes the activation
				// countdown.
				if (theOrb.m_Timer < 0.0f)
				{
					// Start orb
					theOrb.m_GameObjectOrb.animation.Play("transition");
					theOrb.m_Timer = theOrb.m_GameObjectOrb.animation["transition"].length;
					theOrb.m_GameObjectOrb.animation["transition"].speed = 1.0f;
					theOrb.m_State = SimulatorOrb.eOrbState.Activating;
				}
				break;
			case SimulatorOrb.eOrbState.Activating:
				theOrb.m_Timer -= Time.deltaTime;
				if (theOrb.m_Timer < 0.0f)
				{
					// Enemy spawn
					theOrb.m_GameObjectOrb.animation.Play("active");
					// Active lasts three seconds; the figure starts at zero scale and is sized
					// each frame by the Active case.
					theOrb.m_Timer = 3.0f;
					theOrb.m_State = SimulatorOrb.eOrbState.Active;
					theOrb.m_GameObjectEnemy.SetActive(true);
					
					theOrb.m_GameObjectEnemy.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
					
					if(null != SoundFXManager.instance)
					{
						SoundFXManager.instance.PlaySound("SimHologramAppears", 1.0f);
					}
				}
				break;
			case SimulatorOrb.eOrbState.Active:
				theOrb.m_Timer -= Time.deltaTime;

				// Scale ramps up over the first 0.3 seconds and down over the last 0.3, then
				// eases; with 2.85 seconds left, (3 - 2.85) * 3.333 is 0.5, which EaseT leaves at
				// 0.5.
				float Scaler = 1.0f;
				if (theOrb.m_Timer > 2.7f)
				{
					Scaler = (3.0f - theOrb.m_Timer) * 3.333f;
				}
				else if (theOrb.m_Timer < 0.3f)
				{
					Scaler = theOrb.m_Timer * 3.333f;
				}
				Scaler = EaseT(Scaler, 0.3f, 1.0f);
				theOrb.m_GameObjectEnemy.transform.localScale = new Vector3(Scaler, Scaler, Scaler);
				
				// Timeout without a hit: the transition plays in reverse from its end and the
				// figure is removed.
				if (theOrb.m_Timer < 0.0f)
				{
					theOrb.m_GameObjectOrb.animation.Play("transition");
					theOrb.m_Timer = theOrb.m_GameObjectOrb.animation["transition"].length;
					theOrb.m_GameObjectOrb.animation["transition"].speed = -1.0f;
					theOrb.m_GameObjectOrb.animation["transition"].time = theOrb.m_Timer;
					theOrb.m_State = SimulatorOrb.eOrbState.Deactivating;
					
					Destroy(theOrb.m_GameObjectEnemy);
				}
				break;
			// Forced shutdown after a hit or at game over, handled on the orb's next update with
			// the same reverse transition as a timeout.
			case SimulatorOrb.eOrbState.Deactivate:
				Destroy(theOrb.m_GameObjectEnemy);
				theOrb.m_GameObjectOrb.animation.Play("transition");
				theOrb.m_Timer = theOrb.m_GameObjectOrb.animation["transition"].length;
				theOrb.m_GameObjectOrb.animation["transition"].speed = -1.0f;
				theOrb.m_GameObjectOrb.animation["transition"].time = theOrb.m_Timer;
				theOrb.m_State = SimulatorOrb.eOrbState.Deactivating;
				break;
			case SimulatorOrb.eOrbState.Deactivating:
				theOrb.m_Timer -= Time.deltaTime;
				if (theOrb.m_Timer < 0.0f)
				{
					theOrb.m_GameObjectOrb.animation.Play("inactive");
					// Back to Idle, the only state in which the orb can be chosen for a new spawn.
					theOrb.m_State = SimulatorOrb.eOrbState.Idle;
				}
				break;
			}
		}
	}

	#endregion

	#region Player Updates
	/// <summary>
	/// Detects a swipe as pointer down then up across frames and, on release, fires one projectile
	/// if the drag was long enough; no input is taken once spells or time run out.
	/// </summary>
	private void UpdatePlayer()
	{
		// Are we out of projectiles?
		if (m_NumSpells <= 0)
			return;
		if (m_GameTimer <= 0.0f)
			return;
		
		// Shoot
		if (m_bSwipeStarted)
		{
			// Did Swip end?
			if (!playarea.instance.GetMouseDownStatus())
			{
				Vector2 cameraPos = GetCameraMousePos();
				Vector2 dir = cameraPos - m_SwipeStartPos;
				// Drags of 0.3 world units or less are discarded but still end the swipe.
				if (dir.magnitude > 0.3f)
				{
					// The axes are divided by different constants before normalizing, which
					// weights horizontal against vertical movement.
					dir.x /= 320; dir.y /= 190;
					dir.Normalize();
					
					// Direction
					float sin = 0.78539f;
					// Rotates the swipe vector by 0.78539 radians, about 45 degrees, before taking
					// its angle.
					float x = dir.x;
					float y = dir.y;
					float rx = x * Mathf.Cos(sin) - y * Mathf.Sin (sin);
					float ry = x * Mathf.Sin(sin) + y * Mathf.Cos(sin);
					float angle = Mathf.Atan2(ry, rx) * Mathf.Rad2Deg;
					angle += fCorrection;

					// Wraps into [0, 360); with fCorrection 188, an Atan2 result of -90 becomes
					// 98.
					if (angle < 0.0f)
					{
						angle += 360.0f;
					}
					angle %= 360.0f;
					m_PlayerGameObject.transform.eulerAngles = new Vector3(0.0f, angle, 0.0f);
					
					// Throw
					switch (Random.Range(0, 3))
					{
					case 0: PlayAnim(m_PlayerGameObject, "SpellCast001"); break;
					case 1: PlayAnim(m_PlayerGameObject, "SpellCast002"); break;
					case 2: PlayAnim(m_PlayerGameObject, "SpellCast003"); break;
					}
					
					// Projectile
					SimulatorProjectile sp = new SimulatorProjectile();
					// Spawned at the player facing the throw; its flight is then driven by
					// UpdateProjectiles.
					sp.m_GameObjectProjectile = Instantiate(m_pfbProjectile[m_house],
			                                  		m_PlayerGameObject.transform.position,
			                                  		m_PlayerGameObject.transform.rotation) as GameObject;
					// Starting below zero holds the spell at the minimum offset for about a third
					// of a second before it travels, so its whole lifetime is about 1.83 seconds.
					sp.m_Timer = -0.333f;
					
					// A swipe within 3 degrees of an orb's bearing flies exactly at that orb.
					sp.m_Angle = SnapToOrbAngle(angle, 3.0f);
					
			        m_GameProjectiles.Add(sp);
					
					// Clear
					m_NumSpells--;
					
					//  Sound
					if(null != SoundFXManager.instance)
					{
						SoundFXManager.instance.PlaySound("SimSpellThrow", 1.0f);
					}
				}
				
				m_bSwipeStarted = false;
			}
		}
		else
		{
			// Swipe start?
			if (playarea.instance.GetMouseDownStatus())
			{
				m_bSwipeStarted = true;
				m_SwipeStartPos = GetCameraMousePos();
			}
		}
	}
	/// <summary>
	/// Pointer position in world space with y negated; the offsets shift the sample by quarters of
	/// the screen size and default to zero.
	/// </summary>
	private Vector2 GetCameraMousePos(float CamXOff = 0.0f, float CamYOff = 0.0f)
	{
		Vector3 mousePos = m_RenderCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x + (CamXOff / 4.0f) * Screen.width, Input.mousePosition.y - (CamYOff / 4.0f) * Screen.height, m_RenderCamera.nearClipPlane));
		return new Vector2(mousePos.x, -mousePos.y);
	}
	/// <summary>
	/// Cross-fades over 0.1 seconds on the first Animator found in the hierarchy and does nothing
	/// if there is none.
	/// </summary>
	private void PlayAnim(GameObject Obj, string AnimName)
	{
		Animator theAnimator = Obj.GetComponentInChildren<Animator>();
		if (theAnimator != null)
		{
			theAnimator.CrossFade(AnimName, 0.1f);
		}
	}
	/// <summary>
	/// Passes the flag to every Character component under the object.
	/// </summary>
	private void SetCustomAnim(GameObject Obj, bool bCustom)
	{
		Character[] arrChars = Obj.GetComponentsInChildren<Character>();
		foreach (Character theChar in arrChars)
		{
			theChar.SetCustomAnim(bCustom);
		}
	}

	#endregion
	
	#region Projectile Updates
	/// <summary>
	/// Advances each projectile along its snapped angle, tests it against active orbs, and removes
	/// finished ones in place.
	/// </summary>
	private void UpdateProjectiles()
	{
		// Update projectiles
		for(int i=0; i<m_GameProjectiles.Count; i++)
		{
			SimulatorProjectile proj = m_GameProjectiles[i];
			
			bool bDestroy = false;
			proj.m_Timer += Time.deltaTime;
			// Lifetime ends once the timer passes 1.5, giving a reach of 1.5 * 13.5 = 20.25 units.
			if (proj.m_Timer > 1.5f)
			{
				bDestroy = true;
			}
			// Check collision
 			else
			{
				Vector3 middleLocation = m_PlayerGameObject.transform.position;
				Vector3 leftLocation = m_PlayerGameObject.transform.position;
				Vector3 rightLocation = m_PlayerGameObject.transform.position;
				
				// Move ball
				float tempTimer = proj.m_Timer;
				// Clamped at 0.03, so during the negative-timer delay the spell sits 0.405 units
				// out and can already hit.
				if (tempTimer < 0.03f)
					tempTimer = 0.03f;

				float fMoveDist = 13.5f; 
					// Distance grows at 13.5 units per second away from the player along the
					// projectile angle, raised 1.05 for display.
					middleLocation.x -= Mathf.Sin(proj.m_Angle * Mathf.Deg2Rad) * tempTimer * fMoveDist;
					middleLocation.y += 1.05f;
					middleLocation.z -= Mathf.Cos(proj.m_Angle * Mathf.Deg2Rad) * tempTimer * fMoveDist;
					
					// Two extra sample points 12 degrees either side widen the hit area into a
					// cone.
					leftLocation.x -= Mathf.Sin((proj.m_Angle - 12) * Mathf.Deg2Rad) * tempTimer * fMoveDist;
					leftLocation.y += 1.05f;
					leftLocation.z -= Mathf.Cos((proj.m_Angle - 12) * Mathf.Deg2Rad) * tempTimer * fMoveDist;
					
					rightLocation.x -= Mathf.Sin((proj.m_Angle + 12) * Mathf.Deg2Rad) * tempTimer * fMoveDist;
					rightLocation.y += 1.05f;
					rightLocation.z -= Mathf.Cos((proj.m_Angle + 12) * Mathf.Deg2Rad) * tempTimer * fMoveDist;
					
					proj.m_GameObjectProjectile.transform.position = middleLocation;
					
					// Heights are zeroed so hit tests compare only ground-plane positions.
					middleLocation.y = 0.0f;
					leftLocation.y = 0.0f;
					rightLocation.y = 0.0f;
				// Test hit for each active orb
				foreach (SimulatorOrb theOrb in m_GameOrbs)
				{
					if (theOrb.m_State == SimulatorOrb.eOrbState.Active)
					{
						Vector3 enemyLocation = theOrb.m_GameObjectEnemy.transform.position;
						
						Vector3 middleDistance = middleLocation - enemyLocation;
						Vector3 leftDistance = leftLocation - enemyLocation;
						Vector3 rightDistance = rightLocation - enemyLocation;

						middleDistance.y = 0.0f;
						leftDistance.y = 0.0f;
						rightDistance.y = 0.0f;
						
						// A hit is any sample within 0.75 units of the figure; the loop keeps
						// going, so one projectile can hit several orbs in the same frame.
						if (middleDistance.magnitude < 0.75f || leftDistance.magnitude < 0.75f || rightDistance.magnitude < 0.75f)
						{
							Vector3 eLoc = theOrb.m_GameObjectEnemy.transform.position;
							eLoc.y++;

							GameObject.Instantiate(m_pfbProjectileExplosion[m_house],
							                       eLoc,
							                       Quaternion.identity);
							theOrb.m_State = SimulatorOrb.eOrbState.Deactivate;
							// Enemies add 10, friends subtract 10, and the score never drops below
							// zero.
							if (theOrb.m_bIsEnemy)
								m_CurrentScore += 10;
							else
								m_CurrentScore -= 10;
							if (m_CurrentScore < 0)
								m_CurrentScore = 0;
							
							bDestroy = true;
							
							if(null != SoundFXManager.instance)
							{
								SoundFXManager.instance.PlaySound("SimSpellHit", 1.0f);
							}
						}
					}
				}
			}
			
			if (bDestroy)
			{
				Destroy(proj.m_GameObjectProjectile);
				m_GameProjectiles.RemoveAt(i);
				// Stepping i back keeps the next element from being skipped after removal.
				i--;
			}
		}
	}
	#endregion
}

/// <summary>
/// Per-node record of an orb, its optional figure and its lifecycle: Idle, Start, Warning,
/// Activating, Active, then Deactivating back to Idle, with Deactivate as the forced exit from
/// Active.
/// </summary>
class SimulatorOrb
{
	public enum eOrbState
	{
		Idle, Start, Warning, Activating, Active, Deactivate, Deactivating,
	}
	public GameObject m_GameObjectParentNode;
	public GameObject m_GameObjectOrb;
	public GameObject m_GameObjectEnemy;
	public eOrbState m_State;
	public bool m_bIsEnemy;
	/// <summary>
	/// Countdown for the current state, reloaded from animation lengths or fixed values on each
	/// transition.
	/// </summary>
	public float m_Timer;
}

/// <summary>
/// One thrown spell: its instance, snapped yaw in degrees, and elapsed flight time starting at
/// -0.333.
/// </summary>
class SimulatorProjectile
{
	public GameObject m_GameObjectProjectile;
	public float m_Angle;
	public float m_Timer;
}
