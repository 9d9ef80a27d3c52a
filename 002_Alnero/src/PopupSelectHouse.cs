/*
 * Lets the player choose a house, stored in PlayerPrefs under "PlayerHouse". Opening the popup
 * resets the radio group and saves 2 as the default. HouseSelected only updates the field, which
 * OK then writes out. Cancel clears the saved name, restores house 2 and asks CastleManager to
 * re-enter the name.
 */
using UnityEngine;

public class PopupSelectHouse : PopupMessagePanel
{
	public EMS_UIRadioBtn rBtnBloom;

	int playerBadge;


	public override void OnOkEvent()
	{
		PlayerPrefs.SetInt("PlayerHouse", playerBadge);
		if(null != SoundFXManager.instance) SoundFXManager.instance.PlaySound("LoginDetails", 1f);
		base.OnOkEvent();
	}

	public override void OnCancelEvent()
	{
		PlayerPrefs.SetString("PlayerName", string.Empty);
		PlayerPrefs.SetInt("PlayerHouse", 2);
		CastleManager.instance.OnReEnterNameEvent();
		if(null != SoundFXManager.instance) SoundFXManager.instance.PlaySound("Back", 1f);
		base.OnCancelEvent();
	}

	void OnEnable()
	{
		rBtnBloom.SetState(0);
		rBtnBloom.ResetRadioButtonsInGroup();
		playerBadge = 2;
		PlayerPrefs.SetInt("PlayerHouse", playerBadge);
		SetMessage(TextManager.GetText("POPUP_SELECT_HOUSE"));
	}


	void HouseSelected(int house) 
	{
		playerBadge = house;
		if(null != SoundFXManager.instance) SoundFXManager.instance.PlaySound("Ok", 1f);
	}
}
