/*
 * Drives the errands popup. It lists the player's open errands, and for a chosen errand it does
 * one of three things: sends the player to the first goal's location, raises a reward event, or
 * steps through a narrative sequence. Show pulls the list from ErrandManager and fills the scroll
 * list, and OnErrandSelectedEvent picks the path for one errand. On the narrative path, later
 * OnViewErrandDataEvent calls and LeanTween completion callbacks slide a story panel and then a
 * goal panel, whose three goal slots ParseCondition fills. currentState and currentNarrativeState
 * together decide which step runs next, and the condition location fields carry each goal's
 * destination from ParseCondition to OnGoToConditionEvent.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ZalsaTo;

public class PopupErrands : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the last instance to wake overwrites it.
	/// </summary>
	public static PopupErrands instance = null;
	/// <summary>
	/// Raised by OnGoToConditionEvent with a goal's stored destination; with no subscriber only the
	/// sound plays.
	/// </summary>
	public static event Action<eAlfeaLocation> GoToErrandLocation;
	/// <summary>
	/// Raised with an errand id by OnCompleteErrandEvent for errands whose category is not
	/// NARRATIVE_TASK.
	/// </summary>
	public static event Action<string> ShowErrandRewardPanel;
	/// <summary>
	/// Raised with an errand id by OnCompleteErrandEvent for NARRATIVE_TASK errands.
	/// </summary>
	public static event Action<string> ShowNarrativeRewardPanel;

	/// <summary>
	/// Prefab created for a list row only when the errand scroll list has fewer rows than errands
	/// to show.
	/// </summary>
	public GameObject pfbErrandListItem = null;
	/// <summary>
	/// Prefab used for each line of an errand's middle text in the description list.
	/// </summary>
	public GameObject pfbDescriptionListItem = null;

	/// <summary>
	/// Both reset widgets are switched off on every Show.
	/// </summary>
	public GameObject btnResetErrands;
	public GameObject txtResetErrands;
	
	private GameObject guiElements = null;

	private GameObject errandBtnGo;
	private GameObject errandBtnPlayVideo;
	private GameObject errandStoryElements;
	private GameObject errandElements;
	private GameObject conditionsElements;
	private GameObject completedElements;
	private EMS_UIScrollList scrollList;
	private SimpleSprite sprNarrativeBg;
	private SimpleSprite sprNarrativeImage;
	private SpriteText txtTitle;
	private SpriteText txtCondition01;
	private SpriteText txtCondition01Qty;
	private SpriteText txtCondition02;
	private SpriteText txtCondition02Qty;
	private SpriteText txtCondition03;
	private SpriteText txtCondition03Qty;
	private UIEZButton btnCompleteErrand;
	private UIEZButton btnCondition01Target;
	private UIEZButton btnCondition02Target;
	private UIEZButton btnCondition03Target;
	private PackedSprite sprCondition01Target;
	private PackedSprite sprCondition02Target;
	private PackedSprite sprCondition03Target;
	private SimpleSprite sprCondition01Item;
	private SimpleSprite sprCondition02Item;
	private SimpleSprite sprCondition03Item;
	private PackedSprite sprCondition01State;
	private PackedSprite sprCondition02State;
	private PackedSprite sprCondition03State;
	private EMS_UIScrollList scrollListDescription;
	private SpriteText txtDescriptionDummy;
	private SpriteText txtDescription;
	private SpriteText txtRewardInGame;
	private SpriteText txtRewardPremium;
	private SpriteText txtRewardExperience;


	/// <summary>
	/// Replaced by ErrandManager's current list on each Show; OnErrandSelectedEvent searches it by
	/// id.
	/// </summary>
	private List<ErrandData> errandDataList = new List<ErrandData>(64);

	
	
	/// <summary>
	/// Which step of the popup is showing. Only Show sets ERRAND_LIST_VIEW, and only the narrative
	/// path moves it forward.
	/// </summary>
	private eState currentState;
	/// <summary>
	/// Errand matched by the last selection, or null when the id matched nothing.
	/// </summary>
	private ErrandData currentErrand;

	
	/// <summary>
	/// Destination for each goal slot, written by ParseCondition and read by OnGoToConditionEvent.
	/// Each starts at NULL, and Show does not reset them, so a slot keeps its last value until a
	/// goal writes it again.
	/// </summary>
	private eAlfeaLocation condition01Location = eAlfeaLocation.NULL;
	private eAlfeaLocation condition02Location = eAlfeaLocation.NULL;
	private eAlfeaLocation condition03Location = eAlfeaLocation.NULL;
	

	
	/// <summary>
	/// Scratch colour and alpha shared by both fade methods; they are reloaded from the sprite on
	/// each step.
	/// </summary>
	private Color color = Color.black;
	private float startingAlpha = 1.0f;
	private float endAlpha = 1.0f;
	/// <summary>
	/// Fade-in runs at endAlpha / durationFadeIn, about 3.33 alpha per second, so 0 to 1 takes 0.3
	/// s.
	/// </summary>
	private float durationFadeIn = 0.30f;
	/// <summary>
	/// Fade-out runs at startingAlpha / durationFadeOut, 2 alpha per second, so the fade from 1.0
	/// to the 0.3 that Update asks for takes 0.35 s.
	/// </summary>
	private float durationFadeOut = 0.5f;
	/// <summary>
	/// These flags let Update step the fades, and each fade method clears its own flag once its
	/// target is reached.
	/// </summary>
	private bool isFadeOutOn = false;
	private bool isFadeInOn = false;
	private float alpha;

	
	
	/// <summary>
	/// Slide state of the story and goal panels. previousNarrativeState keeps the state from before
	/// the running tween, so the completion handler can tell an opening slide from a closing one.
	/// </summary>
	private eNarrativePanelState currentNarrativeState = eNarrativePanelState.CLOSED;
	private eNarrativePanelState previousNarrativeState = eNarrativePanelState.CLOSED;
	/// <summary>
	/// Open positions are read from the scene in Awake; closed positions are the same points 700
	/// units lower.
	/// </summary>
	private Vector3 targetClosedNarrative = Vector3.zero;
	private Vector3 targetOpenNarrative = Vector3.zero;
	private Vector3 goBtnClosedPos = Vector3.zero;
	private Vector3 goBtnOpenPos = Vector3.zero;
	private Vector3 videoBtnClosedPos = Vector3.zero;
	private Vector3 videoBtnOpenPos = Vector3.zero;
	/// <summary>
	/// Shared LeanTween options: ease-out sine, plus a completion message to
	/// OnTweenErrandPanelCompleted on this GameObject.
	/// </summary>
	private Hashtable hashEaseOutSine;

	/// <summary>
	/// Resets the popup to the list view. It fetches the errands, hides the narrative widgets,
	/// blanks the texts left by the last errand and rebuilds the rows. The Go and video buttons are
	/// put back at their open positions because CloseErrandStoryPanel leaves them at the closed
	/// ones.
	/// </summary>
	public void Show()
	{
		btnResetErrands.SetActive(false);
		txtResetErrands.SetActive(false);
		errandDataList.Clear();
		errandDataList = ErrandManager.GetCurrentErrandDataList();
		currentState = eState.ERRAND_LIST_VIEW;
		currentNarrativeState = eNarrativePanelState.CLOSED;
		
		errandBtnGo.transform.position = goBtnOpenPos;		
		errandBtnGo.SetActive(false);
		errandBtnPlayVideo.transform.position = videoBtnOpenPos;		
		errandBtnPlayVideo.SetActive(false);
		errandStoryElements.SetActive(false);
		errandElements.SetActive(false);
		sprNarrativeBg.gameObject.SetActive(false);
		
		
		txtTitle.Text = string.Empty;
		txtDescription.Text = string.Empty;
		txtDescriptionDummy.Text = string.Empty;
		
		txtCondition01.Text = string.Empty;
		txtCondition01Qty.Text = string.Empty;
		txtCondition02.Text = string.Empty;
		txtCondition02Qty.Text = string.Empty;
		txtCondition03.Text = string.Empty;
		txtCondition03Qty.Text = string.Empty;
		
		BuildScrollListErrands();
		
		// The new-errand icon is hidden only when PlayerManager reports no active notification.
		if(PlayerManager.IsNotificationActive() == false)
		{
			GuiButtonsTopLeft.instance.HideIconNewErrand();
		}
	}
	
	/// <summary>
	/// Hides the narrative widgets and empties the description list. currentState and the errand
	/// list are left untouched, so IsViewingErrandList keeps its last answer.
	/// </summary>
	public void Hide()
	{
		scrollListDescription.ClearList(true);
		errandBtnGo.SetActive(false);
		errandBtnPlayVideo.SetActive(false);
		errandStoryElements.SetActive(false);
		errandElements.SetActive(false);
		sprNarrativeBg.gameObject.SetActive(false);
	}

	/// <summary>
	/// True only in ERRAND_LIST_VIEW. Choosing a non-narrative or ready errand leaves the popup in
	/// that state, since only the narrative path moves currentState on.
	/// </summary>
	public bool IsViewingErrandList()
	{
		if(currentState == eState.ERRAND_LIST_VIEW)
		{
			return true;
		}
		return false;
	}


	
	/// <summary>
	/// Caches the child widgets by name and derives the panel positions before any Show runs. Every
	/// lookup is dereferenced at once, so the scene must contain each of these names.
	/// </summary>
	void Awake()
	{
		instance = this;
		guiElements = this.gameObject;
		
		if(null != guiElements)
		{
			errandBtnGo = guiElements.transform.FindChild("btnGo").gameObject;
			errandBtnPlayVideo = guiElements.transform.FindChild("btnPlayVideo").gameObject;
			// Example: a Go button at y = 100 gets a closed position at y = -600, where
			// CloseErrandStoryPanel slides it.
			goBtnOpenPos = errandBtnGo.transform.position;
			goBtnClosedPos = goBtnOpenPos - new Vector3(0, 700, 0);
			videoBtnOpenPos = errandBtnPlayVideo.transform.position;
			videoBtnClosedPos = videoBtnOpenPos - new Vector3(0, 700, 0);
			
			errandStoryElements = guiElements.transform.FindChild("ErrandStory").gameObject;
			if(null != errandStoryElements)
			{			
				// The story panel only needs its description text.
				txtDescription = errandStoryElements.transform.FindChild("txtDescription").GetComponent<SpriteText>();
			}
			
			errandElements = guiElements.transform.FindChild("ErrandElements").gameObject;
			if(null != errandElements)
			{
				scrollListDescription = errandElements.transform.FindChild("scrollListDescription").GetComponent<EMS_UIScrollList>();
				sprNarrativeImage = errandElements.transform.FindChild("sprNarrativeImage").GetComponent<SimpleSprite>();
				txtTitle = errandElements.transform.FindChild("txtTitle").GetComponent<SpriteText>();
				txtDescriptionDummy = errandElements.transform.FindChild("txtDescriptionDummy").GetComponent<SpriteText>();
				btnCompleteErrand = errandElements.transform.FindChild("btnCompleteErrand").GetComponent<UIEZButton>();
				txtRewardInGame = errandElements.transform.FindChild("txtRewardInGame").GetComponent<SpriteText>();
				txtRewardPremium = errandElements.transform.FindChild("txtRewardPremium").GetComponent<SpriteText>();
				txtRewardExperience = errandElements.transform.FindChild("txtRewardExperience").GetComponent<SpriteText>();
				
				// Each of the three goal slots has a target button, a location sprite, an item
				// sprite, a state sprite, and name and quantity texts.
				conditionsElements = errandElements.transform.FindChild("ConditionsElements").gameObject;
				if(null != conditionsElements)
				{
					btnCondition01Target = conditionsElements.transform.FindChild("btnCondition01Target").GetComponent<UIEZButton>();
					btnCondition02Target = conditionsElements.transform.FindChild("btnCondition02Target").GetComponent<UIEZButton>();
					btnCondition03Target = conditionsElements.transform.FindChild("btnCondition03Target").GetComponent<UIEZButton>();
					
					sprCondition01Target = conditionsElements.transform.FindChild("sprCondition01Target").GetComponent<PackedSprite>();
					sprCondition02Target = conditionsElements.transform.FindChild("sprCondition02Target").GetComponent<PackedSprite>();
					sprCondition03Target = conditionsElements.transform.FindChild("sprCondition03Target").GetComponent<PackedSprite>();
					
					sprCondition01Item = conditionsElements.transform.FindChild("sprCondition01Item").GetComponent<SimpleSprite>();
					sprCondition02Item = conditionsElements.transform.FindChild("sprCondition02Item").GetComponent<SimpleSprite>();
					sprCondition03Item = conditionsElements.transform.FindChild("sprCondition03Item").GetComponent<SimpleSprite>();
					
					sprCondition01State = conditionsElements.transform.FindChild("sprStateIcon01").GetComponent<PackedSprite>();
					sprCondition02State = conditionsElements.transform.FindChild("sprStateIcon02").GetComponent<PackedSprite>();
					sprCondition03State = conditionsElements.transform.FindChild("sprStateIcon03").GetComponent<PackedSprite>();
					
					txtCondition01 = conditionsElements.transform.FindChild("txtCondition01").GetComponent<SpriteText>();
					txtCondition01Qty = conditionsElements.transform.FindChild("txtCondition01Quantity").GetComponent<SpriteText>();
					txtCondition02 = conditionsElements.transform.FindChild("txtCondition02").GetComponent<SpriteText>();
					txtCondition02Qty = conditionsElements.transform.FindChild("txtCondition02Quantity").GetComponent<SpriteText>();
					txtCondition03 = conditionsElements.transform.FindChild("txtCondition03").GetComponent<SpriteText>();
					txtCondition03Qty = conditionsElements.transform.FindChild("txtCondition03Quantity").GetComponent<SpriteText>();
				}
				
				completedElements = errandElements.transform.FindChild("CompletedElements").gameObject;
				if(null != completedElements)
				{
				}
				
				// The goal panel's scene position is the open spot for both the story panel and
				// the goal panel, so the two share one open point and one closed point.
				targetOpenNarrative = errandElements.transform.position;
				targetClosedNarrative = targetOpenNarrative - new Vector3(0, 700, 0);

				// One Hashtable is passed to every tween, and its onComplete entry is what makes
				// LeanTween call OnTweenErrandPanelCompleted.
				hashEaseOutSine = new Hashtable();
				hashEaseOutSine.Add("ease", LeanTweenType.easeOutSine);
				hashEaseOutSine.Add("onCompleteTarget", gameObject);
				hashEaseOutSine.Add("onComplete", "OnTweenErrandPanelCompleted");
				
				currentNarrativeState = eNarrativePanelState.CLOSED;
				previousNarrativeState = eNarrativePanelState.CLOSED;
			}
			
			// These two sit outside the errandElements block and are used by Show,
			// BuildScrollListErrands and the fades.
			sprNarrativeBg = guiElements.transform.FindChild("sprNarrativeBg").GetComponent<SimpleSprite>();
			scrollList = guiElements.transform.FindChild("scrollListErrands").GetComponent<EMS_UIScrollList>();
		}
	}
	
	/// <summary>
	/// Steps the background fades once per frame. The fade-in runs only in
	/// ERRAND_NARRATIVE_BG_VIEW, and the fade-out towards 0.3 alpha only in
	/// ERRAND_NARRATIVE_STORY_VIEW. Leaving either state stops its fade where it is.
	/// </summary>
	void Update()
	{
		if(currentState == eState.ERRAND_NARRATIVE_BG_VIEW && isFadeInOn == true)
		{
			// FadeNarrativeBgIn returns true once alpha has reached endAlpha, or when the sprite
			// is missing or hidden; the alpha is then pinned to exactly 1.
			if(FadeNarrativeBgIn() == true)
			{
				sprNarrativeBg.SetAlpha(1.0f);
			}
		}
		
		if(currentState == eState.ERRAND_NARRATIVE_STORY_VIEW && isFadeOutOn == true)
		{
			FadeNarrativeBgOut(0.3f);
		}
	}
	
	// ====SCROLL LIST====
	private void BuildScrollListErrands()
	{
		// Reuses existing rows by index, creates rows only when the list is short, then trims the
		// surplus from the end. Only AVAILABLE and READY_TO_COLLECT errands get a row. Example:
		// with 5 rows present and 3 errands shown, i ends at 3 and total is 2, so the last two
		// rows are removed.
		scrollList.gameObject.SetActive(true);
		UIListItemContainer guiItem = null;
		
		// With no errands at all, every row is removed and no scrolling happens.
		if(errandDataList.Count == 0)
		{
			scrollList.ClearList(true);
			return;
		}
		
		int i = 0;
		bool isActive = false;
		foreach(ErrandData data in errandDataList)
		{
			// Get save data first
			Errand.eState state = ErrandManager.GetErrandState(data.id);
			// The saved state from ErrandManager takes priority; the errand's own state is the
			// fallback when nothing is saved.
			if(state == Errand.eState.NULL)
			{
				state = data.state;
			}
			
			if(state == Errand.eState.AVAILABLE || state == Errand.eState.READY_TO_COLLECT)
			{
				if(i >= scrollList.Count)
				{
					guiItem = scrollList.CreateItem(pfbErrandListItem);
				}
				else
				{
					guiItem = scrollList.GetItem(i);
				}
				i++;
				
				// The row is switched on while Init runs, and its previous active flag is restored
				// afterwards, so reusing a row does not change its visibility.
				isActive = guiItem.gameObject.activeSelf;		
				guiItem.gameObject.SetActive(true);
				ScrollListErrandItem errandItem = guiItem.transform.FindChild("Manager").GetComponent<ScrollListErrandItem>();
				errandItem.Init(data);
				guiItem.gameObject.SetActive(isActive);
			}
		}
		
		int total = scrollList.Count - i;
		while(total > 0)
		{
			total--;
			scrollList.RemoveItem(scrollList.Count-1, true);
		}
		
		// Scrolls to item 1 with zero duration, so the jump is immediate.
		scrollList.ScrollToItem(1, 0.0f);
	}
	
	/// <summary>
	/// Turns the middle text into one list item per line. "(Player)" is replaced with the player's
	/// name, the text is set on the hidden dummy SpriteText, and the dummy's DisplayString is split
	/// on '\n'. Lines from the previous errand are cleared first.
	/// </summary>
	private void BuildScrollListDescription(string description)
	{
		scrollListDescription.ClearList(true);
		
		
		string updatedText = description;
		updatedText = updatedText.Replace("(Player)", PlayerManager.Name);
		txtDescriptionDummy.Text = updatedText;
		string dislayText = txtDescriptionDummy.DisplayString;
		
		string[] splits = dislayText.Split('\n');
		string line = string.Empty;
		foreach(string s in splits)
		{
			line = s;
			scrollListDescription.CreateItem(pfbDescriptionListItem, line);
		}
	}
	
	// ====EVENTS====
	public void OnErrandSelectedEvent(string errandId)
	{
		// Finds the errand by id and chooses a path. An AVAILABLE non-narrative errand goes
		// straight to its first goal's location, and a READY_TO_COLLECT errand raises a reward
		// event. Anything else reaches the narrative view, which fades in the errand's image with
		// the Go button. The list and narrative widgets are hidden first in every case.
		scrollList.gameObject.SetActive(false);
		sprNarrativeBg.gameObject.SetActive(false);
		errandBtnGo.gameObject.SetActive(false);
		errandBtnPlayVideo.gameObject.SetActive(false);
		currentErrand = null;
		
		foreach(ErrandData data in errandDataList)
		{
			if(errandId == data.id)
			{
				currentErrand = data;
				// The switch reads the state held on the errand data itself.
				switch(currentErrand.state)
				{
				case Errand.eState.AVAILABLE:
					{
						// Narrative errands don't need to be opened as it is part of the 'normal' flow of the game
						if(currentErrand.category != eErrandCategory.NARRATIVE_TASK)
						{
							// ParseCondition runs first because it fills condition01Location,
							// which OnGoToConditionEvent(0) then raises.
							ParseCondition(0, currentErrand);
							OnGoToConditionEvent(0);
							return;
						}
					}
					// An AVAILABLE narrative errand breaks out here and carries on to the
					// narrative view below.
					break;
				case Errand.eState.READY_TO_COLLECT:
					{
						OnCompleteErrandEvent();
						return;
					}
				}
			}
		}
		
		// Reached for narrative errands and for any state the switch does not handle; the early
		// returns skip this block.
		if(currentErrand != null)
		{
			
			
			if(null != SoundFXManager.instance)
			{
				SoundFXManager.instance.PlaySound("Go", 1.0f);
			}
			
			Texture2D tex = ErrandDataManager.GetTexture(currentErrand.id);
			sprNarrativeBg.SetTexture(tex);
			sprNarrativeBg.gameObject.SetActive(true);
			
			errandBtnGo.transform.position = goBtnOpenPos;
			errandBtnGo.gameObject.SetActive(true);
			
			// Video button
			if(Helpers.DoesVideoExist(false, PlayerManager.FairyLevel) == true)
			{
				errandBtnPlayVideo.transform.position = videoBtnOpenPos;
				errandBtnPlayVideo.gameObject.SetActive(true);
			}
			
			sprNarrativeImage.SetTexture(tex);
			// Alpha starts at 0 so that Update can fade it in while the popup is in
			// ERRAND_NARRATIVE_BG_VIEW.
			sprNarrativeBg.SetAlpha(0.0f);
			
			isFadeInOn = true;
			isFadeOutOn = false;
			
			currentState = eState.ERRAND_NARRATIVE_BG_VIEW;
		}
		else
		{
			Debug.LogError("Popup->Selected errand not found!");
		}
	}
	
	/// <summary>
	/// Advances the narrative sequence by one step per call, and does nothing while a slide is
	/// running. From the background view it fills the story panel, slides it up and starts fading
	/// the background to 0.3. Otherwise it slides the story panel and both buttons down; when this
	/// happens from the story view, the completion handler then brings in the goal panel.
	/// </summary>
	private void OnViewErrandDataEvent()
	{
		// Tween already in progress
		if(currentNarrativeState == eNarrativePanelState.TWEENING)
		{
			return;
		}
		
		if(currentState == eState.ERRAND_NARRATIVE_BG_VIEW)
		{
			DisplayNarrativeErrandStory();
			OpenErrandStoryPanel();
			currentState = eState.ERRAND_NARRATIVE_STORY_VIEW;
			isFadeOutOn = true;
		}
		else
		{
			CloseErrandStoryPanel();
		}
		
		if(null != SoundFXManager.instance)
		{
			SoundFXManager.instance.PlaySound("Ok", 1.0f);
		}
	}
	
	/// <summary>
	/// When Helpers.PlayVideo returns false, PopupDiary shows its video failure panel.
	/// </summary>
	private void OnPlayVideoEvent()
	{
		Utils.DebugLog("PopupErrands - Attempting to play video: "+PlayerManager.FairyLevel);
		
		if(Helpers.PlayVideo(false, PlayerManager.FairyLevel) == false)
		{
			PopupDiary.instance.OnShowVideoFailPanelEvent();
		}
	}
	
	/// <summary>
	/// Places the story panel at its closed position before showing it, so OpenErrandStoryPanel can
	/// slide it up from there. "(Player)" in the opening text is replaced with the player's name.
	/// </summary>
	private void DisplayNarrativeErrandStory()
	{
		errandStoryElements.transform.position = targetClosedNarrative;
		errandStoryElements.SetActive(true);

		// With no errand only the title is blanked; the description keeps its earlier text.
		if(currentErrand == null)
		{
			txtTitle.Text = string.Empty;
			Utils.DebugLog("PopupErrands->DisplayNarrativeErrandStory: Errand not found.");
			return;
		}
		
		string textDescription = TextManager.GetText(currentErrand.textOpening);
		textDescription = textDescription.Replace("(Player)", PlayerManager.Name);
		txtDescription.Text = textDescription;
	}
	
	/// <summary>
	/// Fills the goal panel for currentErrand: image, title, middle text, rewards and up to three
	/// goal slots. Every slot widget is first switched on and reset to animation frame 0 with the
	/// Go label. A goal that ParseCondition reports as met then loses its target button and shows
	/// frame 1 with no label. A goal whose category is NULL has its whole slot hidden.
	/// </summary>
	private void DisplayNarrativeErrandData()
	{
		errandElements.transform.position = targetClosedNarrative;
		errandElements.SetActive(true);
		conditionsElements.SetActive(true);
		completedElements.SetActive(false);

		if(currentErrand == null)
		{
			txtTitle.Text = string.Empty;
			Utils.DebugLog("PopupErrands->DisplayNarrativeErrandData: Errand not found.");
			return;
		}
			
		// The saved state is read only to decide, at the end, whether the complete button is
		// shown.
		Errand.eState state = ErrandManager.GetErrandState(currentErrand.id);
			
		sprNarrativeImage.SetTexture(ErrandDataManager.GetTexture(currentErrand.id));			
		txtTitle.Text = TextManager.GetText(currentErrand.title);
		BuildScrollListDescription(TextManager.GetText(currentErrand.textMiddle));
		txtRewardInGame.Text = currentErrand.rewardInGameCurrency.ToString();
		txtRewardPremium.Text = currentErrand.rewardPremiumCurrency.ToString();
		txtRewardExperience.Text = currentErrand.rewardExperience.ToString();

		btnCondition01Target.gameObject.SetActive(true);
		btnCondition02Target.gameObject.SetActive(true);
		btnCondition03Target.gameObject.SetActive(true);
		
		sprCondition01Target.gameObject.SetActive(true);
		sprCondition02Target.gameObject.SetActive(true);
		sprCondition03Target.gameObject.SetActive(true);
		
		sprCondition01Item.gameObject.SetActive(true);
		sprCondition02Item.gameObject.SetActive(true);
		sprCondition03Item.gameObject.SetActive(true);		

		sprCondition01State.gameObject.SetActive(true);
		sprCondition02State.gameObject.SetActive(true);
		sprCondition03State.gameObject.SetActive(true);
		
		// Set states back to default
		sprCondition01State.PlayAnim(0);
		// The label is the first SpriteText found under the state sprite.
		sprCondition01State.gameObject.GetComponentInChildren<SpriteText>().Text = TextManager.GetText("POPUP_GO");
		sprCondition02State.PlayAnim(0);
		sprCondition02State.gameObject.GetComponentInChildren<SpriteText>().Text = TextManager.GetText("POPUP_GO");
		sprCondition03State.PlayAnim(0);
		sprCondition03State.gameObject.GetComponentInChildren<SpriteText>().Text = TextManager.GetText("POPUP_GO");
		
		// Parse condition 1
		if(currentErrand.goal01Category != eErrandGoalCategory.NULL)
		{
			if(ParseCondition(0, currentErrand) == true)
			{
				btnCondition01Target.gameObject.SetActive(false);
				sprCondition01State.PlayAnim(1);
				sprCondition01State.gameObject.GetComponentInChildren<SpriteText>().Text = string.Empty;
			}
		}
		else
		{
			txtCondition01.Text = string.Empty;
			txtCondition01Qty.Text = string.Empty;
			btnCondition01Target.gameObject.SetActive(false);
			sprCondition01Target.gameObject.SetActive(false);
			sprCondition01Item.gameObject.SetActive(false);
			sprCondition01State.gameObject.SetActive(false);
		}
		
		// Parse condition 2
		if(currentErrand.goal02Category != eErrandGoalCategory.NULL)
		{
			if(ParseCondition(1, currentErrand) == true)
			{
				btnCondition02Target.gameObject.SetActive(false);
				sprCondition02State.PlayAnim(1);
				sprCondition02State.gameObject.GetComponentInChildren<SpriteText>().Text = string.Empty;
			}
		}
		else
		{
			txtCondition02.Text = string.Empty;
			txtCondition02Qty.Text = string.Empty;
			btnCondition02Target.gameObject.SetActive(false);
			sprCondition02Target.gameObject.SetActive(false);
			sprCondition02Item.gameObject.SetActive(false);
			sprCondition02State.gameObject.SetActive(false);
		}
		
		// Parse condition 3
		if(currentErrand.goal03Category != eErrandGoalCategory.NULL)
		{
			if(ParseCondition(2, currentErrand) == true)
			{
				btnCondition03Target.gameObject.SetActive(false);
				sprCondition03State.PlayAnim(1);
				sprCondition03State.gameObject.GetComponentInChildren<SpriteText>().Text = string.Empty;
			}
		}
		else
		{
			txtCondition03.Text = string.Empty;
			txtCondition03Qty.Text = string.Empty;
			btnCondition03Target.gameObject.SetActive(false);
			sprCondition03Target.gameObject.SetActive(false);
			sprCondition03Item.gameObject.SetActive(false);
			sprCondition03State.gameObject.SetActive(false);
		}
		
		// The complete button shows only when the saved state is READY_TO_COLLECT, whatever the
		// goal slots report.
		if(state == Errand.eState.READY_TO_COLLECT)
		{
			btnCompleteErrand.gameObject.SetActive(true);
		}
		else
		{
			btnCompleteErrand.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Evaluates one goal of an errand, writes that slot's text, icon and destination, and returns
	/// true when the goal is met. conditionIndex 0, 1 and 2 pick goal01 to goal03; any other index
	/// leaves the category NULL, matches no case and returns false. For non-inventory item goals it
	/// can also lower and save the goal's starting count in ErrandManager's saved data.
	/// </summary>
	private bool ParseCondition(int conditionIndex, ErrandData errandData)
	{
		eErrandGoalCategory goalCategory = eErrandGoalCategory.NULL;
		string goalId = string.Empty;
		int goalAmount = 0;
		Errand savedErrand = ErrandManager.GetSavedErrandData(errandData.id);
		
		switch(conditionIndex)
		{
		case 0:
			goalCategory	= errandData.goal01Category;
			goalId 			= errandData.goal01Id;
			goalAmount 		= errandData.goal01Amount;
			break;
		case 1:
			goalCategory	= errandData.goal02Category;
			goalId 			= errandData.goal02Id;
			goalAmount 		= errandData.goal02Amount;
			break;
		case 2:
			goalCategory	= errandData.goal03Category;
			goalId 			= errandData.goal03Id;
			goalAmount 		= errandData.goal03Amount;
			break;
		}
		
		int totalItems = 0;
		bool isCompleted = false;
		switch(goalCategory)
		{
		case eErrandGoalCategory.TREASURE_TASK:
			{
				// Treasure tasks only set a destination; no text is written and the result stays
				// false.
				condition01Location = eAlfeaLocation.ALFEA_CASTLE;
			}
			break;
		case eErrandGoalCategory.INVENTORY_ITEM:
		case eErrandGoalCategory.DORM_ITEM:
		case eErrandGoalCategory.AVATAR_ITEM:
		case eErrandGoalCategory.DORM_CATEGORY:
			{
				// Inventory goals compare the current count directly with goalAmount; for example,
				// holding 4 with goalAmount 3 is met.
				totalItems = PlayerManager.GetNumItems(goalCategory, goalId);
				// Inventory items do not get persisted
				if(goalCategory == eErrandGoalCategory.INVENTORY_ITEM)
				{
					if(totalItems >= goalAmount)
					{
						isCompleted = true;
					}
				}
				
				switch(conditionIndex)
				{
				case 0:
					{
						// Other item goals measure progress from the starting count saved for this
						// goal.
						if(goalCategory != eErrandGoalCategory.INVENTORY_ITEM)
						{                   
							// Wallpaper and flooring can be upgraded so we can only check for equality
							if(goalCategory == eErrandGoalCategory.DORM_CATEGORY && (goalId == Category.DecorationFlooring.ToString() || goalId == Category.DecorationWallpaper.ToString()))
							{
								// For flooring and wallpaper the result depends only on the saved
								// start count: the goal is met when that count differs from
								// goalAmount, and totalItems is not used.
								if(savedErrand.NumItemsAtStartGoal01 != goalAmount)
								{
									isCompleted = true;
								}
							}
							else
							{
								// Set initial value
								if(totalItems < savedErrand.NumItemsAtStartGoal01)
								{
									// A count below the saved start lowers the start to that count
									// and saves it, and the goal is not met on this call. Example
									// with start 2 and goalAmount 3: holding 4 gives 4 - 2 = 2,
									// not met; holding 5 gives 3, met; dropping to 1 makes 1 the
									// new start.
									savedErrand.NumItemsAtStartGoal01 = totalItems;
									ErrandManager.SavePlayerData();
								}
								else
								{
									if((totalItems - savedErrand.NumItemsAtStartGoal01) >= goalAmount)
									{
										isCompleted = true;
									}
								}	
							}							
						}
						
						txtCondition01.Text = TextManager.GetText(PlayerManager.GetItemName(goalCategory, goalId));
						txtCondition01Qty.Text = goalAmount.ToString();
						// The quantity text turns white when the goal is met and red otherwise.
						txtCondition01Qty.SetColor((isCompleted == true) ? Color.white : Color.red);
						
						// Each category chooses the destination and which of the target and item
						// sprites stay visible.
						switch(goalCategory)
						{
						case eErrandGoalCategory.AVATAR_ITEM:
							{
								condition01Location = eAlfeaLocation.BOUTIQUE;
								
								sprCondition01Item.gameObject.SetActive(false);
								SetLocationIcon(sprCondition01Target, eAlfeaLocation.BOUTIQUE);
							}
							break;
						case eErrandGoalCategory.DORM_ITEM:
							{
								condition01Location = eAlfeaLocation.DORMITORY;
								
								sprCondition01Target.gameObject.SetActive(false);
								SetLocationIcon(sprCondition01Target, eAlfeaLocation.DORMITORY);
							}
							break;
						case eErrandGoalCategory.DORM_CATEGORY:
							{
								condition01Location = eAlfeaLocation.DORMITORY;
								
								sprCondition01Target.gameObject.SetActive(false);
								SetDormCategoryIcon(sprCondition01Item, goalId);
							}
							break;		
						case eErrandGoalCategory.INVENTORY_ITEM:
							{
								sprCondition01Target.gameObject.SetActive(false);
								SetCraftingIcon(sprCondition01Item, goalId);
								
								// The destination follows the inventory item type; an unlisted
								// type leaves condition01Location unchanged.
								switch(InventoryManager.GetItemType(goalId))
								{
								case eInventoryItemType.ARTIFACT:
									condition01Location = eAlfeaLocation.TECNA_LAB;
									break;
								case eInventoryItemType.HERB:
									condition01Location = eAlfeaLocation.GREENHOUSE;
									break;
								case eInventoryItemType.POTION:
									condition01Location = eAlfeaLocation.POTIONS_LAB;
									break;
								case eInventoryItemType.SPELL:
									condition01Location = eAlfeaLocation.ELEMENTAL_SPELLS;
									break;
								}
							}
							break;
						}			
					}
					break;
				case 1:
					{
						// Slots two and three repeat slot one's logic with their own start counts,
						// widgets and location fields.
						if(goalCategory != eErrandGoalCategory.INVENTORY_ITEM)
						{  
							// Wallpaper and flooring can be upgraded so we can only check for equality
							if(goalCategory == eErrandGoalCategory.DORM_CATEGORY && (goalId == Category.DecorationFlooring.ToString() || goalId == Category.DecorationWallpaper.ToString()))
							{
								if(savedErrand.NumItemsAtStartGoal02 != goalAmount)
								{
									isCompleted = true;
								}
							}
							else
							{
								// Set initial value
								if(totalItems < savedErrand.NumItemsAtStartGoal02)
								{
									savedErrand.NumItemsAtStartGoal02 = totalItems;
									ErrandManager.SavePlayerData();
								}
								else
								{
									if((totalItems - savedErrand.NumItemsAtStartGoal02) >= goalAmount)
									{
										isCompleted = true;
									}
								}	
							}
						}
						
						txtCondition02.Text = TextManager.GetText(PlayerManager.GetItemName(goalCategory, goalId));
						txtCondition02Qty.Text = goalAmount.ToString();
						txtCondition02Qty.SetColor((isCompleted == true) ? Color.white : Color.red);
						
						switch(goalCategory)
						{
						case eErrandGoalCategory.AVATAR_ITEM:
							{
								condition02Location = eAlfeaLocation.BOUTIQUE;
								
								sprCondition02Item.gameObject.SetActive(false);
								SetLocationIcon(sprCondition02Target, eAlfeaLocation.BOUTIQUE);
							}
							break;
						case eErrandGoalCategory.DORM_ITEM:
							{
								condition02Location = eAlfeaLocation.DORMITORY;
								
								sprCondition02Target.gameObject.SetActive(false);
								SetLocationIcon(sprCondition02Target, eAlfeaLocation.DORMITORY);
							}
							break;
						case eErrandGoalCategory.DORM_CATEGORY:
							{
								condition02Location = eAlfeaLocation.DORMITORY;
								
								sprCondition02Target.gameObject.SetActive(false);
								SetDormCategoryIcon(sprCondition02Item, goalId);
							}
							break;
							
						case eErrandGoalCategory.INVENTORY_ITEM:
							{
								sprCondition02Target.gameObject.SetActive(false);
								SetCraftingIcon(sprCondition02Item, goalId);
								
								
								switch(InventoryManager.GetItemType(goalId))
								{
								case eInventoryItemType.ARTIFACT:
									condition02Location = eAlfeaLocation.TECNA_LAB;
									break;
								case eInventoryItemType.HERB:
									condition02Location = eAlfeaLocation.GREENHOUSE;
									break;
								case eInventoryItemType.POTION:
									condition02Location = eAlfeaLocation.POTIONS_LAB;
									break;
								case eInventoryItemType.SPELL:
									condition02Location = eAlfeaLocation.ELEMENTAL_SPELLS;
									break;
								}
							}
							break;
						}			
					}
					break;
				case 2:
					{
						if(goalCategory != eErrandGoalCategory.INVENTORY_ITEM)
						{                    
							// Wallpaper and flooring can be upgraded so we can only check for equality
							if(goalCategory == eErrandGoalCategory.DORM_CATEGORY && (goalId == Category.DecorationFlooring.ToString() || goalId == Category.DecorationWallpaper.ToString()))
							{
								if(savedErrand.NumItemsAtStartGoal03 != goalAmount)
								{
									isCompleted = true;
								}
							}
							else
							{
								// Set initial value
								if(totalItems < savedErrand.NumItemsAtStartGoal03)
								{
									savedErrand.NumItemsAtStartGoal03 = totalItems;
									ErrandManager.SavePlayerData();
								}
								else
								{
									if((totalItems - savedErrand.NumItemsAtStartGoal03) >= goalAmount)
									{
										isCompleted = true;
									}
								}	
							}
						}
						
						txtCondition03.Text = TextManager.GetText(PlayerManager.GetItemName(goalCategory, goalId));
						txtCondition03Qty.Text = goalAmount.ToString();
						txtCondition03Qty.SetColor((isCompleted == true) ? Color.white : Color.red);
						
						switch(goalCategory)
						{
						case eErrandGoalCategory.AVATAR_ITEM:
							{
								condition03Location = eAlfeaLocation.BOUTIQUE;
								
								sprCondition03Item.gameObject.SetActive(false);
								SetLocationIcon(sprCondition03Target, eAlfeaLocation.BOUTIQUE);
							}
							break;
						case eErrandGoalCategory.DORM_ITEM:
							{
								condition03Location = eAlfeaLocation.DORMITORY;
								
								sprCondition03Target.gameObject.SetActive(false);
								SetLocationIcon(sprCondition03Target, eAlfeaLocation.DORMITORY);
							}
							break;
						case eErrandGoalCategory.DORM_CATEGORY:
							{
								condition03Location = eAlfeaLocation.DORMITORY;
								
								sprCondition03Target.gameObject.SetActive(false);
								SetDormCategoryIcon(sprCondition03Item, goalId);
							}
							break;
							
						case eErrandGoalCategory.INVENTORY_ITEM:
							{
								sprCondition03Target.gameObject.SetActive(false);
								SetCraftingIcon(sprCondition03Item, goalId);
								
								
								switch(InventoryManager.GetItemType(goalId))
								{
								case eInventoryItemType.ARTIFACT:
									condition03Location = eAlfeaLocation.TECNA_LAB;
									break;
								case eInventoryItemType.HERB:
									condition03Location = eAlfeaLocation.GREENHOUSE;
									break;
								case eInventoryItemType.POTION:
									condition03Location = eAlfeaLocation.POTIONS_LAB;
									break;
								case eInventoryItemType.SPELL:
									condition03Location = eAlfeaLocation.ELEMENTAL_SPELLS;
									break;
								}
							}
							break;
						}			
					}
					break;			
				}			
			}
			break;
			
		case eErrandGoalCategory.SKILL_LEVEL:
			{
				// Skill goals are met when the player's level in the named skill reaches
				// goalAmount.
				SkillTemplate template = SkillTemplateManager.GetTemplateByName(goalId);
				int currentLevel = PlayerManager.GetSkillLevel(template);
				if(currentLevel >= goalAmount)
				{
					isCompleted = true;
				}
				
				switch(conditionIndex)
				{
				case 0:
					{
						txtCondition01.Text = TextManager.GetText(PlayerManager.GetSkillNameKey(goalId));
						// Shown as the localised short level label followed by ": " and the
						// required level, for example ": 5" after the label when goalAmount is 5.
						txtCondition01Qty.Text = TextManager.GetText("POPUP_LEVEL_SHORT")+": "+goalAmount;
						txtCondition01Qty.SetColor((isCompleted == true) ? Color.white : Color.green);
						
						sprCondition01Target.gameObject.SetActive(false);
						
						// When no template is found there is no icon, and the destination keeps
						// its previous value.
						if(template != null)
						{
							SetLearningIcon(sprCondition01Item, template.Icon.Filename);
						}
						
						// Skill destinations by category: artifacts go to HISTORY_OF_MAGIC, herbs
						// to HERBOLOGY, potions to PALLADIUM_LAB and spells to MAGIC_ARCHIVE.
						if(template != null)
						switch(template.SkillCategory)
						{
						case Category.Artifact:
						{
							condition01Location = eAlfeaLocation.HISTORY_OF_MAGIC;
							break;
						}
						case Category.Herb:
						{
							condition01Location = eAlfeaLocation.HERBOLOGY;
							break;
						}
						case Category.Potion:
						{
							condition01Location = eAlfeaLocation.PALLADIUM_LAB;
							break;
						}
						case Category.Spell:
						{
							condition01Location = eAlfeaLocation.MAGIC_ARCHIVE;
							break;
						}
						}
					}
					break;
				case 1:
					{
						txtCondition02.Text = TextManager.GetText(PlayerManager.GetSkillNameKey(goalId));
						txtCondition02Qty.Text = TextManager.GetText("POPUP_LEVEL_SHORT")+": "+goalAmount;
						txtCondition02Qty.SetColor((isCompleted == true) ? Color.white : Color.green);
						
						sprCondition02Target.gameObject.SetActive(false);
						
						if(template != null)
						{
							SetLearningIcon(sprCondition02Item, template.Icon.Filename);
						}
						
						if(template != null)
						switch(template.SkillCategory)
						{
						case Category.Artifact:
						{
							condition02Location = eAlfeaLocation.HISTORY_OF_MAGIC;
							break;
						}
						case Category.Herb:
						{
							condition02Location = eAlfeaLocation.HERBOLOGY;
							break;
						}
						case Category.Potion:
						{
							condition02Location = eAlfeaLocation.PALLADIUM_LAB;
							break;
						}
						case Category.Spell:
						{
							condition02Location = eAlfeaLocation.MAGIC_ARCHIVE;
							break;
						}
						}
					}
					break;
				case 2:
					{
						txtCondition03.Text = TextManager.GetText(PlayerManager.GetSkillNameKey(goalId));
						txtCondition03Qty.Text = TextManager.GetText("POPUP_LEVEL_SHORT")+": "+goalAmount;
						txtCondition03Qty.SetColor((isCompleted == true) ? Color.white : Color.green);
						
						sprCondition03Target.gameObject.SetActive(false);
						
						if(template != null)
						{
							SetLearningIcon(sprCondition03Item, template.Icon.Filename);						
						}
						
						if(template != null)
						switch(template.SkillCategory)
						{
						case Category.Artifact:
						{
							condition03Location = eAlfeaLocation.HISTORY_OF_MAGIC;
							break;
						}
						case Category.Herb:
						{
							condition03Location = eAlfeaLocation.HERBOLOGY;
							break;
						}
						case Category.Potion:
						{
							condition03Location = eAlfeaLocation.PALLADIUM_LAB;
							break;
						}
						case Category.Spell:
						{
							condition03Location = eAlfeaLocation.MAGIC_ARCHIVE;
							break;
						}
						}
					}
					break;			
				}			
			}
			break;
			
		case eErrandGoalCategory.FASHION_TASK:
			{
				eErrandFashionId fashionId;
				// Enum.Parse throws for a goalId that names no eErrandFashionId value. That
				// exception is caught and the id treated as NULL, which writes nothing and returns
				// false.
				try
				{
					fashionId = (eErrandFashionId)Enum.Parse(typeof(eErrandFashionId), goalId);
				}
				catch
				{
					Utils.DebugLog("Warning: Item category / type not recognised!");
					fashionId = eErrandFashionId.NULL;
				}
				
				bool showIcon = false;
				string fashionText = string.Empty;
				
				if(fashionId != eErrandFashionId.NULL)
				{
					switch(fashionId)
					{
					case eErrandFashionId.CHANGE_CLOTHES:
						{
							// Met once the player's clothes-change count reaches goalAmount.
							if(PlayerManager.NumClothesChanged >= goalAmount)
							{
								isCompleted = true;
							}
							fashionText = TextManager.GetText("POPUP_CHANGE")+" "+TextManager.GetText("POPUP_CLOTHES");
							showIcon = true;
						}
						break;
						
					case eErrandFashionId.VISIT_BLOOMS_DORM:
						{
							// Visiting the location is the whole goal. This case writes its own
							// text and destination and leaves showIcon false, so the boutique
							// block below is skipped.
							if(PlayerManager.IsLocationVisited(eAlfeaLocation.BLOOMS_DORMITORY))
							{
								isCompleted = true;
							}
							
							switch(conditionIndex)
							{
							case 0:
								{
									txtCondition01.Text = TextManager.GetText("POPUP_VISIT_LOCATION");
									txtCondition01Qty.Text = string.Empty;
									condition01Location = eAlfeaLocation.BLOOMS_DORMITORY;
									SetLocationIcon(sprCondition01Target, eAlfeaLocation.BLOOMS_DORMITORY);
								}
								break;
							case 1:
								{
									txtCondition02.Text = TextManager.GetText("POPUP_VISIT_LOCATION");
									txtCondition02Qty.Text = string.Empty;
									condition02Location = eAlfeaLocation.BLOOMS_DORMITORY;
									SetLocationIcon(sprCondition02Target, eAlfeaLocation.BLOOMS_DORMITORY);
								}
								break;
							case 2:
								{
									txtCondition03.Text = TextManager.GetText("POPUP_VISIT_LOCATION");
									txtCondition03Qty.Text = string.Empty;
									condition03Location = eAlfeaLocation.BLOOMS_DORMITORY;
									SetLocationIcon(sprCondition03Target, eAlfeaLocation.BLOOMS_DORMITORY);
								}
								break;
							}
						}
						break;
						
					case eErrandFashionId.CHANGE_TOP:
						{
							// The CHANGE_ cases share one pattern: the goal is met when
							// PlayerManager reports that clothing category changed, and the text
							// is a localised "change" phrase.
							if(PlayerManager.HasClothingCategoryChanged(Category.Top))
							{
								isCompleted = true;
							}
							fashionText = TextManager.GetText("POPUP_CHANGE")+" "+TextManager.GetText("POPUP_TOP");
							showIcon = true;
						}
						break;
						
					case eErrandFashionId.CHANGE_LEGS:
						{
							if(PlayerManager.HasClothingCategoryChanged(Category.Trousers))
							{
								isCompleted = true;
							}
							fashionText = TextManager.GetText("POPUP_CHANGE")+" "+TextManager.GetText("POPUP_LEGS");
							showIcon = true;
						}
						break;
						
					case eErrandFashionId.CHANGE_SKIRT:
						{
							if(PlayerManager.HasClothingCategoryChanged(Category.Skirt))
							{
								isCompleted = true;
							}
							fashionText = TextManager.GetText("POPUP_CHANGE")+" "+TextManager.GetText("POPUP_SKIRT");
							showIcon = true;
						}
						break;
						
					case eErrandFashionId.CHANGE_FEET:
						{
							if(PlayerManager.HasClothingCategoryChanged(Category.Feet))
							{
								isCompleted = true;
							}
							fashionText = TextManager.GetText("POPUP_CHANGE")+" "+TextManager.GetText("POPUP_SHOES");
							showIcon = true;
						}
						break;
						
					case eErrandFashionId.CHANGE_EYES:
						{
							if(PlayerManager.HasClothingCategoryChanged(Category.Eyes))
							{
								isCompleted = true;
							}
							fashionText = TextManager.GetText("POPUP_CHANGE")+" "+TextManager.GetText("POPUP_EYES");
							showIcon = true;
						}
						break;
						
					case eErrandFashionId.CHANGE_HAIR:
						{
							if(PlayerManager.HasClothingCategoryChanged(Category.Hair))
							{
								isCompleted = true;
							}
							fashionText = TextManager.GetText("POPUP_CHANGE")+" "+TextManager.GetText("POPUP_HAIR");
							showIcon = true;
						}
						break;
						
					case eErrandFashionId.CHANGE_BRACELET:
						{
							// Bracelet, watch, necklace and glasses all test the Accessory
							// category, so a change to any accessory meets each of them.
							if(PlayerManager.HasClothingCategoryChanged(Category.Accessory))
							{
								isCompleted = true;
							}
							fashionText = TextManager.GetText("POPUP_CHANGE")+" "+TextManager.GetText("POPUP_BRACELET");
							showIcon = true;
						}
						break;
						
					case eErrandFashionId.CHANGE_WATCH:
						{
							if(PlayerManager.HasClothingCategoryChanged(Category.Accessory))
							{
								isCompleted = true;
							}
							fashionText = TextManager.GetText("POPUP_CHANGE")+" "+TextManager.GetText("POPUP_WATCH");
							showIcon = true;
						}
						break;
						
					case eErrandFashionId.CHANGE_NECKLACE:
						{
							if(PlayerManager.HasClothingCategoryChanged(Category.Accessory))
							{
								isCompleted = true;
							}
							fashionText = TextManager.GetText("POPUP_CHANGE")+" "+TextManager.GetText("POPUP_NECKLACE");
							showIcon = true;
						}
						break;
						
					case eErrandFashionId.CHANGE_GLASSES:
						{
							if(PlayerManager.HasClothingCategoryChanged(Category.Accessory))
							{
								isCompleted = true;
							}
							fashionText = TextManager.GetText("POPUP_CHANGE")+" "+TextManager.GetText("POPUP_GLASSES");
							showIcon = true;
						}
						break;
						
					}
					
					// showIcon is set only by the CHANGE_ cases.
					if(showIcon == true)
					{
						
						// The destination for fashion goals is the boutique, written to the goal's
						// own slot.
						
						switch(conditionIndex)
						{
						case 0:
							{
								txtCondition01.Text = fashionText;
								txtCondition01Qty.Text = string.Empty;
								condition01Location = eAlfeaLocation.BOUTIQUE;
								sprCondition01Target.gameObject.SetActive(false);
								// The fashion icon is loaded from Fashion/ followed by the goal
								// id.
								SetFashionCategoryIcon(sprCondition01Item, goalId);
							}
							break;
						case 1:
							{
								txtCondition02.Text = fashionText;
								txtCondition02Qty.Text = string.Empty;
								condition02Location = eAlfeaLocation.BOUTIQUE;
								sprCondition02Target.gameObject.SetActive(false);
								SetFashionCategoryIcon(sprCondition02Item, goalId);
							}
							break;
						case 2:
							{
								txtCondition03.Text = fashionText;
								txtCondition03Qty.Text = string.Empty;
								condition03Location = eAlfeaLocation.BOUTIQUE;
								sprCondition03Target.gameObject.SetActive(false);
								SetFashionCategoryIcon(sprCondition03Item, goalId);
							}
							break;
						}
					}
				}
			}
			break;
			
		case eErrandGoalCategory.SOCIAL_TASK:
			{
				eErrandSocialId task;
				try
				{
					// An unparseable id becomes NULL, which leaves the destination NULL.
					task = (eErrandSocialId)Enum.Parse(typeof(eErrandSocialId), goalId);
				}
				catch
				{
					Utils.DebugLog("Warning: Social task category not recognised!");
					task = eErrandSocialId.NULL;
				}
				
				// Social tasks only set a destination; they never mark the goal met and never
				// write slot text.
				condition01Location = eAlfeaLocation.NULL;
				
				if(task != eErrandSocialId.NULL)
				{
					switch(task)
					{
					case eErrandSocialId.INVITE_FRIEND:	
					case eErrandSocialId.LIKE_FRIEND_DORM:
					case eErrandSocialId.SEND_MESSAGE:
						// Invite, like-dorm and message tasks all send the player to
						// NON_LOCALE_OPEN_MY_CLUB.
						condition01Location = eAlfeaLocation.NON_LOCALE_OPEN_MY_CLUB;
						break;
					}
				}
			}
			break;
			
		}
		
		return isCompleted;
	}
	
	/// <summary>
	/// Each slide takes 0.30 s. Storing the pre-tween state in previousNarrativeState tells
	/// OnTweenErrandPanelCompleted whether this tween opened or closed a panel.
	/// </summary>
	private void OpenErrandStoryPanel()
	{
		LeanTween.move(errandStoryElements, targetOpenNarrative, 0.30f, hashEaseOutSine);
		previousNarrativeState = currentNarrativeState;
		currentNarrativeState = eNarrativePanelState.TWEENING;
	}
	
	private void CloseErrandStoryPanel()
	{
		// The Go and video buttons slide down with the story panel, which is why Show puts them
		// back at their open positions.
		LeanTween.move(errandBtnGo, goBtnClosedPos, 0.30f, hashEaseOutSine);
		LeanTween.move(errandBtnPlayVideo, videoBtnClosedPos, 0.30f, hashEaseOutSine);
		LeanTween.move(errandStoryElements, targetClosedNarrative, 0.30f, hashEaseOutSine);
		previousNarrativeState = currentNarrativeState;
		currentNarrativeState = eNarrativePanelState.TWEENING;
	}
	
	/// <summary>
	/// Slides the goal panel up from the closed position where DisplayNarrativeErrandData placed
	/// it.
	/// </summary>
	private void OpenErrandDataPanel()
	{
		LeanTween.move(errandElements, targetOpenNarrative, 0.30f, hashEaseOutSine);
		previousNarrativeState = currentNarrativeState;
		currentNarrativeState = eNarrativePanelState.TWEENING;
	}
	
	/// <summary>
	/// Slides the goal panel down, marking the panel TWEENING like the other slides.
	/// </summary>
	private void CloseErrandDataPanel()
	{
		LeanTween.move(errandElements, targetClosedNarrative, 0.30f, hashEaseOutSine);
		previousNarrativeState = currentNarrativeState;
		currentNarrativeState = eNarrativePanelState.TWEENING;
	}
	
	/// <summary>
	/// Runs when a slide finishes and flips the panel state based on the state before the slide:
	/// CLOSED becomes OPEN and OPEN becomes CLOSED. When the story panel has just closed in the
	/// story view, the goal panel is filled and slid up, and the popup moves to
	/// ERRAND_NARRATIVE_QUEST_VIEW.
	/// </summary>
	private void OnTweenErrandPanelCompleted()
	{
		switch(previousNarrativeState)
		{
		case eNarrativePanelState.CLOSED:
			{
				currentNarrativeState = eNarrativePanelState.OPEN;
			}
			break;
		case eNarrativePanelState.OPEN:
			{
				currentNarrativeState = eNarrativePanelState.CLOSED;
				
				if(currentState == eState.ERRAND_NARRATIVE_STORY_VIEW)
				{
					DisplayNarrativeErrandData();
					OpenErrandDataPanel();
					currentState = eState.ERRAND_NARRATIVE_QUEST_VIEW;
				}
			}
			break;
		}		
	}

	/// <summary>
	/// Tapping outside only hides the narrative widgets; the list view is not rebuilt.
	/// </summary>
	private void OnTapOutsidePanelEvent()
	{
		Hide();
	}
	
	/// <summary>
	/// Going back rebuilds the whole list view through Show.
	/// </summary>
	private void OnCloseErrandEvent()
	{
		if(null != SoundFXManager.instance)
		{
			SoundFXManager.instance.PlaySound("Back", 1.0f);
		}
		Show();
	}
	
	/// <summary>
	/// Needs currentErrand to be set. Narrative errands raise ShowNarrativeRewardPanel and all
	/// others raise ShowErrandRewardPanel, each with the errand id.
	/// </summary>
	private void OnCompleteErrandEvent()
	{
		if(currentErrand.category == eErrandCategory.NARRATIVE_TASK)
		{
			if(ShowNarrativeRewardPanel != null)
			{
				ShowNarrativeRewardPanel(currentErrand.id);
			}
		}
		else
		{
			if(ShowErrandRewardPanel != null)
			{ 
				ShowErrandRewardPanel(currentErrand.id);
			}		
		}
	}
	
	/// <summary>
	/// Raises GoToErrandLocation with the destination ParseCondition stored for slot index 0, 1 or
	/// 2; any other index only plays the sound.
	/// </summary>
	private void OnGoToConditionEvent(int index)
	{
		if(null != SoundFXManager.instance)
		{
			SoundFXManager.instance.PlaySound("Go", 1.0f);
		}
		
		switch(index)
		{
		case 0:
			{
				if(GoToErrandLocation != null)
				{ 
					GoToErrandLocation(condition01Location);
				}	
			}
			break;
			
		case 1:
			{
				if(GoToErrandLocation != null)
				{ 
					GoToErrandLocation(condition02Location);
				}	
			}
			break;
		case 2:
			{
				if(GoToErrandLocation != null)
				{ 
					GoToErrandLocation(condition03Location);
				}	
			}
			break;
		}		
	}
	
	/// <summary>
	/// Resets errand, player and task data, in that order, then hides the panel.
	/// </summary>
	private void OnResetPlayerDataEvent()
	{
		ErrandManager.Reset();
		PlayerManager.Reset();
		TaskManager.Reset();
		Hide();
	}

	// ====HELPERS====
	private void SetLocationIcon(PackedSprite sprite, eAlfeaLocation location)
	{
		// Maps a destination to a frame of the packed target sprite; for example, BOUTIQUE plays
		// animation 4. Every location without its own case, including NULL, plays 6.
		switch(location)
		{
		case eAlfeaLocation.FARAGONDAS_OFFICE:
		{
			sprite.PlayAnim(0);
			break;
		}
		case eAlfeaLocation.DORMITORY:
		{
			sprite.PlayAnim(1);
			break;
		}
		case eAlfeaLocation.GREENHOUSE:
		{
			sprite.PlayAnim(2);
			break;
		}
		case eAlfeaLocation.BLOOMS_DORMITORY:
		{
			sprite.PlayAnim(3);
			break;
		}
		case eAlfeaLocation.BOUTIQUE:
		{
			sprite.PlayAnim(4);
			break;
		}
		case eAlfeaLocation.MAGIC_ARCHIVE:
		{
			sprite.PlayAnim(5);
			break;
		}
		case eAlfeaLocation.POTIONS_LAB:
		case eAlfeaLocation.PALLADIUM_LAB:
		case eAlfeaLocation.LEVEL_UP:
		case eAlfeaLocation.FRIENDS_DORMITORY:
		case eAlfeaLocation.SIMULATOR_ROOM:
		case eAlfeaLocation.NUM_LOCATIONS:
		case eAlfeaLocation.NON_LOCALE_OPEN_MY_CLUB:
		case eAlfeaLocation.WATCH_GRAD_CEREMONY:
		case eAlfeaLocation.NULL:
		default:
		{
			sprite.PlayAnim(6);
			break;
		}
		case eAlfeaLocation.HISTORY_OF_MAGIC:
		{
			sprite.PlayAnim(7);
			break;
		}
		case eAlfeaLocation.HERBOLOGY:
		{
			sprite.PlayAnim(8);
			break;
		}
		case eAlfeaLocation.TECNA_LAB:
		{
			sprite.PlayAnim(9);
			break;
		}
		case eAlfeaLocation.ELEMENTAL_SPELLS:
		{
			sprite.PlayAnim(10);
			break;
		}
		}
	}
	
	/// <summary>
	/// Loads CraftItems/Inventory/ followed by itemArtId as a texture. A false result means nothing
	/// was found, and the sprite keeps its old texture.
	/// </summary>
	private bool SetCraftingIcon(SimpleSprite sprite, string itemArtId)
	{
		string path = "CraftItems/Inventory";
		string resPath = path + "/" + itemArtId;
		
		Texture2D tex = Resources.Load(resPath, typeof(Texture2D)) as Texture2D; 
		if(null != tex)
		{
			sprite.SetTexture(tex);
			return true;    
		}
		
		return false;
	}
	
	/// <summary>
	/// Same lookup under LearningSkills/Inventory, keyed by the skill template's icon file name.
	/// </summary>
	private bool SetLearningIcon(SimpleSprite sprite, string skillArtId)
	{
		string path = "LearningSkills/Inventory";
		string resPath = path + "/" + skillArtId;
		
		Texture2D tex = Resources.Load(resPath, typeof(Texture2D)) as Texture2D; 
		if(null != tex)
		{
			sprite.SetTexture(tex);
			return true;    
		}
		
		return false;
	}
	
	/// <summary>
	/// Same lookup under Dorm, keyed by the dorm category id; the path is written to the debug log
	/// first.
	/// </summary>
	private bool SetDormCategoryIcon(SimpleSprite sprite, string dormArtId)
	{
		string path = "Dorm";
		string resPath = path + "/" + dormArtId;
		
		Utils.DebugLog(resPath);
		
		Texture2D tex = Resources.Load(resPath, typeof(Texture2D)) as Texture2D; 
		if(null != tex)
		{
			sprite.SetTexture(tex);
			return true;    
		}
		
		return false;
	}
	
	/// <summary>
	/// Same lookup under Fashion, keyed by the fashion goal id.
	/// </summary>
	private bool SetFashionCategoryIcon(SimpleSprite sprite, string skillArtId)
	{
		string path = "Fashion";
		string resPath = path + "/" + skillArtId;
		
		Texture2D tex = Resources.Load(resPath, typeof(Texture2D)) as Texture2D; 
		if(null != tex)
		{
			sprite.SetTexture(tex);
			return true;    
		}
		
		return false;
	}
	
	/// <summary>
	/// Steps the background's alpha towards endAlpha by Time.deltaTime * endAlpha / durationFadeIn,
	/// and treats a missing or inactive sprite as finished. The step that reaches endAlpha still
	/// returns false; the next call sees alpha at endAlpha, clears isFadeInOn and returns true.
	/// Example at 60 fps: each step adds about 0.0167 * 1 / 0.3 = 0.056.
	/// </summary>
	private bool FadeNarrativeBgIn()
	{ 
		if(null == sprNarrativeBg)
		{
			return true;
		}
		
		if(sprNarrativeBg.gameObject.activeSelf == false)
		{
			return true;
		}
		
		
		color = sprNarrativeBg.Color;
		if(color.a < endAlpha)
		{
			alpha = color.a;
			alpha += Time.deltaTime * endAlpha / durationFadeIn;
			if(alpha > endAlpha)
			{
				alpha = endAlpha;
			}

			color = new Color(color.r, color.g, color.b, alpha);
			sprNarrativeBg.SetColor(color);
		}
		else
		{
			isFadeInOn = false;
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Lowers alpha towards targetAlpha by Time.deltaTime * startingAlpha / durationFadeOut, and
	/// clears isFadeOutOn once alpha is there. A missing or inactive sprite returns early and
	/// leaves the flag set. Example: going from 1.0 to 0.3 at 2 alpha per second takes 0.35 s.
	/// </summary>
	private void FadeNarrativeBgOut(float targetAlpha = 0.0f)
	{ 
		if(null == sprNarrativeBg)
		{
			return;
		}
		
		if(sprNarrativeBg.gameObject.activeSelf == false)
		{
			return;
		}
		
		
		color = sprNarrativeBg.Color;
		if(color.a > targetAlpha)
		{
			alpha = color.a;
			alpha -= Time.deltaTime * startingAlpha / durationFadeOut;
			if(alpha < targetAlpha)
			{
				alpha = targetAlpha;
			}
			
			color = new Color(color.r, color.g, color.b, alpha);
			sprNarrativeBg.SetColor(color);
		}
		else
		{
			isFadeOutOn = false;
		}
	}

	// ====ENUMS====
	private enum eState
	{
		/// <summary>
		/// Views in the order the narrative path moves through them; only Show sets
		/// ERRAND_LIST_VIEW.
		/// </summary>
		ERRAND_LIST_VIEW,
		ERRAND_NARRATIVE_BG_VIEW,
		ERRAND_NARRATIVE_STORY_VIEW,
		ERRAND_NARRATIVE_QUEST_VIEW
	};
	
	/// <summary>
	/// Only CLOSED, TWEENING and OPEN are assigned here, and OnTweenErrandPanelCompleted acts only
	/// on CLOSED and OPEN as the pre-slide state.
	/// </summary>
	private enum eNarrativePanelState
	{
		CLOSED,
		TWEENING,
		OPEN,
		NUM_STATES,
		NULL
	};
}
