/*
 * Acts as the central entry point for popups. It holds the static instance, the help or normal GUI
 * state, and a flag that allows one message popup at a time. The Show methods set the state and
 * the flag, then pass the text to one of the message panels or activate another popup; the
 * message-based ones check IgnoreCallForPopupPanel first. The flag stays set until a panel calls
 * PopupClosed. It also slides the popup parent up and back for an on-screen keyboard, using
 * LeanTween targets recorded in Awake.
 */
#define DEBUG_LEVEL_LOG       // <-- This needs to be first line
#undef DEBUG_LEVEL_WARNING    // <-- This needs to be second line
#undef DEBUG_LEVEL_ERROR      // <-- This needs to be third line

using UnityEngine;
using System.Collections;

public class PopupManager : MonoBehaviour
{
    //-------------------------------------------------------
	// Vars
	//-------------------------------------------------------
	public GameObject popupParentObject;
    public PopupMessagePanel popupMsgOkPanel;
    public PopupMessagePanel popupMsgCancelOkPanel;
	public UI_Registration m_popupRegistration;
	public PopupAlfeaIntro popupAlfeaIntro;
	public PopupBoutiqueIntro popupBoutiqueIntro;
	
	public static PopupManager instance;

	/// <summary>
	/// Only NORMAL or HELP is stored here; SetMenuState and OnHelpEvent turn any other state into
	/// NORMAL.
	/// </summary>
	private eGuiState currentGuiState;

	/// <summary>
	/// Allows one popup at a time: set by each Show method that gets past its checks, cleared only
	/// by PopupClosed.
	/// </summary>
	private bool isPopupPanelActive = false;

	private Hashtable hashEaseOutSine = null;
	
	private bool isKeyboardViewActive = false;
	private Vector3 targetKeyboardClosed = Vector3.zero;
	private Vector3 targetKeyboardOpen = Vector3.zero;

	//-------------------------------------------------------
	// Properties
	//-------------------------------------------------------
	public eGuiState CurrentGuiState
	{
		get { return currentGuiState; }
	}

	//-------------------------------------------------------
	// Events
	//-------------------------------------------------------
    public void OnHelpEvent()
    {
		// Toggles between NORMAL and HELP; any other state falls back to NORMAL.
		switch (currentGuiState)
		{
		case eGuiState.NORMAL: currentGuiState = eGuiState.HELP; break;
		case eGuiState.HELP: 	currentGuiState = eGuiState.NORMAL; break;
		default:	currentGuiState = eGuiState.NORMAL; break;
		}
    }
	
	public void OnKeyBoardViewEvent()
	{
		// Cancelling the running tween first means a quick second toggle starts from wherever the
		// parent is and heads to the other target.
		isKeyboardViewActive = !isKeyboardViewActive;
		LeanTween.cancel(popupParentObject);
		if (isKeyboardViewActive)
		{
			LeanTween.move(popupParentObject, targetKeyboardOpen, 0.3f, hashEaseOutSine);
		}
		else
		{
			LeanTween.move(popupParentObject, targetKeyboardClosed, 0.3f, hashEaseOutSine);
		}
	} 

	//-------------------------------------------------------
	// Methods
	//-------------------------------------------------------
	public void SetMenuState(eGuiState state)
	{
		switch (state)
		{
		case eGuiState.NORMAL:
		case eGuiState.HELP:	currentGuiState = state; break;
		
		default:				currentGuiState = eGuiState.NORMAL; break;
        }
    }

	/// <summary>
	/// Clears the panel active flag.
	/// NOTE: Should be called internally by PopupMessage panel classes.
	/// </summary>
	public void PopupClosed()
	{
		isPopupPanelActive = false;
	}

	/// <summary>
	/// Help popups set HELP and show the help title after OnShowPanelEvent, because the
	/// OnShowPanelEvent(target, message) overload hides that title.
	/// </summary>
	public void ShowHelpOk(string message)
    {
        if (IgnoreCallForPopupPanel(message))
        {
            return;
        }

        currentGuiState = eGuiState.HELP;
        isPopupPanelActive = true;

        // A null target means the OK press runs no panel callback and only closes the popup.
        popupMsgOkPanel.OnShowPanelEvent(null, message);
        popupMsgOkPanel.ShowHelpTitle();
    }

	public void ShowHelpOk(IPopupPanel target, string message)
    {
        if (IgnoreCallForPopupPanel(message))
        {
            return;
        }

        currentGuiState = eGuiState.HELP;
        isPopupPanelActive = true;

        popupMsgOkPanel.OnShowPanelEvent(target, message);
        popupMsgOkPanel.ShowHelpTitle();
    }

	public void ShowHelpOk(IPopupPanel target, string message, float fontSize)
    {
        if (IgnoreCallForPopupPanel(message))
        {
            return;
        }

        currentGuiState = eGuiState.HELP;
        isPopupPanelActive = true;

        popupMsgOkPanel.OnShowPanelEvent(target, message, fontSize);
        popupMsgOkPanel.ShowHelpTitle();
    }

	public void ShowMessageOk(IPopupPanel target, string message)
    {
        if (IgnoreCallForPopupPanel(message))
        {
            return;
        }

        currentGuiState = eGuiState.NORMAL;
        isPopupPanelActive = true;

        popupMsgOkPanel.OnShowPanelEvent(target, message);
    }

	public void ShowMessageOk(IPopupPanel target, string message, float fontSize)
    {
        if (IgnoreCallForPopupPanel(message))
        {
            return;
        }

        currentGuiState = eGuiState.NORMAL;
        isPopupPanelActive = true;

        popupMsgOkPanel.OnShowPanelEvent(target, message, fontSize);
    }
	
	public void ShowMessagesOk(IPopupPanel target, string message01, string message02)
    {
        if (IgnoreCallForPopupPanel(message01))
        {
            return;
        }

        currentGuiState = eGuiState.NORMAL;
        isPopupPanelActive = true;
    }
	
	public void ShowMessageCancelOk(IPopupPanel target, string message)
    {
        if (IgnoreCallForPopupPanel(message))
        {
            return;
        }

        currentGuiState = eGuiState.NORMAL;
        isPopupPanelActive = true;

        popupMsgCancelOkPanel.OnShowPanelEvent(target, message);
    }

	public void ShowMessageCancelOk(IPopupPanel target, string message, float fontSize)
    {
        if (IgnoreCallForPopupPanel(message))
        {
            return;
        }

        currentGuiState = eGuiState.NORMAL;
        isPopupPanelActive = true;

        popupMsgCancelOkPanel.OnShowPanelEvent(target, message, fontSize);
    }
	
	/// <summary>
	/// Panel openers from here down skip IgnoreCallForPopupPanel, so they set the flag even while
	/// another popup is up.
	/// </summary>
	public void ShowPreviousPlayersPanel(IPopupPanel target)
	{
		currentGuiState = eGuiState.NORMAL;
		isPopupPanelActive = true;

		m_popupRegistration.gameObject.SetActive(true);
	}
	
	public void ShowRegistrationNoInternet(IPopupPanel target)
	{
		currentGuiState = eGuiState.NORMAL;
		isPopupPanelActive = true;
		// Shown through Utils with no target panel; the close callback below is the only reaction.
		PopupMessage popup = Utils.showMessage(null, string.Empty,  TextManager.GetText("ERROR_NO_INTERNET"));
		if (CastleManager.instance != null)
		{
			// When a CastleManager exists, its handler runs on close; otherwise the popup just
			// closes.
			popup.OnCloseCallback = CastleManager.instance.NoInternatOKPressed;
		}
	}

	public void ShowNameEnterPanel(IPopupPanel target)
	{
		currentGuiState = eGuiState.NORMAL;
		isPopupPanelActive = true;
		
		m_popupRegistration.gameObject.SetActive(true);
		m_popupRegistration.sklpToPage2();
	}
	
	public void ShowSelectHousePanel(IPopupPanel target)
	{
		currentGuiState = eGuiState.NORMAL;
		isPopupPanelActive = true;
	}
	
	public void ShowNameRegisterPanel(IPopupPanel target)
	{
		currentGuiState = eGuiState.NORMAL;
		isPopupPanelActive = true;
	}
	
	public void ShowAlfeaIntroPanel(IPopupPanel target)
	{
		currentGuiState = eGuiState.NORMAL;
		isPopupPanelActive = true;
		popupAlfeaIntro.OnShowPanelEvent(target);
	}
	
	public void ShowBoutiqueIntroPanel(IPopupPanel target)
	{
		currentGuiState = eGuiState.NORMAL;
		isPopupPanelActive = true;
		popupBoutiqueIntro.OnShowPanelEvent(target);
	}

	//-------------------------------------------------------
	// Methods
	//-------------------------------------------------------
	void Awake()
    {
        instance = this;
		// The closed target is the parent's position at Awake and the open target sits 135 units
		// above it, so (0, 100, 0) becomes (0, 235, 0).
		targetKeyboardClosed = popupParentObject.transform.position;
		targetKeyboardOpen = targetKeyboardClosed + new Vector3(0.0f, 135.0f, 0.0f);
		
		hashEaseOutSine = new Hashtable();
		hashEaseOutSine.Add("ease", LeanTweenType.easeOutSine);
    }
	
	void OnEnable()
	{
		// Every re-enable resets the state to NORMAL.
		currentGuiState = eGuiState.NORMAL;
	}
	
	//-------------------------------------------------------
	// Methods
	//-------------------------------------------------------
	private bool IgnoreCallForPopupPanel(string message)
    {
        // While a popup is open, a new request is dropped rather than queued.
        if (isPopupPanelActive)
        {
            return true;
        }

        // The assert tests only for an empty string; a null message passes it and is rejected by
        // the check below.
        Dbug.assert(string.Empty != message, "Warning: PopupManager: 'null' message received.");

        if (null == message || string.Empty == message)
        {
            return true;
        }

        return false;
    }

}
