/*
 * Places one floating marker per unlocked castle location over the 3D view and drives the markers
 * from camera events. Each registered location gets a disabled marker under locationGuiContainer.
 * While the state is NORMAL, Update projects every wall position into GUI-camera space when the
 * camera moves or a reset is flagged, and shows or hides each marker by depth and raycast
 * visibility. Zoom events hide the markers and open the room entry box, and the letterbox bars
 * snap in and tween out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuiCastle : GuiBase
{
	public static GuiCastle				instance = null;
	
	private const float	MAX_VIEW_DISTANCE			= 150.0f;
	
	public Transform					locationGuiContainer;
	public Transform					pfbLocationGui;
	
	// Letterboxing
	public GameObject					letterboxTop;
	public GameObject					letterboxBottom;
	
	// Panels
	public UI_TreasurePanel				nguiPanel;
	public UI_Hud						m_hudRoot;


	// Private members
	//
	private bool 						isResetRequired = false;
	
	/// <summary>
	/// Paired by index with guiLocationList: Update reads both lists at the same i, in registration
	/// order.
	/// </summary>
	private List<CastleLocation>		locationsUnlocked 				= new List<CastleLocation>(16);
	private List<Transform>				guiLocationList 				= new List<Transform>(16);
	
	private CastleLocation				currentLocation;
	
	private Vector3						targetClosedContainer 			= Vector3.zero;
	private Vector3						targetOpenContainer 			= Vector3.zero;
	
	private Vector3						letterboxTopVisible 			= Vector3.zero;
	private Vector3						letterboxTopHidden				= Vector3.zero;	
	private Vector3						letterboxBottomVisible 			= Vector3.zero;
	private Vector3						letterboxBottomHidden			= Vector3.zero;
	
	// Panel Container
	private eContainerState				currentContainerState			= eContainerState.CLOSED;
	private eContainerState				previousContainerState			= eContainerState.CLOSED;

	// Hashtables
	private Hashtable					hashEaseOutSine;
	private Hashtable					hashEaseOutSineLetterbox;

	public CastleLocation CurrentLocation
	{
		set { currentLocation = value; }
	}

	/// <summary>
	/// Snaps both bars to the positions captured in Awake before activating them, so a bar that was
	/// tweened away reappears in place.
	/// </summary>
	public void ShowLetterbox()
	{
		letterboxTop.transform.position = letterboxTopVisible;
		letterboxBottom.transform.position = letterboxBottomVisible;
		
		letterboxTop.SetActive(true);
		letterboxBottom.SetActive(true);
	}
	
	public void HideLetterbox()
	{
		LeanTween.move( letterboxTop, letterboxTopHidden, 0.5f, hashEaseOutSineLetterbox );
		LeanTween.move( letterboxBottom, letterboxBottomHidden, 0.5f,hashEaseOutSineLetterbox );
	}

	public void RegisterForGuiLocation( CastleLocation location )
	{
		// Null locations are ignored and locked ones are only logged. An unlocked location is
		// added to locationsUnlocked even if no marker could be created.
		if( null != location )
		{
			if( location.State == eLocationState.UNLOCKED )
			{
				if( null != pfbLocationGui )
				{
					Transform newLocationGui = Instantiate( pfbLocationGui ) as Transform;
				
					if( null != newLocationGui )
					{
						newLocationGui.name = "gui" + location.name;
						
						newLocationGui.parent = locationGuiContainer;
						location.LocationGui = newLocationGui.GetComponent<GuiCastleLocation>();
						
						newLocationGui.gameObject.SetActive( false );
						
						guiLocationList.Add( newLocationGui );
					}
				}

				locationsUnlocked.Add( location );

			}
			else
			{
				Utils.DebugLog("Attempting to register 'locked' location with CastleGui instance.");
			}
		}
	}

	public override void OnHideGuiEvent()
	{
		base.OnHideGuiEvent();

		HideGuiLocations();
	}

	public override void OnIntroFaragondasEvent()
	{
		base.OnIntroFaragondasEvent();

		HideGuiLocations();
	}
	
	public override void OnNormalViewEvent()
	{
		base.OnNormalViewEvent();

		isResetRequired = true;
	}
	
	public override void OnExitingNormalViewEvent()
	{
		if( null != SoundFXManager.instance )
		{
			SoundFXManager.instance.PlaySound( "Ok", 1.0f );
		}

		base.OnExitingNormalViewEvent();
		HideGuiLocations();
	}
	
	public override void OnZoomedViewEvent()
	{
		base.OnZoomedViewEvent();

		// Hide hud room info
		m_hudRoot.m_roomInfo.gameObject.SetActive( false );

		// The zoom target comes from the camera and overwrites any value given through the
		// CurrentLocation setter.
		currentLocation = CameraMainMenu.instance.NextCastleLocation;

		nguiPanel.m_roomEntryBox.OpenForLocation( currentLocation.currentLocation );
		
		if( nguiPanel.m_hudRoot != null )
		{
			nguiPanel.m_hudRoot.OpenPanel( nguiPanel.m_roomEntryBox );
		}
	}

	public override void OnExitingZoomedViewEvent()
	{
		base.OnExitingZoomedViewEvent();

		ClosePanel();
	}
	/// <summary>
	/// This is not a GuiBase handler; it is called directly to leave the zoomed view. It flips the
	/// state that ClosePanel recorded: CLOSED before the tween becomes OPEN, OPEN becomes CLOSED,
	/// and TWEENING leaves it unchanged. Input is unblocked last.
	/// </summary>
	public void OnExitZoomedViewEvent()
	{
		CameraMainMenu.instance.OnExitZoomedViewEvent();

		// Show hud room info
		m_hudRoot.m_roomInfo.gameObject.SetActive( true );


		// Play sound fx
		if( null != SoundFXManager.instance )
		{
			SoundFXManager.instance.PlaySound( "Back", 1.0f );
		}

		switch( previousContainerState )
		{
		case eContainerState.CLOSED:
			currentContainerState = eContainerState.OPEN;
			break;
			
		case eContainerState.OPEN:
			currentContainerState = eContainerState.CLOSED;
			break;
		}
		
		InputManagerMainMenu.instance.BlockInput( false );
	}

	public void OnExitSceneEvent()
	{
		if( null != SoundFXManager.instance )
		{
			SoundFXManager.instance.PlaySound( "Go", 1.0f );
		}

		CastleManager.instance.OnGoToScene( CameraMainMenu.instance.NextCastleLocation.TargetScene );
	}
	
	public void ClearLocationGuis()
	{
		if( guiLocationList.Count > 0 )
		{
			foreach( Transform location in guiLocationList )
			{
				// Destroy is deferred to the end of the frame, so the objects linger until then,
				// but both lists are emptied right away.
				Destroy( location.gameObject );
			}
		}
		
		guiLocationList.Clear();
		locationsUnlocked.Clear();
	}
	
	private void Awake()
	{
		instance = this;

		targetClosedContainer 		= targetOpenContainer - new Vector3( 0.0f, MAX_VIEW_DISTANCE, 0.0f );
		// The bars' scene positions become their visible spots; the hidden spots lie 130 units
		// above the top bar and 130 below the bottom one.
		letterboxTopVisible 		= letterboxTop.transform.position;
		letterboxTopHidden 			= letterboxTopVisible + new Vector3( 0.0f, 130.0f, 0.0f );
		
		letterboxBottomVisible 		= letterboxBottom.transform.position;
		letterboxBottomHidden 		= letterboxBottomVisible - new Vector3( 0.0f, 130.0f, 0.0f );
		
		hashEaseOutSine = new Hashtable();
		hashEaseOutSine.Add("ease", LeanTweenType.easeOutSine );
		
		hashEaseOutSineLetterbox = new Hashtable();
		hashEaseOutSineLetterbox.Add("ease", LeanTweenType.easeOutSine );
		hashEaseOutSineLetterbox.Add("onCompleteTarget", this.gameObject );
		hashEaseOutSineLetterbox.Add("onComplete", "OnTweenCompleted");

		currentContainerState 		= eContainerState.CLOSED;
		previousContainerState 		= eContainerState.CLOSED;
	}
	
	// Use this for initialization
	private void Start()
	{
		// Runs after GuiBase.OnEnable and replaces the static guiCamera found by tag with the
		// camera on the object named CameraMenus.
		guiCamera = GameObject.Find( "CameraMenus" ).GetComponent<Camera>();

		letterboxTop.SetActive(false);
		letterboxBottom.SetActive(false);
	}

	// Update is called once per frame
	private void Update()
	{	
		switch( currentState )
		{
			case eGuiState.EXITING_NORMAL:
				break;
			
			case eGuiState.EXITING_ZOOMED:
				break;

			case eGuiState.HIDDEN:
				break;
				
			case eGuiState.INIT:
				break;
			
			case eGuiState.INTRO_FARAGONDAS:
				break;
			
			case eGuiState.NORMAL:

				// Check if main camera has moved

				if( CameraMainMenu.instance.HasMoved() || isResetRequired )
				{
					isResetRequired = false;
								
					if( locationsUnlocked.Count > 0 )
					{
						Vector3 cameraPosition	= mainCamera.transform.position;
						Vector3 screenPosition	= Vector3.zero;
						
						bool isLocationInFrustrum = false;
						float distFromCamera = 0.0f;
						
						for( int i = 0; i < locationsUnlocked.Count; i++ )
						{
							isLocationInFrustrum = false;
	
							if( locationsUnlocked[i].IsInFrustrum )
							{
								distFromCamera	= ( cameraPosition - locationsUnlocked[i].WallPosition ).magnitude;
								
								screenPosition 			= mainCamera.WorldToScreenPoint( locationsUnlocked[i].WallPosition );

								// WorldToScreenPoint's z is the depth in front of the camera, so
								// points behind it or closer than 0.25 units are dropped before
								// the raycast check.
								if( screenPosition.z > 0.25f && !IsLocationViewBlocked( screenPosition ) )
								{
									screenPosition 			= guiCamera.ScreenToWorldPoint( screenPosition );
									
									isLocationInFrustrum 	= true;

									float verticalOffset	= 45.0f;
									Vector3 offset			= new Vector3( 0.0f, verticalOffset, 0.0f );
									screenPosition			+= offset;
									// Lifts the marker 45 units and replaces z with ten times the
									// world distance, so a location 12 units away gets z = 120.
									screenPosition			= new Vector3( screenPosition.x, screenPosition.y, distFromCamera * 10.0f );

									guiLocationList[i].localPosition 	= screenPosition;
									
									if( false == guiLocationList[i].gameObject.activeInHierarchy )
									{
										guiLocationList[i].gameObject.SetActive( true );
									}
									
									// Replays the pop-in only if the marker's icon sprite is still
									// inactive.
									locationsUnlocked[i].LocationGui.CheckGuiIsActive();
								}
							}
							

							// Markers that are off screen, behind the camera or blocked, and are
							// still active, tween out.
							if( false == isLocationInFrustrum && guiLocationList[i].gameObject.activeInHierarchy )
							{
								locationsUnlocked[i].LocationGui.Hide(true);
							}
						}
					}
				}
				
				break;
				
			case eGuiState.ZOOMED:
				break;
		}
	}

	private void OnTweenCompleted()
	{
		letterboxTop.SetActive(false);
		letterboxBottom.SetActive(false);
	}
	
	/// <summary>
	/// ClosePanel and OpenPanel act the same: they remember the current state, then mark TWEENING.
	/// OnExitZoomedViewEvent later resolves that from previousContainerState.
	/// </summary>
	private void ClosePanel()
	{
		previousContainerState = currentContainerState;
		currentContainerState = eContainerState.TWEENING;
	}
	
	private void OpenPanel()
	{
		previousContainerState = currentContainerState;
		currentContainerState = eContainerState.TWEENING;
	}

	private void HideGuiLocations()
	{
		for( int i = 0; i < guiLocationList.Count; i++ )
		{
			guiLocationList[i].gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// Casts a ray from the main camera through the screen point for up to 500 units. With no hit
	/// on layer 18 the view counts as blocked, and it is also blocked when layer 20 is hit nearer.
	/// Example: layer 18 at 40 and layer 20 at 30 gives true; layer 20 missing or at 60 gives
	/// false.
	/// </summary>
	private bool IsLocationViewBlocked( Vector3 locationScreenPosition )
	{
		Ray ray					= mainCamera.ScreenPointToRay( locationScreenPosition );

		RaycastHit roomHit;
		RaycastHit wallHit;
		
		bool didHitRoom			= false;
		bool didHitWall			= false;
		int layerMask			= 1 << 18;

		if( Physics.Raycast( ray, out roomHit, 500.0f, layerMask ) )
		{
			didHitRoom 			= true;
		}
		else
		{
			return true;
		}
		layerMask 				= 1 << 20;
		// Make sure we have a wall behind the room
		if( Physics.Raycast( ray, out wallHit, 500.0f, layerMask ) )
		{
			didHitWall 			= true;
		}
		
		if( didHitRoom && didHitWall )
		{
			if( wallHit.distance < roomHit.distance )
			{
				// Something is in the way. Hide gui location.
				return true;
			}
		}

		return false;
	}
	
	private enum eContainerState
	{
		CLOSED = 0,
		TWEENING,
		OPEN,
		
		NUM_STATES,
		NULL
	}
}
