/*
 * Runs the add-friend popup. The typed name is checked locally, then the server is asked to find
 * that player, then to add them, and finally to notify them. Each server step attaches its success
 * and fail handlers just before its request, and whichever handler answers detaches both before
 * the next step starts. isAddingFriend blocks repeat submissions while a search or add is in
 * flight. Focus and commit callbacks on the text field unhook and rehook the Add button, so
 * committing the field is what submits the name.
 */
using UnityEngine;

public class PopupAddFriend : MonoBehaviour
{
    public UITextField txtfieldFriendName;

    public UIEZButton btnAdd;

    public SpriteText txtErrorMsg;

    private string currentName = string.Empty;

    /// <summary>
    /// True while a search or add request is pending or the panel is closing; OnAddFriendEvent
    /// ignores calls while it is set.
    /// </summary>
    private bool isAddingFriend;

    /// <summary>
    /// True from the first focus until commit, so later focus events don't clear the field again.
    /// </summary>
    private bool isTxtfieldFocused;

    private void OnEnable()
    {
        PopupMyClub.instance.SetLoadingIconState(false, Vector3.zero);
        txtfieldFriendName.SetFocusDelegate(FocusDelegate);
        // One-shot flag: when another screen set it to 1, the field is prefilled with the stored
        // name. It is reset to 0 below, so the next opening shows the placeholder text.
        if (PlayerPrefs.HasKey("SetAddFriendToLastSelected") && PlayerPrefs.GetInt("SetAddFriendToLastSelected") == 1)
        {
            txtfieldFriendName.Text = PlayerPrefs.GetString("LastSelectedFriendNik");
        }
        else
        {
            txtfieldFriendName.Text = TextManager.GetText("POPUP_FRIEND_NAME");
        }
        txtErrorMsg.Text = string.Empty;
        isAddingFriend = false;
        isTxtfieldFocused = false;
        PlayerPrefs.SetInt("SetAddFriendToLastSelected", 0);
    }

    private void OnReturnToPreviousPanel()
    {
        // Setting the busy flag here keeps a late Add tap from starting a request while the panel
        // switches away.
        isAddingFriend = true;
        PopupMyClub.instance.SetLoadingIconState(false, Vector3.zero);
        PopupMyClub.instance.OnShowFriendsListPanel();
        if (null != SoundFXManager.instance)
        {
            SoundFXManager.instance.PlaySound("Back");
        }
    }

    private void OnAddFriendEvent()
    {
        if (isAddingFriend)
        {
            return;
        }
        txtErrorMsg.Text = string.Empty;
        if (!OnSubmitNameEvent())
        {
            txtErrorMsg.SetColor(Color.red);
            txtErrorMsg.Text = TextManager.GetText("POPUP_NAME_ERROR");
            txtfieldFriendName.Text = TextManager.GetText("POPUP_FRIEND_NAME");
            return;
        }
        // The connectivity check is skipped in the editor and in the Windows web player.
        if (!Application.isEditor && Application.platform != RuntimePlatform.WindowsWebPlayer && Application.internetReachability == NetworkReachability.NotReachable)
        {
            txtErrorMsg.Text = TextManager.GetText("ERROR_NO_INTERNET");
            return;
        }
        // If ServerManager.instance is null, nothing happens and no message is shown. Handlers are
        // attached before SearchForFriend so that a reply raised during the call is still
        // received.
        if (null != ServerManager.instance)
        {
            if (null != SoundFXManager.instance)
            {
                SoundFXManager.instance.PlaySound("LoginDetails");
            }
            isAddingFriend = true;
            ServerManager.SearchForFriendSuccessEvent += OnSearchForFriendSuccessEvent;
            ServerManager.SearchForFriendFailEvent += OnSearchForFriendFailEvent;
            PopupMyClub.instance.SetLoadingIconState(true, new Vector3(395f, 99f, 0f));
            ServerManager.instance.SearchForFriend(txtfieldFriendName.Text);
        }
    }

    private void OnSearchForFriendSuccessEvent()
    {
        // Search handlers are detached and add handlers attached before AddNewFriend runs. A false
        // return detaches the add handlers again and shows the not-found message.
        ServerManager.SearchForFriendSuccessEvent -= OnSearchForFriendSuccessEvent;
        ServerManager.SearchForFriendFailEvent -= OnSearchForFriendFailEvent;
        Utils.DebugLog("OnSearchForFriendSuccessEvent");
        ServerManager.AddFriendSuccessEvent += OnAddFriendSuccessEvent;
        ServerManager.AddFriendFailEvent += OnAddFriendFailEvent;
        if (!ServerManager.instance.AddNewFriend())
        {
            isAddingFriend = false;
            ServerManager.AddFriendSuccessEvent -= OnAddFriendSuccessEvent;
            ServerManager.AddFriendFailEvent -= OnAddFriendFailEvent;
            PopupMyClub.instance.SetLoadingIconState(false, Vector3.zero);
            txtErrorMsg.SetColor(Color.red);
            txtErrorMsg.Text = TextManager.GetText("POPUP_FRIEND_NOT_FOUND");
        }
        else
        {
            // A true return leaves the loading icon on until an add handler answers; the friend
            // counter is raised here, before the add is confirmed.
            txtErrorMsg.SetColor(Color.green);
            txtErrorMsg.Text = TextManager.GetText("POPUP_FRIEND_FOUND") + " ...";
            PlayerManager.NumFriendsAddedToFriendList++;
        }
    }

    private void OnSearchForFriendFailEvent(string error)
    {
        isAddingFriend = false;
        PopupMyClub.instance.SetLoadingIconState(false, Vector3.zero);
        ServerManager.SearchForFriendSuccessEvent -= OnSearchForFriendSuccessEvent;
        ServerManager.SearchForFriendFailEvent -= OnSearchForFriendFailEvent;
        Utils.DebugLog("OnSearchForFriendListFailEvent: " + error);
        txtErrorMsg.SetColor(Color.red);
        // A missing connection gets its own message; any other error is logged to analytics and
        // shown as not found.
        if (error == "ERROR_NO_INTERNET")
        {
            txtErrorMsg.Text = TextManager.GetText("ERROR_NO_INTERNET");
            return;
        }
        GoogleAnalytics.LogEvent("Social", "Search");
        txtErrorMsg.Text = TextManager.GetText("POPUP_FRIEND_NOT_FOUND");
    }

    private void OnAddFriendSuccessEvent(string friendUID, int numGems)
    {
        isAddingFriend = false;
        ServerManager.AddFriendSuccessEvent -= OnAddFriendSuccessEvent;
        ServerManager.AddFriendFailEvent -= OnAddFriendFailEvent;
        // The popup closes right after sending the notification without waiting for it; its
        // handlers only detach themselves and log.
        ServerManager.AddedFriendNotificationSuccessEvent += OnAddedFriendNotificationSuccessEvent;
        ServerManager.AddedFriendNotificationFailEvent += OnAddedFriendNotificationFailEvent;
        ServerManager.instance.SendAddFriendNotification(friendUID);
        PlayerManager.AddPlayerMessage(friendUID, txtfieldFriendName.Text, eMessageType.FRIEND_ADDED, 0, 0, "POPUP_YOU_ADDED_THIS_FRIEND");
        PopupMyClub.instance.SetLoadingIconState(false, Vector3.zero);
        Utils.DebugLog("OnAddFriendSuccessEvent: " + txtfieldFriendName.Text);
        GoogleAnalytics.LogEvent("Social", "Friend");
        if (numGems > 0)
        {
            PlayerManager.AddPremiumCurrency(numGems);
        }
        OnReturnToPreviousPanel();
    }

    private void OnAddFriendFailEvent(string error)
    {
        isAddingFriend = false;
        ServerManager.AddFriendSuccessEvent -= OnAddFriendSuccessEvent;
        ServerManager.AddFriendFailEvent -= OnAddFriendFailEvent;
        PopupMyClub.instance.SetLoadingIconState(false, Vector3.zero);
        Utils.DebugLog("OnAddFriendFailEvent: " + error);
        txtErrorMsg.SetColor(Color.red);
        txtErrorMsg.Text = TextManager.GetText("POPUP_FRIEND_ADD_FAILED");
    }

    private void OnAddedFriendNotificationSuccessEvent()
    {
        ServerManager.AddedFriendNotificationSuccessEvent -= OnAddedFriendNotificationSuccessEvent;
        ServerManager.AddedFriendNotificationFailEvent -= OnAddedFriendNotificationFailEvent;
        Utils.DebugLog("OnAddedFriendNotificationSuccessEvent");
    }

    private void OnAddedFriendNotificationFailEvent()
    {
        ServerManager.AddedFriendNotificationSuccessEvent -= OnAddedFriendNotificationSuccessEvent;
        ServerManager.AddedFriendNotificationFailEvent -= OnAddedFriendNotificationFailEvent;
        Utils.DebugLog("OnAddedFriendNotificationFailEvent");
    }

    /// <summary>
    /// First focus clears the placeholder and the error, and unhooks the Add button so tapping it
    /// while typing does nothing.
    /// </summary>
    private void FocusDelegate(UITextField field)
    {
        if (!isTxtfieldFocused)
        {
            btnAdd.methodToInvoke = string.Empty;
            btnAdd.scriptWithMethodToInvoke = null;
            field.Text = string.Empty;
            txtErrorMsg.Text = string.Empty;
            isTxtfieldFocused = true;
        }
    }

    private void OnTextfieldCommitEvent()
    {
        if (isTxtfieldFocused)
        {
            isTxtfieldFocused = false;
            // DelayUnblockBtnInput runs 0.1 s later: it rehooks the Add button and submits the
            // name, so a commit alone sends the request.
            Invoke("DelayUnblockBtnInput", 0.1f);
        }
    }

    private void DelayUnblockBtnInput()
    {
        btnAdd.methodToInvoke = "OnAddFriendEvent";
        btnAdd.scriptWithMethodToInvoke = this;
        OnAddFriendEvent();
    }

    private bool OnSubmitNameEvent()
    {
        currentName = txtfieldFriendName.Text;
        string text = currentName.ToLower();
        // Rejects an empty name, a fixed set of words compared in lowercase, the player's own name
        // (compared with exact case), and anything the profanity filter flags.
        if (string.Empty == currentName || "friend name" == text || "aisha" == text || "bloom" == text || "dafne" == text || "faragonda" == text || "flora" == text || "griselda" == text || "musa" == text || "palladium" == text || "stella" == text || "tecna" == text || "wizgiz" == text || PlayerManager.Name == currentName || ProfanityFilter.DoesStringContainBadWords(currentName))
        {
            return false;
        }
        return true;
    }
}
