/*
 * Lets the player pick a previously used name from a scroll list, reclaim it on the server, then
 * download and load that player's saved data. OnEnable builds the list from CastleManager's
 * PreviousPlayers, and tapping an item stores its name. The overridden OnCancelEvent starts the
 * reclaim by sending a re-registration request. Its success triggers a data download, and download
 * success loads the PlayerManager and ErrandManager data. A flag then lets Update close the popup
 * or report failure. Each server handler unsubscribes itself, and isPreviousNameBlocked plus the
 * disabled list stop a second request from starting while one is pending.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupPreviousPlayers : PopupMessagePanel
{
    /// <summary>
    /// Name sent for re-registration; it stays empty until a list item is tapped and is reset on
    /// each OnEnable.
    /// </summary>
    private string currentName = string.Empty;
    private List<string> players = new List<string>(32);
    public UIScrollList scrollListPlayers;
    public GameObject pfbPreviousPlayerItem;

    public GameObject sprLoadingIcon;

    /// <summary>
    /// Set while a reclaim request is pending; every failure path clears it and re-enables the
    /// list.
    /// </summary>
    private bool isPreviousNameBlocked = false;
    /// <summary>
    /// Set by download success and consumed once by Update.
    /// </summary>
    private bool isOkToReloadAlfea = false;
    private bool isPlayerManagerDataLoaded = false;
    private bool isErrandManagerDataLoaded = false;

	public override void OnOkEvent()
    {
		if(null != SoundFXManager.instance)
		{
			SoundFXManager.instance.PlaySound("Ok");
		}
		
		base.OnOkEvent();
    }

    public override void OnCancelEvent()
    {
        if (isPreviousNameBlocked)
        {
            return;
        }
        // The handlers are subscribed before ReRegisterPlayerName is called, so a reply raised
        // during that call is still received.
        scrollListPlayers.controlIsEnabled = false;
        isPreviousNameBlocked = true;
        ServerManager.ReRegistrationSuccessEvent += OnReRegistrationSuccessEvent;
        ServerManager.ReRegistrationFailEvent += OnReRegistrationFailEvent;
        ServerManager.instance.ReRegisterPlayerName(currentName);
        sprLoadingIcon.SetActive(true);
        SetMessage(TextManager.GetText("POPUP_REG_PREVIOUS_PLAYER"));
		
		if(null != SoundFXManager.instance)
		{
			SoundFXManager.instance.PlaySound("LoginDetails");
		}
    }

    /// <summary>
    /// Resets the popup each time it is shown, so a failed or finished attempt leaves no stale name
    /// or lock behind.
    /// </summary>
    public override void OnEnable()
    {
        sprLoadingIcon.SetActive(false);
        players = new List<string>();
        currentName = string.Empty;
        isPreviousNameBlocked = false;
        SetMessage(TextManager.GetText("POPUP_PLAY_PREVIOUS_PLAYER"));
        scrollListPlayers.controlIsEnabled = true;
        BuildScrollListPlayers();
    }

    private void BuildScrollListPlayers()
    {
        scrollListPlayers.gameObject.SetActive(true);
        scrollListPlayers.ClearList(true);
        UIListItemContainer listItem = null;
        UIRadioBtn btn = null;
        bool isItemActive = false;

        players = CastleManager.instance.PreviousPlayers;
        if (players != null && players.Count > 0)
        {
            for (int iPlayer = 0; iPlayer < players.Count; iPlayer++)
            {
                listItem = scrollListPlayers.CreateItem(pfbPreviousPlayerItem) as UIListItemContainer;
                // The item is activated briefly so GetComponentInChildren, which skips inactive
                // objects by default, finds the radio button; its prior state is restored
                // afterwards.
                isItemActive = listItem.gameObject.activeSelf;
                listItem.gameObject.SetActive(true);
                btn = listItem.GetComponentInChildren<UIRadioBtn>();
                btn.methodToInvoke = "OnPreviousPlayerSelected";
                btn.scriptWithMethodToInvoke = this;
                // The loop index goes back to OnPreviousPlayerSelected as its argument and matches
                // the item's position in the scroll list.
                btn.invokationParameter1 = iPlayer;
                btn.Text = players[iPlayer];
                listItem.gameObject.SetActive(isItemActive);
            }
        }
    }

    /// <summary>
    /// Reads the name back from the button text of the item at index i, and ignores taps while a
    /// request is pending.
    /// </summary>
    private void OnPreviousPlayerSelected(int i)
    {
        if (!isPreviousNameBlocked)
        {
            UIListItemContainer item = scrollListPlayers.GetItem(i) as UIListItemContainer;
            Utils.DebugLog(item.gameObject.GetComponentInChildren<UIRadioBtn>().Text);
            currentName = item.gameObject.GetComponentInChildren<UIRadioBtn>().Text;
        }
    }

    private void OnReRegistrationSuccessEvent()
    {
        // Each handler removes both handlers of its pair, so later re-registration results do not
        // reach this popup.
        ServerManager.ReRegistrationSuccessEvent -= OnReRegistrationSuccessEvent;
        ServerManager.ReRegistrationFailEvent -= OnReRegistrationFailEvent;
        ServerManager.DownloadPlayerDataSuccessEvent    += OnDownloadPlayerDataSuccessEvent;
        ServerManager.DownloadPlayerDataFailEvent       += OnDownloadPlayerDataFailEvent;
        ServerManager.instance.LoadPlayerData();
        SetMessage(TextManager.GetText("POPUP_LOADING_PLAYER_DATA"));
    }

    private void OnReRegistrationFailEvent(string error)
    {
        ServerManager.ReRegistrationSuccessEvent -= OnReRegistrationSuccessEvent;
        ServerManager.ReRegistrationFailEvent -= OnReRegistrationFailEvent;
        Utils.DebugLog("OnReRegistrationFailEvent: Fail: " + error);
        sprLoadingIcon.SetActive(false);
        SetMessage(TextManager.GetText("POPUP_PREVIOUS_PLAYER_FAIL"));
        isPreviousNameBlocked = false;
        scrollListPlayers.controlIsEnabled = true;
    }

    private void OnDownloadPlayerDataSuccessEvent()
    {
        ServerManager.DownloadPlayerDataSuccessEvent    -= OnDownloadPlayerDataSuccessEvent;
        ServerManager.DownloadPlayerDataFailEvent       -= OnDownloadPlayerDataFailEvent;
        isOkToReloadAlfea = true;
        sprLoadingIcon.SetActive(true);
        SetMessage(TextManager.GetText("POPUP_PREVIOUS_PLAYER_DATA_SUCCESS"));
        // Both loads must report true for Update to close the popup; either false shows the
        // failure message.
        isPlayerManagerDataLoaded = PlayerManager.LoadPlayerData();
        isErrandManagerDataLoaded = ErrandManager.LoadPlayerData();
		GoogleAnalytics.LogEvent("Game", "Reclaim", "Success", 0);
    }

    private void OnDownloadPlayerDataFailEvent()
    {
        ServerManager.DownloadPlayerDataSuccessEvent    -= OnDownloadPlayerDataSuccessEvent;
        ServerManager.DownloadPlayerDataFailEvent       -= OnDownloadPlayerDataFailEvent;
        SetMessage(TextManager.GetText("POPUP_PREVIOUS_PLAYER_DATA_FAIL"));
        isPreviousNameBlocked = false;
        scrollListPlayers.controlIsEnabled = true;
		GoogleAnalytics.LogEvent("Game", "Reclaim", "Failure", 0);
    }

    /// <summary>
    /// Applies the download outcome on the next frame. On success it closes through the base
    /// OnCancelEvent, because this class's override would send another re-registration instead.
    /// </summary>
    void Update()
    {
        if (isOkToReloadAlfea)
        {
            isOkToReloadAlfea = false;
            if (isPlayerManagerDataLoaded && isErrandManagerDataLoaded)
            {
				if(null != SoundFXManager.instance)
				{
					SoundFXManager.instance.PlaySound("LoginSuccess");
				}
						
                base.OnCancelEvent();
            }
            else
            {
                sprLoadingIcon.SetActive(false);
                SetMessage(TextManager.GetText("POPUP_PREVIOUS_PLAYER_DATA_FAIL"));
                isPreviousNameBlocked = false;
                scrollListPlayers.controlIsEnabled = true;
            }
        }
    }
}
