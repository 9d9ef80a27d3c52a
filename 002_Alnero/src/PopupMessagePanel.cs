/*
 * Shows a popup with up to three message lines, an optional help title and OK, Cancel or No
 * buttons, and reports the pressed button back to the panel that asked. Each OnShowPanelEvent
 * overload stores the target, fills or clears the labels, and brings the panel in through
 * popupPanelManager using the parent object's name. The button handlers call the target, then tell
 * PopupManager the popup closed, then dismiss it. Labels and buttons are optional and are
 * null-checked before use.
 */
#define DEBUG_LEVEL_LOG       // <-- This needs to be first line
#undef DEBUG_LEVEL_WARNING    // <-- This needs to be second line
#undef DEBUG_LEVEL_ERROR      // <-- This needs to be third line

using UnityEngine;

public class PopupMessagePanel : MonoBehaviour
{
    //-------------------------------------------------------
	// Vars
	//-------------------------------------------------------
	public UIPanelManager	popupPanelManager;	
    public SpriteText       lblTitleHelp;
    public SpriteText       lblMessage01;
	public SpriteText		lblMessage02;
	public SpriteText		lblMessage03;
    public UIEZButton       btnOK;
    public UIEZButton		btnCancel;
    public UIEZButton		btnNo;
	/// <summary>
	/// When false, OnEnable leaves the button labels as they are.
	/// </summary>
	public bool				buttonsDisplayText = true;
    
	/// <summary>
	/// Receives the button callbacks; null means the buttons only close the popup.
	/// </summary>
	protected IPopupPanel 	targetPanel;
	/// <summary>
	/// Set in Start; it is still false during the first OnEnable, because Unity calls OnEnable
	/// before Start.
	/// </summary>
	protected bool			isStartEventComplete;

	//-------------------------------------------------------
	// Methods
	//-------------------------------------------------------
	public void ShowHelpTitle()
    {
        // Call this after an OnShowPanelEvent overload that hides the title, or it is hidden
        // again.
        if (null != lblTitleHelp)
        {
			lblTitleHelp.Hide(false);
        }
    }
	
	public void SetMessage(string message)
	{
		if (null != lblMessage01)
		{
			lblMessage01.Text = message;
		}
	}
	public void SetMessage02(string message)
	{
		if (null != lblMessage02)
		{
			lblMessage02.Text = message;
		}
	}
	public void SetMessage03(string message)
	{
		if (null != lblMessage03)
		{
			lblMessage03.Text = message;
		}
	}

	//-------------------------------------------------------
	// Events
	//-------------------------------------------------------
    public virtual void OnShowPanelEvent(IPopupPanel target)
    {
        // The target is stored even when null, so a target from an earlier popup is never reused.
        if (null != target)
        {
            targetPanel = target;
        }
        else
        {
            targetPanel = null;
        }

        if (null != lblTitleHelp)
        {
			lblTitleHelp.Hide(true);
        }

		if (null != lblMessage01)
		{
			lblMessage01.Text = string.Empty;
		}
		
		if (null != lblMessage02)
		{
			lblMessage02.Text = string.Empty;
		}
		
		if (null != lblMessage03)
		{
			lblMessage03.Text = string.Empty;
		}

		// The parent's name selects which panel the manager brings in.
		popupPanelManager.BringIn(transform.parent.name);
    }
	
	public virtual void OnShowPanelEvent(IPopupPanel target, string message)
    {
        if (null != target)
        {
            targetPanel = target;
        }
        else
        {
            targetPanel = null;
        }

        if (null != lblTitleHelp)
        {
			lblTitleHelp.Hide(true);
        }
		
        if (null != lblMessage01)
        {
			if (string.Empty != message)
            {
                lblMessage01.Text = message;
            }
            else
            {
                lblMessage01.Text = string.Empty;
            }
			
			// The main line is set to size 40; the second and third lines are cleared and reset to
			// 28.
			lblMessage01.SetCharacterSize( 40.0f );
        }
		
        if (null != lblMessage02)
        {
			lblMessage02.Text = string.Empty;
			lblMessage02.SetCharacterSize( 28.0f );
        }
		
        if (null != lblMessage03)
        {
			lblMessage03.Text = string.Empty;
			lblMessage03.SetCharacterSize( 28.0f );
        }

		popupPanelManager.BringIn(transform.parent.name);
    }

	/// <summary>
	/// Not virtual and leaves the help title as it was; the main line takes the caller's font size.
	/// </summary>
	public void OnShowPanelEvent(IPopupPanel target, string message, float fontSize)
    {
        if (null != target)
        {
            targetPanel = target;
        }
        else
        {
            targetPanel = null;
        }
		
        if (null != lblMessage01)
        {
			lblMessage01.SetCharacterSize( fontSize );
            if (string.Empty != message)
            {
                lblMessage01.Text = message;
            }
            else
            {
                lblMessage01.Text = string.Empty;
            }
        }
		
        if (null != lblMessage02)
        {
			lblMessage02.Text = string.Empty;
			lblMessage02.SetCharacterSize( 28.0f );
        }
		
        if (null != lblMessage03)
        {
			lblMessage03.Text = string.Empty;
			lblMessage03.SetCharacterSize( 28.0f );
        }

		popupPanelManager.BringIn(transform.parent.name);
    }
	
	/// <summary>
	/// Fills all three lines but keeps their last character sizes and the help title state.
	/// </summary>
	public virtual void OnShowPanelEvent(IPopupPanel target, string message01, string message02, string message03)
    {
        if (null != target)
        {
            targetPanel = target;
        }
        else
        {
            targetPanel = null;
        }

        if (null != lblMessage01)
        {
            if (string.Empty != message01)
            {
                lblMessage01.Text = message01;
            }
            else
            {
                lblMessage01.Text = string.Empty;
            }
        }
		
        if (null != lblMessage02)
        {
            if (string.Empty != message02)
            {
                lblMessage02.Text = message02;
            }
            else
            {
                lblMessage02.Text = string.Empty;
            }
        }
		
        if (null != lblMessage03)
        {
            if (string.Empty != message03)
            {
                lblMessage03.Text = message03;
            }
            else
            {
                lblMessage03.Text = string.Empty;
            }
        }

		popupPanelManager.BringIn(transform.parent.name);
    }
	

	
	public virtual void OnOkEvent()
	{
		// The target callback runs before PopupClosed, so a message popup requested from inside it
		// is still dropped by PopupManager's check.
		if (targetPanel != null)
		{
			targetPanel.OnPopupOkEvent();
		}
		
		PopupManager.instance.PopupClosed();
		
		popupPanelManager.Dismiss();
	}
	
	public virtual void OnNoEvent()
	{
		if (targetPanel != null)
		{
			targetPanel.OnPopupNoEvent();
		}
		
		PopupManager.instance.PopupClosed();
		
		popupPanelManager.Dismiss();
	}
	
	public virtual void OnCancelEvent()
	{
		if (targetPanel != null)
		{
			targetPanel.OnPopupCancelEvent();
		}
		
		PopupManager.instance.PopupClosed();
		
		popupPanelManager.Dismiss();
	}

	//-------------------------------------------------------
	// Methods
	//-------------------------------------------------------
	void Start()
	{
		isStartEventComplete = true;
	}
	
	public virtual void OnEnable()
	{
		// Start has not run on the first enable, so button labels are set only from the second
		// enable on.
		if (isStartEventComplete)
		{
			if (buttonsDisplayText)
			{
		        if (null != btnNo)
		        {
		            btnNo.Text = TextManager.GetText("POPUP_NO");
		        }
				
				if (null != btnOK)
				{
					// With a No button present, OK shows the POPUP_YES text; otherwise it shows
					// POPUP_OK.
					if (null != btnNo)
					{
				        btnOK.Text = TextManager.GetText("POPUP_YES");
					}
					else
					{
						btnOK.Text = TextManager.GetText("POPUP_OK");
					}
				}
					
		        if (null != btnCancel)
		        {
		            btnCancel.Text = TextManager.GetText("POPUP_CANCEL");				
				}
			}
		}
	}
}
