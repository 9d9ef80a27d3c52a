/*
 * Builds a friend message in three choices (pet, icon, message), each read from the clicked
 * button's name. checkComplete swaps the receiver panel for the send panel once all three are set.
 * sendMessage requires Setup to have supplied the recipient. It blocks repeat sends until a
 * success or failure event clears the flag, then returns to the screen chosen in Setup. Nothing
 * resets the choices, so they carry over to the next time the page opens.
 */
using UnityEngine;
using System;

public class UI_CreateMail : MonoBehaviour, IMenuTabPage {
	
	/// <summary>
	/// -1 means not chosen yet; checkComplete needs all three to be 0 or more.
	/// </summary>
	private int m_selectedPet = -1;
	private int m_iconNo = -1;
	private int m_messageNo = -1;
	
    private UIWidget m_pageWidget;
    private UI_Menu.MenuState m_currentOpenState;
    private float m_openTransition;

    public enum BackScreen
    {
        Mail,
        FriendProfile
    }
    private BackScreen m_backScreen;
    private UIFriendSummary m_friendSummary;

	
	public UILabel m_Receiver;
    public GameObject m_pnlReceiver;
    public GameObject m_pnlSendMessage;
	
	public GameObject m_KikoIconsPanel;
	public GameObject m_MillyIconsPanel;
	public GameObject m_CocoIconsPanel;

	public GameObject m_MessageTypesPanel;

    public UIButton m_FriendButton;
    public GameObject m_MainMailPage;

    private bool isMessagingBlocked = false;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void selectPet(GameObject button)
	{
		Utils.DebugLog("selected pet " + button);
		// Drops the first three characters of the button name, so "btnKiko" gives "Kiko". An
		// unmatched name leaves the panels and pet unchanged, but the icon is still reset below.
		switch (button.name.Substring(3))
		{
			case "Kiko":
				m_KikoIconsPanel.SetActive(true);
		        m_MillyIconsPanel.SetActive(false);
		        m_CocoIconsPanel.SetActive(false);
				m_selectedPet = 0;
				break;
			case "Milly":
				m_KikoIconsPanel.SetActive(false);
		        m_MillyIconsPanel.SetActive(true);
		        m_CocoIconsPanel.SetActive(false);
				m_selectedPet = 1;
				break;
			case "Coco":
				m_KikoIconsPanel.SetActive(false);
		        m_MillyIconsPanel.SetActive(false);
		        m_CocoIconsPanel.SetActive(true);
				m_selectedPet = 2;
				break;
		}
		// Icons belong to one pet's panel, so switching pet clears the earlier icon choice.
		m_iconNo = -1;
		checkComplete();
	}
	
	public void selectIcon(GameObject button)
	{
		Utils.DebugLog("selected icon "+ button);
		m_MessageTypesPanel.SetActive(true);
		// Takes the part after the first underscore as the number, so a button named "Icon_3"
		// gives 3. A name with no underscore throws IndexOutOfRangeException.
		m_iconNo = int.Parse(button.name.Split('_')[1]);
		checkComplete();
	}
	
	public void selectMessage(GameObject button)
	{
		Utils.DebugLog("selected message "+ button);
		m_messageNo = int.Parse(button.name.Split('_')[1]);
		checkComplete();
	}
	
	private void checkComplete()
	{
		if (m_selectedPet > -1 && m_iconNo > -1 && m_messageNo > -1)
        {
            m_pnlReceiver.SetActive(false);
            m_pnlSendMessage.SetActive(true);
		}
        else
        {
            m_pnlReceiver.SetActive(true);
            m_pnlSendMessage.SetActive(false);
		}
	}
	
	public void sendMessage()
	{
        // Set below and cleared only by the success or failure handler, so taps made while a send
        // is pending do nothing.
        if (isMessagingBlocked)
        {
            return;
        }
        // With no ServerManager, nothing is sent and the flag stays clear, but the sound below
        // still plays.
        if (ServerManager.instance != null)
		{
            isMessagingBlocked = true;
            ServerManager.SendMessageSuccessEvent += OnSendMessageSuccessEvent;
            ServerManager.SendMessageFailEvent += OnSendMessageFailEvent;

            Utils.DebugLog("fs=" + m_friendSummary);
            // m_friendSummary must already be set by Setup. The message number is padded to two
            // digits, so 4 becomes "MSG_FRIEND_04" and 12 stays "MSG_FRIEND_12".
            ServerManager.instance.SendMessageToFriend(m_friendSummary.Uid, m_selectedPet, m_iconNo, "MSG_FRIEND_" + m_messageNo.ToString().PadLeft(2, '0'));
        }
        if (null != SoundFXManager.instance)
        {
            SoundFXManager.instance.PlaySound("Ok", 1.0f);
        }
	}

    private void OnSendMessageSuccessEvent()
    {
        ServerManager.SendMessageSuccessEvent -= OnSendMessageSuccessEvent;
        ServerManager.SendMessageFailEvent -= OnSendMessageFailEvent;

		Utils.DebugLog("OnSendMessageSuccessEvent: " + m_messageNo);
		GoogleAnalytics.LogEvent("Social", "Message", string.Empty, 0);
        isMessagingBlocked = false;
        // Leaves the page before the sent-message counter increases.
        backPressed();
        PlayerManager.NumMessagesSent++;
    }

    private void OnSendMessageFailEvent(string error)
    {
        ServerManager.SendMessageSuccessEvent -= OnSendMessageSuccessEvent;
        ServerManager.SendMessageFailEvent -= OnSendMessageFailEvent;
		if(PopupMyClub.instance != null)
		{
			PopupMyClub.instance.SetLoadingIconState(false, Vector3.zero);
		}
		Utils.DebugLog("OnSendMessageFailEvent: " + error);
        isMessagingBlocked = false;
		Utils.showMessage(gameObject, string.Empty, TextManager.GetText("POPUP_SEND_MSG_FAIL")); 
    }

    /// <summary>
    /// Must run before sendMessage, which reads m_friendSummary.Uid.
    /// </summary>
    public void Setup(UIFriendSummary friendSummary, BackScreen backScreen)
    {
        m_backScreen = backScreen;
        m_friendSummary = friendSummary;
        m_Receiver.text = m_friendSummary.Nik;
    }

    public void backPressed()
    {
        switch (m_backScreen)
        {
            case BackScreen.FriendProfile:
                // Re-triggers the friend button's OnClick handlers so the profile is shown again,
                // as well as the main mail page.
                m_FriendButton.SendMessage("OnClick");
                m_MainMailPage.SetActive(true);
                break;
            case BackScreen.Mail:
                m_MainMailPage.SetActive(true);
                break;
        }
        gameObject.SetActive(false);
    }

    public UI_Menu.MenuState CurrentOpenState
    {
        get { return m_currentOpenState; }
    }

    public void SetOpenState(UI_Menu.MenuState newState)
    {
        if (m_pageWidget == null)
        {
            m_pageWidget = gameObject.GetComponent<UIWidget>();
        }

        MenuTabStatics.ChangeState(this, newState, ref m_currentOpenState, ref m_pageWidget, ref m_openTransition);
    }

    public void UpdateOpenState()
    {
        MenuTabStatics.UpdateOpenState(this, ref m_currentOpenState, ref m_pageWidget, ref m_openTransition);
    }

    public GameObject PageObject
    {
        get { return gameObject; }
    }
}
