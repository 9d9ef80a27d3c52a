/*
 * Shows a no-internet message and, when OK is pressed, runs a server search for previous players
 * as a connection test. While the test runs, a loading indicator is shown and a 30-second timeout
 * counts down. OnOkEvent subscribes to the two static ServerManager events, and Update counts the
 * timer down. Whichever ends first (success, failure or timeout) unsubscribes both handlers and
 * clears the busy flag. Success and failure pass to the base OK handling and forward the result to
 * CastleManager. Timeout only restores the original message so the player can try again.
 */
using UnityEngine;

public class PopupRegisterNoInternet : PopupMessagePanel
{
	private const float TIME_OUT_DURATION = 30;
	public GameObject pfbLoadingIndicator;
	bool isTestingInternet = false;
	float timer = 0;
	public override void OnOkEvent()
	{
		// Repeated presses are ignored while a test runs, so the handlers are never subscribed
		// twice.
		if(isTestingInternet == true) return;
		isTestingInternet = true;
		timer = TIME_OUT_DURATION;
		ServerManager.SearchPreviousPlayersSuccessEvent += OnSearchPreviousPlayersSuccessEvent;
		ServerManager.SearchPreviousPlayersFailEvent += OnSearchPreviousPlayersFailEvent;
		ServerManager.instance.SearchForPreviousPlayers();
		SetMessage(TextManager.GetText("ERROR_CHECKING_INTERNET"));
		pfbLoadingIndicator.SetActive(true);
	}


	void OnEnable()
	{
		pfbLoadingIndicator.SetActive(false);
		SetMessage(TextManager.GetText("ERROR_NO_INTERNET_EXTENDED"));
	}


	void Update()
	{
		if(isTestingInternet == true && timer > 0)
		{
			timer -= Time.deltaTime;
			// On timeout the handlers are detached first, so a late server reply is ignored and
			// the popup stays open.
			if(timer <= 0)
			{
				ServerManager.SearchPreviousPlayersSuccessEvent -= OnSearchPreviousPlayersSuccessEvent;
				ServerManager.SearchPreviousPlayersFailEvent -= OnSearchPreviousPlayersFailEvent;
				SetMessage(TextManager.GetText("ERROR_NO_INTERNET_EXTENDED"));
				pfbLoadingIndicator.SetActive(false);
				isTestingInternet = false;
			}
		}
	}

	void OnSearchPreviousPlayersSuccessEvent(System.Collections.Generic.List<string> players)
	{
		pfbLoadingIndicator.SetActive(false);
		isTestingInternet = false;
		ServerManager.SearchPreviousPlayersSuccessEvent -= OnSearchPreviousPlayersSuccessEvent;
		ServerManager.SearchPreviousPlayersFailEvent -= OnSearchPreviousPlayersFailEvent;
		base.OnOkEvent();
		Utils.DebugLog("PopupRegisterNoInternet.OnSearchPreviousPlayersSuccessEvent event");
		CastleManager.instance.OnSearchPreviousPlayersSuccessEvent(players);
	}

	void OnSearchPreviousPlayersFailEvent(string error)
	{
		pfbLoadingIndicator.SetActive(false);
		isTestingInternet = false;
		ServerManager.SearchPreviousPlayersSuccessEvent -= OnSearchPreviousPlayersSuccessEvent;
		ServerManager.SearchPreviousPlayersFailEvent -= OnSearchPreviousPlayersFailEvent;
		base.OnOkEvent();
		Utils.DebugLog("PopupRegisterNoInternet.OnSearchPreviousPlayersFailEvent event");
		CastleManager.instance.OnSearchPreviousPlayersFailEvent(error);
	}
}
