/*
 * Runs the boutique tutorial as a one-way sequence of stages, driven each frame by Update. Start
 * loads the two highlight prefabs and queues the first stage. When the queued stage differs from
 * the current one, Update closes the old stage, opens the new one and records it; otherwise it
 * lets UpdateStage poll for the condition that advances. Stages speak through a large portrait
 * popup or a small text popup, and NextPressed, called from outside, sets the flag most stages
 * wait on. Highlight objects made for a stage are tracked by name in m_createdObjects so a later
 * stage can destroy them.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoutiqueTutorialManager : MonoBehaviour
{
	/// <summary>
	/// Order matters: UpdateStage advances with m_currentStage + 1, so each value must sit directly
	/// before the stage that follows it. None is the default current stage, so the first Update
	/// always sees a change.
	/// </summary>
	internal enum eTutorialStages
	{
		None,
		StellaPreChange1,
		StellaHighlightOutfit,
		OutfitStorePanel1,
		QuestReadyToComplete1,
		Bloom1,
		End
	}

	/// <summary>
	/// Set only by the End stage, once both popups have fully closed.
	/// </summary>
	private bool m_tutorialComplete;

	private GameObject pfbButtonHighlight;

	private GameObject pfbTutorialRotate;

	private List<GameObject> m_createdObjects = new List<GameObject>();

	/// <summary>
	/// Latched by NextPressed and cleared whenever a popup is shown, so a press made during one
	/// stage cannot advance the next.
	/// </summary>
	private bool m_nextPressed;

	public UI_TutorialPanel m_pnlLarge;

	public UI_TutorialPanel m_pnlSmall;

	public UILabel m_lblText1;

	public UILabel m_lblText2;

	public UILabel m_lblsmall;

	public UISprite m_portrait1;

	public UISprite m_portrait2;

	private eTutorialStages m_currentStage;

	private eTutorialStages m_nextStage;

	private void Start()
	{
		if (pfbButtonHighlight == null)
		{
			pfbButtonHighlight = (GameObject)Resources.Load("UI/Tutorial/pfbButtonHighlight");
		}
		if (pfbTutorialRotate == null)
		{
			pfbTutorialRotate = (GameObject)Resources.Load("UI/Tutorial/pfbTutorialRotate");
		}
		// m_currentStage is still None here, so the first Update opens this stage.
		m_nextStage = eTutorialStages.StellaPreChange1;
	}

	private void Update()
	{
		// A stage change takes effect one frame after SetNextStage: UpdateStage only records it,
		// and the next Update closes and then opens. CloseStage runs before OpenStage so the old
		// stage's cleanup happens first.
		if (m_nextStage != m_currentStage)
		{
			CloseStage(m_currentStage);
			OpenStage(m_nextStage);
			m_currentStage = m_nextStage;
		}
		else
		{
			UpdateStage(m_currentStage);
		}
	}

	private void SetNextStage(eTutorialStages nextStage)
	{
		m_nextStage = nextStage;
	}

	/// <summary>
	/// Shows the popup for the stage being entered, since Update passes m_nextStage.
	/// StellaHighlightOutfit skips the highlights, but still shows its text, when the avatar
	/// manager or its outfits panel is missing.
	/// </summary>
	internal void OpenStage(eTutorialStages stageToClose)
	{
		switch (stageToClose)
		{
		case eTutorialStages.StellaPreChange1:
			ShowLargePopup(eAlfeaCharacter.STELLA, "BOUTIQUE_INTRO_1");
			break;
		case eTutorialStages.StellaHighlightOutfit:
			if (AvatarManager.instance != null && AvatarManager.instance.m_outfitsPanel != null)
			{
				GameObject outObject = null;
				GameObject customisationButton = Utils.Find(AvatarManager.instance.m_outfitsPanel.gameObject, "btnOpenCustomisation", true);
				ActionCreateObject("btnHighlightOutfits1", 0f, 0f, -0.5f, 255f, pfbButtonHighlight, true, customisationButton, string.Empty, false, ref outObject);
				ActionCreateObject("btnHighlightOutfits2", 0f, 0f, -0.5f, 0f, pfbTutorialRotate, true, customisationButton, string.Empty, false, ref outObject);
			}
			ShowLargePopup(eAlfeaCharacter.STELLA, "BOUTIQUE_INTRO_2");
			break;
		case eTutorialStages.OutfitStorePanel1:
			// Removes the two highlights created when StellaHighlightOutfit opened, the stage just
			// before this one.
			ActionDestroyObject("btnHighlightOutfits1");
			ActionDestroyObject("btnHighlightOutfits2");
			ShowSmallPopup(eAlfeaCharacter.STELLA, "BOUTIQUE_INTRO_3");
			break;
		case eTutorialStages.QuestReadyToComplete1:
			ShowLargePopup(eAlfeaCharacter.STELLA, "BOUTIQUE_INTRO_5");
			break;
		case eTutorialStages.Bloom1:
			ShowLargePopup(eAlfeaCharacter.BLOOM, "BOUTIQUE_INTRO_6", true);
			break;
		// End shows nothing and only starts closing any popup still visible; UpdateStage then
		// waits for both to reach Closed.
		case eTutorialStages.End:
			if (m_pnlSmall.CurrentOpenState != UI_Menu.MenuState.Closed)
			{
				m_pnlSmall.SetOpenState(UI_Menu.MenuState.Closing);
			}
			if (m_pnlLarge.CurrentOpenState != UI_Menu.MenuState.Closed)
			{
				m_pnlLarge.SetOpenState(UI_Menu.MenuState.Closing);
			}
			break;
		}
	}

	/// <summary>
	/// Fills the small label with localised text, replacing "(Player)" with the player's name, then
	/// opens the small panel and closes the large one so only one popup shows.
	/// </summary>
	private void ShowSmallPopup(eAlfeaCharacter character, string infoText)
	{
		m_nextPressed = false;
		string text = TextManager.GetText(infoText);
		text = text.Replace("(Player)", PlayerManager.Name);
		m_lblsmall.text = text;
		if (m_pnlSmall.CurrentOpenState != UI_Menu.MenuState.Open)
		{
			m_pnlSmall.SetOpenState(UI_Menu.MenuState.Opening);
		}
		if (m_pnlLarge.CurrentOpenState != UI_Menu.MenuState.Closed)
		{
			m_pnlLarge.SetOpenState(UI_Menu.MenuState.Closing);
		}
	}

	/// <summary>
	/// flipSide swaps to the second portrait and label set and hides the first, so the speaker can
	/// appear on the other side. The portrait sprite changes only for BLOOM and STELLA; any other
	/// character keeps whatever sprite that portrait last had.
	/// </summary>
	private void ShowLargePopup(eAlfeaCharacter character, string infoText, bool flipSide = false)
	{
		m_nextPressed = false;
		UISprite uISprite = m_portrait1;
		UILabel uILabel = m_lblText1;
		m_portrait1.gameObject.SetActive(!flipSide);
		m_lblText1.gameObject.SetActive(!flipSide);
		m_portrait2.gameObject.SetActive(flipSide);
		m_lblText2.gameObject.SetActive(flipSide);
		if (flipSide)
		{
			uISprite = m_portrait2;
			uILabel = m_lblText2;
		}
		string text = TextManager.GetText(infoText);
		text = text.Replace("(Player)", PlayerManager.Name);
		uILabel.text = text;
		switch (character)
		{
		case eAlfeaCharacter.BLOOM:
			uISprite.spriteName = "dec_infoBloom";
			break;
		case eAlfeaCharacter.STELLA:
			uISprite.spriteName = "dec_infoStella";
			break;
		}
		if (m_pnlSmall.CurrentOpenState != UI_Menu.MenuState.Closed)
		{
			m_pnlSmall.SetOpenState(UI_Menu.MenuState.Closing);
		}
		if (m_pnlLarge.CurrentOpenState != UI_Menu.MenuState.Open)
		{
			m_pnlLarge.SetOpenState(UI_Menu.MenuState.Opening);
		}
	}

	private void OpenFullPopup()
	{
		m_nextPressed = false;
	}

	/// <summary>
	/// Polls the current stage for its exit condition. Dialogue-only stages advance on a Next
	/// press; the others advance on game state.
	/// </summary>
	internal void UpdateStage(eTutorialStages stageToClose)
	{
		switch (stageToClose)
		{
		case eTutorialStages.StellaPreChange1:
		case eTutorialStages.QuestReadyToComplete1:
		case eTutorialStages.Bloom1:
			if (m_nextPressed)
			{
				SetNextStage(m_currentStage + 1);
			}
			break;
		case eTutorialStages.StellaHighlightOutfit:
			// Next only hides the large popup here; the stage waits until the player opens the
			// outfits panel and advances as soon as it starts opening.
			if (m_nextPressed)
			{
				m_pnlLarge.SetOpenState(UI_Menu.MenuState.Closing);
				m_nextPressed = false;
			}
			if (AvatarManager.instance != null && AvatarManager.instance.m_outfitsPanel != null && (AvatarManager.instance.m_outfitsPanel.CurrentOpenState == UI_Menu.MenuState.Opening || AvatarManager.instance.m_outfitsPanel.CurrentOpenState == UI_Menu.MenuState.Open))
			{
				SetNextStage(m_currentStage + 1);
			}
			break;
		case eTutorialStages.OutfitStorePanel1:
		{
			if (m_nextPressed)
			{
				m_pnlSmall.SetOpenState(UI_Menu.MenuState.Closing);
				m_nextPressed = false;
			}
			// Next hides the small popup; the stage advances once errand ERND_0002 is ready to
			// collect, however long that takes.
			Errand.eState errandState = ErrandManager.GetErrandState("ERND_0002");
			if (errandState == Errand.eState.READY_TO_COLLECT)
			{
				SetNextStage(m_currentStage + 1);
			}
			break;
		}
		case eTutorialStages.End:
			if (m_pnlSmall.CurrentOpenState == UI_Menu.MenuState.Closed && m_pnlLarge.CurrentOpenState == UI_Menu.MenuState.Closed)
			{
				m_tutorialComplete = true;
			}
			break;
		}
	}

	internal void CloseStage(eTutorialStages stageToClose)
	{
		switch (stageToClose)
		{
		case eTutorialStages.StellaPreChange1:
			break;
		case eTutorialStages.StellaHighlightOutfit:
			break;
		case eTutorialStages.OutfitStorePanel1:
			// Leaving the store stage starts closing the outfits panel, if it still exists.
			if (AvatarManager.instance != null && AvatarManager.instance.m_outfitsPanel != null)
			{
				AvatarManager.instance.m_outfitsPanel.SetOpenState(UI_Menu.MenuState.Closing);
			}
			break;
		case eTutorialStages.QuestReadyToComplete1:
			break;
		case eTutorialStages.Bloom1:
			break;
		}
	}

	public void NextPressed()
	{
		m_nextPressed = true;
	}

	/// <summary>
	/// Instantiates the prefab, names it ID and tracks it for ActionDestroyObject. Without
	/// AttachToObject it stays at the given world position turned Rot degrees about Y. Otherwise it
	/// is either parented and placed at the offset in the parent's local space, or left unparented
	/// at the parent's world position plus the offset; both then set a world Z rotation of Rot, and
	/// bGUI resets the scale to 1. Returns true even when pfbObject is null and nothing is made.
	/// </summary>
	public bool ActionCreateObject(string ID, float PosX, float PosY, float PosZ, float Rot, GameObject pfbObject, bool bGUI, GameObject AttachToObject, string Layer, bool UseParentTransformOnly, ref GameObject outObject)
	{
		if (pfbObject != null)
		{
			Quaternion rotation = Quaternion.Euler(new Vector3(0f, Rot, 0f));
			GameObject newObject = Object.Instantiate(pfbObject, new Vector3(PosX, PosY, PosZ), rotation) as GameObject;
			newObject.name = ID;
			if (AttachToObject != null)
			{
				if (!UseParentTransformOnly)
				{
					newObject.transform.parent = AttachToObject.transform;
					newObject.transform.localPosition = new Vector3(PosX, PosY, PosZ);
					newObject.transform.eulerAngles = new Vector3(0f, 0f, Rot);
					if (bGUI)
					{
						newObject.transform.localScale = new Vector3(1f, 1f, 1f);
					}
				}
				else
				{
					Vector3 position = AttachToObject.transform.position;
					position += new Vector3(PosX, PosY, PosZ);
					newObject.transform.position = position;
					newObject.transform.eulerAngles = new Vector3(0f, 0f, Rot);
					if (bGUI)
					{
						newObject.transform.localScale = new Vector3(1f, 1f, 1f);
					}
				}
				// Layer is applied only to attached objects and only to direct children, since
				// iterating a Transform yields its immediate children.
				if (Layer.Length > 0)
				{
					int layer = LayerMask.NameToLayer(Layer);
					newObject.layer = layer;
					foreach (Transform child in newObject.transform)
					{
						if (child)
						{
							child.gameObject.layer = layer;
						}
					}
				}
			}
			m_createdObjects.Add(newObject);
		}
		return true;
	}

	/// <summary>
	/// Destroys and forgets the first tracked object whose name equals ID. Returning straight after
	/// Remove keeps the foreach from continuing over the changed list. Returns true whether or not
	/// a match was found.
	/// </summary>
	private bool ActionDestroyObject(string ID)
	{
		foreach (GameObject createdObject in m_createdObjects)
		{
			if (createdObject.name.Equals(ID))
			{
				m_createdObjects.Remove(createdObject);
				Object.Destroy(createdObject);
				return true;
			}
		}
		return true;
	}
}
