/*
 * Runs the diary popup. Show blocks outside input through BlockInputEvent, syncs the notification
 * icons with PlayerManager and slides containerDiary up from 750 units below with LeanTween, while
 * Hide slides it back down. OnTweenCompleted reads previousState to tell an open slide from a
 * close slide, and after a close it clears input blocking, hides every container and raises
 * CloseDiaryEvent. CategorySelected switches among the errands, treasure, story and inventory
 * subpanels. While enabled it listens to static events from PopupErrands and the reward popups,
 * and swaps in a reward panel or tears everything down at once with KillPanel.
 */
using UnityEngine;
using System.Collections;

public class PopupDiary : MonoBehaviour
{
	/// <summary>
	/// Only CLOSED, TWEENING and OPEN are ever assigned; previousState records the end a slide
	/// started from.
	/// </summary>
	private enum ePanelState
	{
		CLOSED = 0,
		TWEENING,
		OPEN,
		NUM_STATES,
		NULL
	};
	
	/// <summary>
	/// Raised with true in Show, and with false in KillPanel and when a close slide ends.
	/// </summary>
	public static event System.Action<bool> BlockInputEvent;
	/// <summary>
	/// Raised whenever the diary finishes closing, whether through KillPanel or a completed close
	/// slide.
	/// </summary>
	public static event System.Action CloseDiaryEvent;
	
	/// <summary>
	/// Set in Awake to the instance that woke last; nothing here clears it.
	/// </summary>
	public static PopupDiary instance = null;
	
	public GameObject containerDiary;
	public GameObject containerErrandReward;
	public GameObject containerNarrativeReward;
	public GameObject containerVideoFail;
	
	public GameObject thisCamera;
	public GameObject btnBlockInputRear;
	public GameObject btnBlockInputFront;
	
	public GameObject guiErrands;
	public GameObject guiInventory;
	public GameObject guiTreasure;
	public GameObject guiMyStory;
	
	public GameObject guiIconNewErrand;
	public GameObject guiIconCompletedErrand;
	public GameObject guiIconNewInventory;
	public GameObject guiIconNewStory;
	public GameObject guiIconNewTreasure;
	
	public PopupErrands popupErrands;
	public PopupInventory popupInventory;
	public PopupTreasure popupTreasure;
	public PopupMyStory popupMyStory;
	public PopupErrandReward popupErrandReward;
	public PopupNarrativeReward popupNarrativeReward;
	public PopupVideoFail popupVideoFail;
	
	private EMS_UIRadioBtn radioBtnErrands;
	
	private ePanelState currentState;
	private ePanelState previousState;
	
	/// <summary>
	/// Tween options shared by both slides, so LeanTween calls OnTweenCompleted on this object when
	/// either move ends.
	/// </summary>
	private Hashtable hashEaseOutSine;
	
	/// <summary>
	/// Both are set in Awake: the open target is the object's start position, and the closed target
	/// is 750 units below it.
	/// </summary>
	private Vector3 targetClosedContainer = Vector3.zero;
	private Vector3 targetOpenContainer = Vector3.zero;
	
	/// <summary>
	/// Set true by Show so its first CategorySelected(0) leaves the errand icons alone;
	/// CategorySelected sets it back to false, so later tab picks hide them.
	/// </summary>
	private bool ignoreNotifications;
	private string lastNarrativeErrandId = string.Empty;
	
	/// <summary>
	/// These five handlers only switch an icon on; the icons are turned off in CategorySelected,
	/// OnTweenCompleted, CheckForNotifications and ResetNotifications.
	/// </summary>
	public void OnNewErrandEvent()
	{
		guiIconNewErrand.SetActive(true);
	}
	
	public void OnCompletedErrandEvent()
	{
		guiIconCompletedErrand.SetActive(true);
	}
	
	public void OnNewInventoryEvent()
	{
		guiIconNewInventory.SetActive(true);
	}
	
	public void OnNewStoryEvent()
	{
		guiIconNewStory.SetActive(true);
	}
	
	public void OnNewTreasureEvent()
	{
		guiIconNewTreasure.SetActive(true);
	}
	
	public void Show()
	{
		if (null != BlockInputEvent)
		{
			BlockInputEvent(true);
		}

		ToastManager.RemoveAllToasts(true);
		containerDiary.SetActive(true);
		btnBlockInputRear.SetActive(true);
		btnBlockInputFront.SetActive(true);
		// Selects the errands radio button to match the CategorySelected(0) call below.
		radioBtnErrands.SetState(0);
		radioBtnErrands.ResetRadioButtonsInGroup();
		
		ignoreNotifications = true;
		CategorySelected(0);
		// The icons are read from PlayerManager before the errand flags are cleared just below, so
		// they show on this opening but not on the next unless the flags are set again.
		CheckForNotifications();
		
		PlayerManager.IsNewErrandNotification = false;
		PlayerManager.IsCompletedErrandNotification = false;
		
		if (null != GuiButtonsTopLeft.instance)
		{
			GuiButtonsTopLeft.instance.HideIconCompletedErrand();
			GuiButtonsTopLeft.instance.CheckNotificationsHideNewErrandIcon();
		}
		
		// Puts the container at the closed spot so the open slide always starts 750 units below,
		// even when KillPanel left it at the open position.
		containerDiary.transform.position = targetClosedContainer;
		
		OpenPanel();
		thisCamera.SetActive(true);
	}
	
	/// <summary>
	/// Only starts the close slide; the teardown happens in OnTweenCompleted when the slide ends.
	/// </summary>
	public void Hide()
	{
		ClosePanel();
	}
	
	/// <summary>
	/// Each icon follows its PlayerManager flag, but the inventory icon also needs at least one
	/// item.
	/// </summary>
	public void CheckForNotifications()
	{
		guiIconNewErrand.SetActive(PlayerManager.IsNewErrandNotification ? true : false);
		guiIconCompletedErrand.SetActive(PlayerManager.IsCompletedErrandNotification ? true : false);
		guiIconNewStory.SetActive(PlayerManager.IsNewStoryNotification ? true : false);
		guiIconNewTreasure.SetActive(PlayerManager.IsNewTreasureNotification ? true : false);
		
		//do not show any notification if the player has nothing to show on the inventory
		int numberInventoryItems = PlayerManager.PlayerInventory.NumberItems;
		if (0 == numberInventoryItems)
		{
			guiIconNewInventory.SetActive(false);
		}
		else
		{
			guiIconNewInventory.SetActive(PlayerManager.IsNewInventoryNotification ? true : false);
		}
	}
	
	private void Awake()
	{
		instance = this;

		// Replaces any camera assigned in the Inspector with the child named CameraDiary; if that
		// child is missing, the .gameObject call throws a null reference.
		thisCamera = transform.FindChild("CameraDiary").gameObject;
		
		containerDiary.SetActive(true);
		containerErrandReward.SetActive(false);
		containerNarrativeReward.SetActive(false);
		containerVideoFail.SetActive(false);
		
		Transform tr = containerDiary.transform.FindChild("RadioButtons");
		radioBtnErrands = tr.FindChild("rBtnErrands").GetComponent<EMS_UIRadioBtn>();
		tr = null;
		
		targetOpenContainer = transform.position;
		// Example: a start y of 100 gives a closed y of -650, with x and z unchanged.
		targetClosedContainer = targetOpenContainer - new Vector3(0f, 750f, 0f);

		hashEaseOutSine = new Hashtable();
		hashEaseOutSine.Add("ease", LeanTweenType.easeOutSine);
		hashEaseOutSine.Add("onCompleteTarget", gameObject);
		hashEaseOutSine.Add("onComplete", "OnTweenCompleted");
		
		currentState = ePanelState.CLOSED;
		previousState = ePanelState.CLOSED;
	}
	
	/// <summary>
	/// The five subscriptions last only while the object is enabled; OnDisable removes the same
	/// five, so the static events hold no reference to a disabled diary.
	/// </summary>
	public void OnEnable()
	{
		PopupErrands.GoToErrandLocation += OnGoToErrandLocationEvent;
		PopupErrands.ShowErrandRewardPanel += OnShowErrandRewardPanelEvent;
		PopupErrands.ShowNarrativeRewardPanel += OnShowNarrativeRewardPanelEvent;
		PopupErrandReward.ErrandCollected += OnErrandCollectedEvent;
		PopupNarrativeReward.ErrandCollected += OnErrandCollectedEvent;
	}
	
	private void OnDisable()
	{
		PopupErrands.GoToErrandLocation -= OnGoToErrandLocationEvent;
		PopupErrands.ShowErrandRewardPanel -= OnShowErrandRewardPanelEvent;
		PopupErrands.ShowNarrativeRewardPanel -= OnShowNarrativeRewardPanelEvent;
		PopupErrandReward.ErrandCollected -= OnErrandCollectedEvent;
		PopupNarrativeReward.ErrandCollected -= OnErrandCollectedEvent;
	}	
	
	/// <summary>
	/// Hides all five icons without touching any PlayerManager flag.
	/// </summary>
	private void ResetNotifications()
	{
		guiIconNewErrand.SetActive(false);
		guiIconCompletedErrand.SetActive(false);
		guiIconNewInventory.SetActive(false);
		guiIconNewStory.SetActive(false);
		guiIconNewTreasure.SetActive(false);
	}
	
	/// <summary>
	/// Ignored while a slide runs. If the diary page is showing, it slides closed; if a reward or
	/// video panel has replaced it, everything is torn down at once with no slide.
	/// </summary>
	private void OnTapOutsidePanelEvent()
	{
		if (ePanelState.TWEENING != currentState)
		{
			if( containerDiary.activeSelf)
			{
				ClosePanel();
			}
			else
			{
				if (null != SoundFXManager.instance)
				{
					SoundFXManager.instance.PlaySound("ClosePanel", 1f);
				}
				
				KillPanel();
			}
		}
	}
	
	/// <summary>
	/// Going to an errand location closes everything at once and skips the close slide.
	/// </summary>
	private void OnGoToErrandLocationEvent(eAlfeaLocation location)
	{
		if (null != SoundFXManager.instance)
		{
			SoundFXManager.instance.PlaySound("Go", 1f);
		}
		
		KillPanel();
	}
	
	/// <summary>
	/// Subscribed to the ErrandCollected event of both reward popups, so collecting either kind of
	/// reward closes the diary immediately.
	/// </summary>
	private void OnErrandCollectedEvent()
	{
		if (null != SoundFXManager.instance)
		{
			SoundFXManager.instance.PlaySound("ClosePanel", 1f);
		}
		
		KillPanel();
	}
	
	/// <summary>
	/// Replaces the diary page with the errand reward panel; the camera stays on and the state is
	/// unchanged.
	/// </summary>
	private void OnShowErrandRewardPanelEvent(string errandId)
	{
		containerDiary.SetActive(false);
		containerErrandReward.SetActive(true);
		containerNarrativeReward.SetActive(false);
		containerVideoFail.SetActive(false);
		popupErrandReward.Show(errandId);
	}
	
	/// <summary>
	/// Same as the errand case but for the narrative reward panel, with the id kept in
	/// lastNarrativeErrandId.
	/// </summary>
	private void OnShowNarrativeRewardPanelEvent(string errandId)
	{		
		lastNarrativeErrandId = errandId;
		containerDiary.SetActive(false);
		containerErrandReward.SetActive(false);
		containerNarrativeReward.SetActive(true);
		popupNarrativeReward.Show(lastNarrativeErrandId);
	}
	
	/// <summary>
	/// Lays the video failure panel over whatever container is active without hiding any.
	/// </summary>
	public void OnShowVideoFailPanelEvent()
	{
		containerVideoFail.SetActive(true);
		popupVideoFail.Show();
	}
	
	/// <summary>
	/// Closes at once with no slide and sets the state straight to CLOSED, then raises the same two
	/// events a finished close slide does.
	/// </summary>
	private void KillPanel()
	{
		thisCamera.SetActive(false);
		containerDiary.SetActive(false);
		containerErrandReward.SetActive(false);
		containerNarrativeReward.SetActive(false);
		containerVideoFail.SetActive(false);
		
		currentState = ePanelState.CLOSED;
		
		if (null != BlockInputEvent)
		{
			BlockInputEvent(false);
		}
		
		if (null != CloseDiaryEvent)
		{
			CloseDiaryEvent();
		}
	}
	
	/// <summary>
	/// The slide takes 0.3 seconds; previousState keeps the state from before this call so
	/// OnTweenCompleted knows this was a close.
	/// </summary>
	private void ClosePanel()
	{
		LeanTween.move(containerDiary, targetClosedContainer, 0.3f, hashEaseOutSine);
		
		previousState = currentState;
		currentState = ePanelState.TWEENING;
		
		if (null != SoundFXManager.instance)
		{
			SoundFXManager.instance.PlaySound("ClosePanel", 1f);
		}
	}
	
	private void OpenPanel()
	{
		LeanTween.move(containerDiary, targetOpenContainer, 0.3f, hashEaseOutSine);
		
		previousState = currentState;
		currentState = ePanelState.TWEENING;
	}
	
	/// <summary>
	/// A slide that started from CLOSED ends as OPEN, and one that started from OPEN finishes the
	/// teardown. Example: Show records CLOSED, so completion sets OPEN; a later Hide records OPEN,
	/// so completion hides everything and raises CloseDiaryEvent.
	/// </summary>
	private void OnTweenCompleted()
	{	
		switch (previousState)
		{
		case ePanelState.CLOSED:
			currentState = ePanelState.OPEN;
			break;
			
		case ePanelState.OPEN:
			btnBlockInputRear.SetActive(false);
			btnBlockInputFront.SetActive(false);
			thisCamera.SetActive(false);

			if (null != BlockInputEvent)
			{
				BlockInputEvent(false);
			}
			
			containerDiary.SetActive(false);
			containerErrandReward.SetActive(false);
			containerNarrativeReward.SetActive(false);
			containerVideoFail.SetActive(false);
			
			PlayerManager.IsNewErrandNotification = false;
			PlayerManager.IsCompletedErrandNotification = false;
			guiIconNewErrand.SetActive(false);
			guiIconCompletedErrand.SetActive(false);
			
			if (null != CloseDiaryEvent)
			{
				CloseDiaryEvent();
			}
			
			currentState = ePanelState.CLOSED;
			break;
		}
	}
		
	/// <summary>
	/// Category 0 is errands, 1 treasure, 2 story and 3 inventory, and any other value falls
	/// through to errands. Each case hides the other active subpanels, shows its own, and the
	/// non-errand cases also clear their PlayerManager flag and icon.
	/// </summary>
	private void CategorySelected(int category)
	{
		//the first time it is called it does nothing
		if (!ignoreNotifications)
		{
			guiIconNewErrand.SetActive(false);
			guiIconCompletedErrand.SetActive(false);
		}
		
		switch (category)
		{
		case 0: //errands
		default:
			// Of the four cases, only the errands case checks its own object for null.
			if (null != guiErrands)
			{
				//hide the other panels
				if (guiInventory.activeSelf)
				{
					popupInventory.Hide();
					guiInventory.SetActive(false);
				}
								
				if (guiTreasure.activeSelf)
				{
					popupTreasure.Hide();
					guiTreasure.SetActive(false);
				}
				
				if (guiMyStory.activeSelf)
				{
					popupMyStory.Hide();
					guiMyStory.SetActive(false);
				}
				
				if (!guiErrands.activeSelf)
				{
					guiErrands.SetActive(true);
				}
				
				popupErrands.Show();
			}
			break;
			
		case 1: //treasure
			
			PlayerManager.IsNewTreasureNotification = false;
			guiIconNewTreasure.SetActive(false);
			
			//hide the other panels
			if (guiErrands.activeSelf)
			{
				popupErrands.Hide();
				guiErrands.SetActive(false);
			}
			
			if (guiInventory.activeSelf)
			{
				popupInventory.Hide();
				guiInventory.SetActive(false);
			}	
			
			if (guiMyStory.activeSelf)
			{
				popupMyStory.Hide();
				guiMyStory.SetActive(false);
			}
			
			if (!guiTreasure.activeSelf)
			{
				guiTreasure.SetActive(true);
			}
			
			popupTreasure.Show();
			// Treasure and story openings are logged to Google Analytics; errands and inventory
			// are not.
			GoogleAnalytics.LogEvent("UI", "Open", "Treasure", 0);
			break;
			
		case 2: //my story
			
			PlayerManager.IsNewStoryNotification = false;
			guiIconNewStory.SetActive(false);
			
			//hide the other panels
			if (guiErrands.activeSelf)
			{
				popupErrands.Hide();
				guiErrands.SetActive(false);
			}
			
			if (guiInventory.activeSelf)
			{
				popupInventory.Hide();
				guiInventory.SetActive(false);
			}
			
			if (guiTreasure.activeSelf)
			{
				popupTreasure.Hide();
				guiTreasure.SetActive(false);
			}
			
			if (!guiMyStory.activeSelf)
			{
				guiMyStory.SetActive(true);
			}
			
			popupMyStory.Show();
			GoogleAnalytics.LogEvent("UI", "Open", "Story", 0);
			break;
			
		case 3: //inventory
			
			PlayerManager.IsNewInventoryNotification = false;
			guiIconNewInventory.SetActive(false);
			
			//hide the other panels
			if (guiErrands.activeSelf)
			{
				popupErrands.Hide();
				guiErrands.SetActive(false);
			}
			
			if (guiTreasure.activeSelf)
			{
				popupTreasure.Hide();
				guiTreasure.SetActive(false);
			}
			
			if (guiMyStory.activeSelf)
			{
				popupMyStory.Hide();
				guiMyStory.SetActive(false);
			}
						
			if (!guiInventory.activeSelf)
			{
				guiInventory.SetActive(true);
			}
			
			popupInventory.Show();
			break;	
		}
		
		ignoreNotifications = false;	

		if (null != GuiButtonsTopLeft.instance)
		{
			//hide the New errand notification if both are hidden
			GuiButtonsTopLeft.instance.CheckNotificationsHideNewErrandIcon();
		}
		
		if (null != SoundFXManager.instance)
		{
			// Plays on every call, including the one made from Show.
			SoundFXManager.instance.PlaySound("OpenDiaryShop", 1f);
		}
	}
}
