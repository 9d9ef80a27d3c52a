/*
 * Runs a two-step server exchange from a popup: OK registers the stored player name, and a
 * successful registration then requests the stored house badge. Both steps share one countdown,
 * and if it runs out Update drops all four server event subscriptions and shows a no-internet
 * message. While a request is pending, isTestingInternet makes OK and Cancel do nothing. On the
 * first frame after OnEnable, Update shows the house animation and label. Only a badge success
 * saves name and house and closes the popup through base OnOkEvent; failures leave it open with an
 * error message.
 */
using System;
using UnityEngine;


/**
 * Class responsible to register player name to server through a popup.
 */
public class PopupNameRegister : PopupMessagePanel
{
	
	/// <summary>
	/// Seconds allowed for the registration and badge requests together before Update gives up.
	/// </summary>
	private const float TIME_OUT_DURATION = 30.0f;


    public GameObject pfbLoadingIndicator;
    public PackedSprite sprFairyHouse;
	public SpriteText txtFairyHouse;
    /// <summary>
    /// Cleared in OnEnable so Update refreshes the house badge once each time the popup is shown.
    /// </summary>
    private bool isBadgeUpdated = false;
    /// <summary>
    /// True while a server request is pending; Update counts the timer down only while it is set.
    /// </summary>
    private bool isTestingInternet = false;

    private float timer;
    

    /**
	 * Overriding (obscuring) default behavior. 
	 * */
    public override void OnOkEvent()
    {
        // Ignoring a repeated tap keeps the handlers from being subscribed twice and a second
        // registration from starting.
        if (isTestingInternet) return;

        // These handlers are removed again by whichever comes first: success, failure or the
        // timeout in Update.
        ServerManager.RegistrationSuccessEvent += OnRegistrationSuccessEvent;
		ServerManager.RegistrationFailEvent += OnRegistrationFailEvent;

        // Start registration...
        ServerManager.instance.RegisterPlayerName(PlayerPrefs.GetString("PlayerName"));

        SetMessage(TextManager.GetText("POPUP_REGISTERING_NAME"));
		if (null != SoundFXManager.instance) {
			SoundFXManager.instance.PlaySound("Ok");
		}
        // Arms the timeout in Update and locks OK and Cancel until a handler or the timeout clears
        // it.
        isTestingInternet = true;
        timer = TIME_OUT_DURATION;

        
		// Turn ON sand clock ticking.
		pfbLoadingIndicator.SetActive(true);
    }

	/*
	 * Return to name screen.
	 */
	public override void OnCancelEvent()
	{
        // Cancel is also ignored while a request is pending.
        if (isTestingInternet) return;

        // Resets the name to the localized default and the house to 2 before CastleManager returns
        // to name entry.
        PlayerPrefs.SetString("PlayerName", TextManager.GetText("POPUP_PLAYER"));
		PlayerPrefs.SetInt("PlayerHouse", 2);
		CastleManager.instance.OnReEnterNameEvent();
		if (null != SoundFXManager.instance) {
			SoundFXManager.instance.PlaySound("Back");
		}
		base.OnCancelEvent();
	}
    
	/*
	 * Initialize popup
	 * */
    void OnEnable()
    {
        pfbLoadingIndicator.SetActive(false);

        // The stored name sits between two localized fragments.
        SetMessage(TextManager.GetText("POPUP_TAP_OK_FAIRY_NAME") + " " + PlayerPrefs.GetString("PlayerName") + ", " + TextManager.GetText("POPUP_TAP_OK_FAIRY_HOUSE"));
        isBadgeUpdated = false;
        isTestingInternet = false;
    }

    void Update()
    {
        if (!isBadgeUpdated)
        {
            isBadgeUpdated = true;
            // The animation index equals the house number; the switch labels only houses 2 to 7,
            // and any other value leaves the label text unchanged.
            sprFairyHouse.PlayAnim(PlayerPrefs.GetInt("PlayerHouse"));
			switch (PlayerPrefs.GetInt("PlayerHouse")) {
			case 2:
				txtFairyHouse.Text = TextManager.GetText("POPUP_FIRE");
					break;
			case 3:
                    txtFairyHouse.Text = TextManager.GetText("POPUP_LIGHT");
                    break;
			case 4:
                    txtFairyHouse.Text = TextManager.GetText("POPUP_LIFE");
					break;
			case 5:
                    txtFairyHouse.Text = TextManager.GetText("POPUP_MORPHIX");
                    break;
			case 6:
                    txtFairyHouse.Text = TextManager.GetText("POPUP_AIR");
					break;
			case 7:
                    txtFairyHouse.Text = TextManager.GetText("POPUP_MAGITECH");
					break;
			}
        }

        // At 60 frames per second each frame removes about 0.0167 s, so 30 s runs out after about
        // 1800 frames.
        if (isTestingInternet && timer > 0)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                // All four handlers are removed because the timeout can hit during either step;
                // removing a handler that was never added does nothing.
                ServerManager.RegistrationSuccessEvent -= OnRegistrationSuccessEvent;
                ServerManager.RegistrationFailEvent -= OnRegistrationFailEvent;
                ServerManager.ChangeBadgeSuccessEvent -= OnChangeBadgeSuccessEvent;
                ServerManager.ChangeBadgeFailEvent -= OnChangeBadgeFailEvent;
                SetMessage(TextManager.GetText("ERROR_NO_INTERNET_EXTENDED"));
                pfbLoadingIndicator.SetActive(false);
                isTestingInternet = false;
            }
        }
    }
	
	/*
	 * Handler for success event received from server.
	 */
	void OnRegistrationSuccessEvent()
	{
		// Registration handlers go before the badge handlers are added, so later events reach only
		// the step in progress.
		ServerManager.RegistrationSuccessEvent -= OnRegistrationSuccessEvent;
		ServerManager.RegistrationFailEvent -= OnRegistrationFailEvent;
        SetMessage(TextManager.GetText("POPUP_NAME_REGISTERED"));
        ServerManager.ChangeBadgeSuccessEvent += OnChangeBadgeSuccessEvent;
        ServerManager.ChangeBadgeFailEvent += OnChangeBadgeFailEvent;
        // The timer is reset before the badge request, so the timeout also covers it and OK and
        // Cancel stay ignored while it is pending.
        timer = TIME_OUT_DURATION;

        // A false return is handled as an immediate badge failure, which clears the pending flag
        // and resets the house.
        if (!ServerManager.instance.RegisterPlayerBadge(PlayerPrefs.GetInt("PlayerHouse")))
        {
            UnityEngine.Debug.LogWarning("Player house registration failed - player not yet registered.");
            OnChangeBadgeFailEvent(TextManager.GetText("POPUP_BADGE_ERROR"));
        }
    }

	/*
	 * Handler for fail event received from server.
	 */
	void OnRegistrationFailEvent(string error)
	{
		pfbLoadingIndicator.SetActive(false);
		// FORBIDDEN and unknown errors both show POPUP_NAME_ERROR; an error containing UNAVAILABLE
		// is used directly as a text key.
		if (error == "FORBIDDEN") {
            SetMessage (TextManager.GetText ("POPUP_NAME_ERROR"));
		} else if (error.Contains("UNAVAILABLE")) {
			SetMessage(TextManager.GetText (error));
		} else {
            SetMessage(TextManager.GetText("POPUP_NAME_ERROR"));
		}

		ServerManager.RegistrationSuccessEvent -= OnRegistrationSuccessEvent;
		ServerManager.RegistrationFailEvent -= OnRegistrationFailEvent;
        // Clearing the flag lets the player tap OK again, which restarts the timer.
        isTestingInternet = false;
    }


    void OnChangeBadgeSuccessEvent()
    {
		pfbLoadingIndicator.SetActive(false);
		ServerManager.ChangeBadgeSuccessEvent -= OnChangeBadgeSuccessEvent;
        ServerManager.ChangeBadgeFailEvent -= OnChangeBadgeFailEvent;
        // Only this path saves name and house and closes the popup.
        PlayerManager.SaveNameAndHouse(PlayerPrefs.GetString("PlayerName"), PlayerPrefs.GetInt("PlayerHouse"));
        if (null != SoundFXManager.instance) {
            SoundFXManager.instance.PlaySound ("LoginSuccess");
        }
        isTestingInternet = false;
		base.OnOkEvent();
    }

    void OnChangeBadgeFailEvent(string error)
    {
		pfbLoadingIndicator.SetActive(false);
		ServerManager.ChangeBadgeSuccessEvent -= OnChangeBadgeSuccessEvent;
		ServerManager.ChangeBadgeFailEvent -= OnChangeBadgeFailEvent;
		SetMessage(TextManager.GetText("POPUP_BADGE_ERROR"));
		Utils.DebugLog("PopupSelectHouse->OnChangeBadgeFailEvent: " + error);
		// The house falls back to 2, but the badge shown stays as it was until OnEnable clears
		// isBadgeUpdated.
		PlayerPrefs.SetInt("PlayerHouse", 2);
        isTestingInternet = false;
    }
}
