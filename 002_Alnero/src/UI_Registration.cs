/*
 * Runs the registration popup, which offers two routes. Page 1 lists the names from
 * CastleManager.PreviousPlayers, then new-player rows up to three in total; picking a name
 * re-registers it and downloads its data, and Update finishes once PlayerManager and ErrandManager
 * have both loaded that data. Page 2 takes a new name and a power; Confirm registers the name,
 * then the badge for that power, and saves both on success. Each server step subscribes its
 * handlers before the call and removes them on either outcome, while isPreviousNameBlocked and
 * isTestingInternet block repeat requests while one is pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UI_Registration : MonoBehaviour
{
    private List<GameObject> m_scrollListItems = new List<GameObject>();
    public GameObject m_Page1;
    public GameObject m_Page2;
    public GameObject m_PlayerListPanel;
    public GameObject m_NewFairyPrefab;
    public GameObject m_SelectFairyPrefab;
    public GameObject m_Separator;
    public UIButton m_ConfirmButton;
    /// <summary>
    /// Set while a previous-name reclaim is running so further picks are ignored; each failure path
    /// clears it, and it stays set after success.
    /// </summary>
    private bool isPreviousNameBlocked;
    /// <summary>
    /// These two flags and isOkToReloadAlfea are set in OnDownloadPlayerDataSuccessEvent and read
    /// by the next Update.
    /// </summary>
    private bool isErrandManagerDataLoaded;
    private bool isPlayerManagerDataLoaded;
    private bool isOkToReloadAlfea;
    /// <summary>
    /// -1 means no power has been picked, which keeps Confirm disabled; the power buttons set 2 to
    /// 7.
    /// </summary>
    private int m_selectedPower = -1;
    private string m_newName = string.Empty;
    private bool m_confirmPressed;
    /// <summary>
    /// Set from ConfirmPressed until the registration reply or a badge failure; while set,
    /// ConfirmPressed returns early and checkConfirm keeps the button disabled.
    /// </summary>
    private bool isTestingInternet;

    void Start()
    {
        this.clearItems();
        this.checkConfirm();
        List<string> prev_players = CastleManager.instance.PreviousPlayers;
        // With no previous players there are three new-player rows; otherwise previous players
        // come first and new rows fill up to three.
        int num_new_players = 3;
        int nextDisplacement = 0;
        // Each row is placed heightOfItems below the one before, starting at zero.
        int heightOfItems = this.m_SelectFairyPrefab.GetComponent<UISprite>().height;
        if ((prev_players != null) && (prev_players.Count > 0))
        {
            for (int i = 0; i < prev_players.Count; i++)
            {
                GameObject newItem = (GameObject) UnityEngine.Object.Instantiate(this.m_SelectFairyPrefab);
                newItem.transform.parent = this.m_PlayerListPanel.transform;
                newItem.transform.localScale = Vector3.one;
                newItem.transform.localPosition = (Vector3.up * nextDisplacement);
                string playerName = prev_players[i];
                newItem.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = playerName;
                // playerName is declared inside the loop, so each button's closure captures its
                // own name.
                EventDelegate.Set(newItem.GetComponent<UIButton>().onClick, () => this.oldPlayerPicked(playerName));
                // Separators are placed half a row above the current row, using integer division:
                // with height 100, row 1 sits at -100 and its separator at -50.
                if (i > 0)
                {
                    GameObject separator = (GameObject) UnityEngine.Object.Instantiate(this.m_Separator);
                    separator.transform.parent = this.m_PlayerListPanel.transform;
                    separator.transform.localScale = Vector3.one;
                    separator.transform.localPosition = (Vector3.up * (nextDisplacement + (heightOfItems / 2)));
                }
                nextDisplacement -= heightOfItems;
            }
            // Example with two previous players: max(3 - 2, 0) = 1 new row at -200; j starts again
            // at zero, so that row gets no separator above it.
            num_new_players = Math.Max(3 - prev_players.Count, 0);
        }
        for (int j = 0; j < num_new_players; j++)
        {
            GameObject newItem = (GameObject) UnityEngine.Object.Instantiate(this.m_NewFairyPrefab);
            newItem.transform.parent = this.m_PlayerListPanel.transform;
            newItem.transform.localScale = Vector3.one;
            newItem.transform.localPosition = (Vector3.up * nextDisplacement);
            if (j > 0)
            {
                GameObject separator = (GameObject) UnityEngine.Object.Instantiate(this.m_Separator);
                separator.transform.parent = this.m_PlayerListPanel.transform;
                separator.transform.localScale = Vector3.one;
                separator.transform.localPosition = (Vector3.up * (nextDisplacement + (heightOfItems / 2)));
            }
            nextDisplacement -= heightOfItems;
        }
        this.m_PlayerListPanel.GetComponent<UIScrollView>().ResetPosition();
    }

    private void OnDisable()
    {
        ServerManager.ReRegistrationSuccessEvent -= new Action(this.OnReRegistrationSuccessEvent);
        ServerManager.ReRegistrationFailEvent -= new Action<string>(this.OnReRegistrationFailEvent);
    }

    /// <summary>
    /// The reclaim chain runs from here to ReRegisterPlayerName, then OnReRegistrationSuccessEvent,
    /// then LoadPlayerData, then OnDownloadPlayerDataSuccessEvent, and ends in Update.
    /// </summary>
    private void oldPlayerPicked(string playerName)
    {
        if (!this.isPreviousNameBlocked)
        {
            this.isPreviousNameBlocked = true;
            ServerManager.ReRegistrationSuccessEvent += new Action(this.OnReRegistrationSuccessEvent);
            ServerManager.ReRegistrationFailEvent += new Action<string>(this.OnReRegistrationFailEvent);
            ServerManager.instance.ReRegisterPlayerName(playerName);
        }
    }

    private void OnReRegistrationSuccessEvent()
    {
        ServerManager.ReRegistrationSuccessEvent -= new Action(this.OnReRegistrationSuccessEvent);
        ServerManager.ReRegistrationFailEvent -= new Action<string>(this.OnReRegistrationFailEvent);
        ServerManager.DownloadPlayerDataSuccessEvent += new Action(this.OnDownloadPlayerDataSuccessEvent);
        ServerManager.DownloadPlayerDataFailEvent += new Action(this.OnDownloadPlayerDataFailEvent);
        ServerManager.instance.LoadPlayerData();
    }

    private void OnReRegistrationFailEvent(string error)
    {
        ServerManager.ReRegistrationSuccessEvent -= new Action(this.OnReRegistrationSuccessEvent);
        ServerManager.ReRegistrationFailEvent -= new Action<string>(this.OnReRegistrationFailEvent);
        Utils.DebugLog("OnReRegistrationFailEvent: Fail: " + error);
        Utils.showMessage(base.gameObject, string.Empty, TextManager.GetText("POPUP_PREVIOUS_PLAYER_FAIL"));
        this.isPreviousNameBlocked = false;
    }

    private void OnDownloadPlayerDataSuccessEvent()
    {
        ServerManager.DownloadPlayerDataSuccessEvent -= new Action(this.OnDownloadPlayerDataSuccessEvent);
        ServerManager.DownloadPlayerDataFailEvent -= new Action(this.OnDownloadPlayerDataFailEvent);
        // The final step is left to Update on the next frame, which hides the popup only if both
        // local loads below return true.
        this.isOkToReloadAlfea = true;
        // The success popup shows before the local loads run; if either load fails, Update then
        // shows the failure popup.
        Utils.showMessage(GameObject.Find("UI Root"), string.Empty, TextManager.GetText("POPUP_PREVIOUS_PLAYER_DATA_SUCCESS"));
        this.isPlayerManagerDataLoaded = PlayerManager.LoadPlayerData();
        this.isErrandManagerDataLoaded = ErrandManager.LoadPlayerData();
        GoogleAnalytics.LogEvent("Game", "Reclaim", "Success", 0);
    }

    private void OnDownloadPlayerDataFailEvent()
    {
        ServerManager.DownloadPlayerDataSuccessEvent -= new Action(this.OnDownloadPlayerDataSuccessEvent);
        ServerManager.DownloadPlayerDataFailEvent -= new Action(this.OnDownloadPlayerDataFailEvent);
        Utils.showMessage(GameObject.Find("UI Root"), string.Empty, TextManager.GetText("POPUP_PREVIOUS_PLAYER_DATA_FAIL"));
        this.isPreviousNameBlocked = false;
        GoogleAnalytics.LogEvent("Game", "Reclaim", "Failure", 0);
    }

    public void sklpToPage2()
    {
        this.m_Page1.SetActive(false);
        this.m_Page2.SetActive(true);
    }

    private void clearItems()
    {
        for (int i = 0; i < this.m_scrollListItems.Count; i++)
        {
            UnityEngine.Object.Destroy(this.m_scrollListItems[i]);
        }
        this.m_scrollListItems.Clear();
        this.m_PlayerListPanel.GetComponent<UIScrollView>().ResetPosition();
    }

    private void Update()
    {
        // The flag is used once; both loads must succeed to play the sound, hide the popup and
        // call OnPopupCancelEvent, and otherwise the failure is shown and another name can be
        // picked.
        if (this.isOkToReloadAlfea)
        {
            this.isOkToReloadAlfea = false;
            if (this.isPlayerManagerDataLoaded && this.isErrandManagerDataLoaded)
            {
                if (null != SoundFXManager.instance)
                {
                    SoundFXManager.instance.PlaySound("LoginSuccess", 1f);
                }
                base.gameObject.SetActive(false);
                CastleManager.instance.OnPopupCancelEvent();
            }
            else
            {
                Utils.showMessage(GameObject.Find("UI Root"), string.Empty, TextManager.GetText("POPUP_PREVIOUS_PLAYER_DATA_FAIL"));
                this.isPreviousNameBlocked = false;
            }
        }
    }

    public void NewPlayerPressed()
    {
        this.m_Page1.SetActive(false);
        this.m_Page2.SetActive(true);
        // Besides switching to page 2, this sends CastleManager its OK event.
        CastleManager.instance.OnPopupOkEvent();
    }

    public void ConfirmPressed()
    {
        if (this.isTestingInternet)
        {
            return;
        }
        // The name and power are written to PlayerPrefs first, and later steps read them back from
        // there rather than from the fields.
        PlayerPrefs.SetString("PlayerName", this.m_newName);
        PlayerPrefs.SetInt("PlayerHouse", this.m_selectedPower);
        ServerManager.RegistrationSuccessEvent += new Action(this.OnRegistrationSuccessEvent);
        ServerManager.RegistrationFailEvent += new Action<string>(this.OnRegistrationFailEvent);
        ServerManager.instance.RegisterPlayerName(PlayerPrefs.GetString("PlayerName"));
        if (null != SoundFXManager.instance)
        {
            SoundFXManager.instance.PlaySound("Ok", 1f);
        }
        // Set after the request is sent; the checkConfirm that follows then disables the button
        // until a reply arrives.
        this.isTestingInternet = true;
        this.checkConfirm();
    }

    public void PowerSelected()
    {
        // Button names map to powers: btnFire 2, btnLight 3, btnLife 4, btnMusic 5, btnAir 6,
        // btnTechno 7; any other name keeps the previous choice.
        switch (UIButton.current.name)
        {
            case "btnFire":
                this.m_selectedPower = 2;
                break;

            case "btnLight":
                this.m_selectedPower = 3;
                break;

            case "btnLife":
                this.m_selectedPower = 4;
                break;

            case "btnMusic":
                this.m_selectedPower = 5;
                break;

            case "btnAir":
                this.m_selectedPower = 6;
                break;

            case "btnTechno":
                this.m_selectedPower = 7;
                break;
        }
        this.checkConfirm();
    }

    public void tiNameChanged()
    {
        this.m_newName = UIInput.current.label.text;
        this.checkConfirm();
    }

    public void checkConfirm()
    {
        // The name must be at least three characters long and a power must be picked, with no
        // registration pending.
        if ((this.m_newName.Length > 2) && ((this.m_selectedPower > -1) && !this.isTestingInternet))
        {
            this.m_ConfirmButton.SetState(UIButtonColor.State.Normal, true);
            this.m_ConfirmButton.enabled = true;
        }
        else
        {
            this.m_ConfirmButton.SetState(UIButtonColor.State.Disabled, true);
            this.m_ConfirmButton.enabled = false;
        }
    }

    private void OnRegistrationSuccessEvent()
    {
        ServerManager.RegistrationSuccessEvent -= new Action(this.OnRegistrationSuccessEvent);
        ServerManager.RegistrationFailEvent -= new Action<string>(this.OnRegistrationFailEvent);
        Utils.showMessage(GameObject.Find("UI Root"), string.Empty, TextManager.GetText("POPUP_NAME_REGISTERED"));
        ServerManager.ChangeBadgeSuccessEvent += new Action(this.OnChangeBadgeSuccessEvent);
        ServerManager.ChangeBadgeFailEvent += new Action<string>(this.OnChangeBadgeFailEvent);
        // A false return means no badge event will come, so the failure handler is called directly
        // to remove the badge handlers and show the error.
        if (!ServerManager.instance.RegisterPlayerBadge(PlayerPrefs.GetInt("PlayerHouse")))
        {
            Debug.LogWarning("Player house registration failed - player not yet registered.");
            this.OnChangeBadgeFailEvent(TextManager.GetText("POPUP_BADGE_ERROR"));
        }
        // Cleared once the name is registered; the button state is not refreshed here.
        this.isTestingInternet = false;
    }

    private void OnRegistrationFailEvent(string error)
    {
        // FORBIDDEN and any unmatched error both show POPUP_NAME_ERROR, while an error containing
        // UNAVAILABLE is used itself as the text key.
        if (error == "FORBIDDEN")
        {
            Utils.showMessage(GameObject.Find("UI Root"), string.Empty, TextManager.GetText("POPUP_NAME_ERROR"));
        }
        else if (error.Contains("UNAVAILABLE"))
        {
            Utils.showMessage(GameObject.Find("UI Root"), string.Empty, TextManager.GetText(error));
        }
        else
        {
            Utils.showMessage(GameObject.Find("UI Root"), string.Empty, TextManager.GetText("POPUP_NAME_ERROR"));
        }
        ServerManager.RegistrationSuccessEvent -= new Action(this.OnRegistrationSuccessEvent);
        ServerManager.RegistrationFailEvent -= new Action<string>(this.OnRegistrationFailEvent);
        this.isTestingInternet = false;
        this.checkConfirm();
    }

    /// <summary>
    /// The badge is accepted: the name and house from PlayerPrefs are saved into PlayerManager,
    /// then CastleManager gets the OK event and the popup hides.
    /// </summary>
    private void OnChangeBadgeSuccessEvent()
    {
        ServerManager.ChangeBadgeSuccessEvent -= new Action(this.OnChangeBadgeSuccessEvent);
        ServerManager.ChangeBadgeFailEvent -= new Action<string>(this.OnChangeBadgeFailEvent);
        PlayerManager.SaveNameAndHouse(PlayerPrefs.GetString("PlayerName"), PlayerPrefs.GetInt("PlayerHouse"));
        if (null != SoundFXManager.instance)
        {
            SoundFXManager.instance.PlaySound("LoginSuccess", 1f);
        }
        CastleManager.instance.OnPopupOkEvent();
        base.gameObject.SetActive(false);
    }

    private void OnChangeBadgeFailEvent(string error)
    {
        ServerManager.ChangeBadgeSuccessEvent -= new Action(this.OnChangeBadgeSuccessEvent);
        ServerManager.ChangeBadgeFailEvent -= new Action<string>(this.OnChangeBadgeFailEvent);
        Utils.showMessage(GameObject.Find("UI Root"), string.Empty, TextManager.GetText("POPUP_BADGE_ERROR"));
        Utils.DebugLog("PopupSelectHouse->OnChangeBadgeFailEvent: " + error);
        // On a badge failure the stored house is reset to 2, the value btnFire sets; checkConfirm
        // then enables Confirm again if the inputs are still valid.
        PlayerPrefs.SetInt("PlayerHouse", 2);
        this.isTestingInternet = false;
        this.checkConfirm();
    }
}
