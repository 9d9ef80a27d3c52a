/*
 * A single floating location marker that pops in and out by tweening its Y scale. Hide picks the
 * direction and sets isTweenActive, which ignores further calls until LeanTween calls
 * TweenCompleted by name. That callback clears the flag and deactivates the object once scale Y
 * reaches 0. The ring sprite plays an animation chosen by task state, and touching the marker asks
 * the camera to zoom to its location.
 */
using UnityEngine;
using System.Collections;

public class GuiCastleLocation : MonoBehaviour
{
	private const float		MAX_SCALE_Y				= 1.0f;
	
	public PackedSprite 	sprBgIcon;
	public PackedSprite 	sprFgRing;
	
	private GameObject		thisGameObject;
	private Transform		thisTransform;
	private CastleLocation	parentLocation;
	
	private bool			isStartComplete			= false;
	
	private eLocationTaskState	currentTaskState	= eLocationTaskState.NONE;
	private float				taskStateChangeTimer = 0.0f;
	
	private Hashtable 		hashEaseOutBounce;
	private Hashtable 		hashEaseInBounce;
	
	private bool			isTweenActive			= false;
	
	/// <summary>
	/// Setting a state delays the ring animation change by 0.2 seconds; Update counts the delay
	/// down and then plays it.
	/// </summary>
	public eLocationTaskState TaskState
	{
		get { return currentTaskState; }
		set {
			currentTaskState = value;
			taskStateChangeTimer = 0.2f;
		}
	}

	public string Timer
	{
		set 
		{
			string timeString = value;

			if( timeString.Contains( "." ) )
			{
				timeString	= timeString.Substring( 0, timeString.LastIndexOf("."));
			}
		}
	}

	public CastleLocation ParentLocation
	{
		set { parentLocation = value; }
	}

	public void CheckGuiIsActive()
	{
		if( false == sprBgIcon.gameObject.activeSelf )
		{
			Hide(false);
		}
	}
	
	/// <summary>
	/// true shrinks Y to 0 over 0.25 s. false shows both sprites, plays animations indexed by the
	/// task state and the location, then grows Y from 0 to 1. Calls made while a tween runs are
	/// ignored, so a hide during a pop-in has no effect.
	/// </summary>
	public void Hide( bool hideGui )
	{
		if( false == isTweenActive )
		{
			if( hideGui )
			{
				LeanTween.cancel( thisGameObject );
				LeanTween.scaleY( thisGameObject, 0.0f, 0.25f, hashEaseInBounce );
				isTweenActive = true;
			}
			else
			{
				sprBgIcon.gameObject.SetActive(true);
				sprFgRing.gameObject.SetActive(true);

				sprFgRing.PlayAnim( (int)currentTaskState );
				sprBgIcon.PlayAnim( (int)parentLocation.CurrentLocation );

				LeanTween.cancel( thisGameObject );

				thisTransform.localScale = new Vector3( thisTransform.localScale.x, 0.0f, thisTransform.localScale.z );

				LeanTween.scaleY( thisGameObject, MAX_SCALE_Y, 0.25f, hashEaseOutBounce );
				isTweenActive = true;

				if( null != SoundFXManager.instance )
				{
					SoundFXManager.instance.PlaySound( "ShowLocationGui", 1.0f );
				}
			}
		}
	}

	private void Awake()
	{
		thisGameObject = this.gameObject;
		thisTransform = this.gameObject.transform;

		// Starting hidden makes CheckGuiIsActive trigger the first pop-in.
		sprBgIcon.gameObject.SetActive(false);
		sprFgRing.gameObject.SetActive(false);
		
		hashEaseOutBounce = new Hashtable();
		hashEaseOutBounce.Add("ease", LeanTweenType.easeOutBounce);
		hashEaseOutBounce.Add( "onComplete", "TweenCompleted" );
		
		hashEaseInBounce = new Hashtable();
		hashEaseInBounce.Add("ease", LeanTweenType.easeInBounce);
		hashEaseInBounce.Add( "onComplete", "TweenCompleted" );
	}
	
	private void OnEnable()
	{
		// Skipped before Start so the first enable does not pop in; later re-enables replay the
		// pop-in.
		if( false == isStartComplete )
		{
			return;
		}
		
		Hide( false );
	}
	
	// Use this for initialization
	private void Start()
	{
		isStartComplete = true;
	}

	// Update is called once per frame
	private void Update()
	{
		if( taskStateChangeTimer > 0.0f )
		{
			taskStateChangeTimer -= Time.deltaTime;
			
			if( taskStateChangeTimer <= 0.0f && null != sprFgRing )
			{
				sprFgRing.PlayAnim( (int)currentTaskState );
				taskStateChangeTimer = 0.0f;
			}
		}
	}

	private void OnTouchEvent()
	{
		if(!InputManagerMainMenu.instance.IsInputBlocked() )
		{
			CameraMainMenu.instance.ZoomToLocation( parentLocation );
		}
	}
	
	private void TweenCompleted()
	{
		isTweenActive = false;
		
		if( thisTransform.localScale.y <= 0 )
		{
			thisGameObject.SetActive( false );
		}
	}
}
