/*
 * Fills the errand reward panel from ErrandManager data for one errand id and plays a random
 * cheer. Collecting the reward reports the errand as completed to ErrandManager and raises the
 * static ErrandCollected event, which PopupDiary uses to close. Show must run before
 * OnCompleteErrandEvent so that currentErrandId is set.
 */
using UnityEngine;

public class PopupErrandReward : MonoBehaviour
{
	public static event System.Action ErrandCollected;
	
	public static PopupErrandReward instance = null;
	
	private PackedSprite sprIconCurrency;
	private SpriteText txtYouGotItMsg;
	private SpriteText txtErrandCompletedMsg;
	private SpriteText txtRewardCurrency;
	private SpriteText txtRewardExperience;
	
	private string currentErrandId = string.Empty;
	
	public void Show(string errandId)
	{
		currentErrandId = errandId;
		
		//show what the player got off finishing the errand		
		ErrandData errand = ErrandManager.GetErrandData(currentErrandId);

		txtYouGotItMsg.Text = TextManager.GetText("POPUP_YOU_GOT_IT") + " " + PlayerManager.Name + "!";
		
		string errandMsg = TextManager.GetText(errand.textClosing);
		errandMsg = errandMsg.Replace("(Player)", PlayerManager.Name);
		txtErrandCompletedMsg.Text = errandMsg;
		
		txtRewardExperience.Text = errand.rewardExperience.ToString();
		
		// Frame 0 of the icon stands for in-game currency; when that reward is zero or less, the
		// premium amount and frame 1 are shown instead.
		sprIconCurrency.PlayAnim(0);
		if (0 < errand.rewardInGameCurrency)
		{
			txtRewardCurrency.Text = errand.rewardInGameCurrency.ToString();
		}
		else
		{
			txtRewardCurrency.Text = errand.rewardPremiumCurrency.ToString();
			sprIconCurrency.PlayAnim(1);
		}
		
		if (null != SoundFXManager.instance)
		{
			// The int overload excludes 1000, so val is 0 to 999: 667–999 plays FairyYeah, 334–666
			// FairyAwesome and 0–333 FairyNice.
			int val = Random.Range(0, 1000);
			if (666 < val)
			{
				SoundFXManager.instance.PlaySound("FairyYeah", 1f);
			}
			else if (333 < val)
			{
				SoundFXManager.instance.PlaySound("FairyAwesome", 1f);
			}
			else
			{
				SoundFXManager.instance.PlaySound("FairyNice", 1f);
			}
		}
	}
	
	private void Awake()
	{
		instance = this;
		
		GameObject go = gameObject;
		
		// Child names must match exactly; a missing child makes GetComponent run on null and
		// throw.
		sprIconCurrency = go.transform.FindChild("sprIconCurrency").GetComponent<PackedSprite>();
		txtYouGotItMsg = go.transform.FindChild("txtTitleYouGotIt").GetComponent<SpriteText>();
		txtErrandCompletedMsg = go.transform.FindChild("txtErrandMsg").GetComponent<SpriteText>();
		txtRewardCurrency = go.transform.FindChild("txtRewardCurrency").GetComponent<SpriteText>();
		txtRewardExperience = go.transform.FindChild("txtRewardExperience").GetComponent<SpriteText>();
	}
	
	/// <summary>
	/// Returns at once, so tapping outside does not dismiss the reward panel.
	/// </summary>
	private void OnTapOutsidePanelEvent()
	{
		return; //do nothing
	}

	private void OnCompleteErrandEvent()
	{
		// Uses the id stored by the most recent Show call.
		ErrandManager.OnErrandCompletedEvent(currentErrandId);
		
		if (null != ErrandCollected)
		{
			ErrandCollected();
		}

		if (null != SoundFXManager.instance)
		{
			SoundFXManager.instance.PlaySound("OpenErrandCompletePopup", 1f);
		}
	}
}
