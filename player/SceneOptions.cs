// The start's scene table: the old GUI's options popup (options, news with its links, credits, beta
// crew and coupon pages) of the castle and the boutique, opened by the currency bar's options
// button; in the rooms the room editor's prefab of it, opened from Kiko's news popup.
using UnityEngine;

public static partial class Scenes
{
	// The popup on the options layer (PopupOptions finds its GuiElements); list rows are prefabs,
	// the text ones with a line of text.
	static GameObject OptionsPopup()
	{
		PopupOptions p = Prefabs.EzPopup<PopupOptions>("PopupOptions", "Options", out GameObject gui);
		p.fadePanel = Go("fadePanel", p.gameObject, false);
		p.togglesPages = Radios(gui, 40, p, "rBtnOptions:OptionsSelected", "rBtnNews:NewsSelected", "rBtnCredits:CreditsSelected", "rBtnBetaCrew:BetaCrewSelected");
		p.txtVersion = Add<SpriteText>("txtVersion", gui);
		EzBtn(gui, "btnCloseOptions", p, "OnTapOutsidePanelEvent");

		GameObject o = p.pageOptions = Go("pageOptions", gui);
		p.toggleMusicOnOff = Add<UIStateToggleBtn>("tglMusic", o);
		p.toggleSoundFXOnOff = Add<UIStateToggleBtn>("tglSoundFX", o);
		foreach (UIStateToggleBtn t in new UIStateToggleBtn[] { p.toggleMusicOnOff, p.toggleSoundFXOnOff })
		{
			t.scriptWithMethodToInvoke = p;
			t.methodToInvoke = t == p.toggleMusicOnOff ? "OnMusicTogglePressed" : "OnSoundFXTogglePressed";
		}
		p.togglesPopupSpeed = Radios(o, 41, p, "rBtnSpeedSlow:OnPopupSpeedToggleSlow", "rBtnSpeedMedium:OnPopupSpeedToggleMedium", "rBtnSpeedFast:OnPopupSpeedToggleFast");
		p.togglesPopupPos = Radios(o, 42, p, "rBtnPosLeft:OnPopupPosToggleLeft", "rBtnPosTop:OnPopupPosToggleTop");
		p.couponCodesBtn = EzBtn(o, "btnCouponCodes", p, "OnCouponCodesPressed").gameObject;
		EzBtn(o, "btnPrivacy", p, "OnPrivacyButtonPressed");

		p.pageCredits = Go("pageCredits", gui);
		p.scrollListCredits = Add<UIScrollList>("scrollListCredits", p.pageCredits);
		p.pageBetaCrew = Go("pageBetaCrew", gui);
		p.scrollListBetaCrew = Add<UIScrollList>("scrollListBetaCrew", p.pageBetaCrew);
		EzBtn(p.pageBetaCrew, "btnBetaNext", p, "BetaListSelected");

		GameObject n = p.pageNews = Go("pageNews", gui);
		p.txtDescription = Add<SpriteText>("txtDescription", n);
		p.txtNewsHeadline = Add<SpriteText>("txtNewsHeadline", n);
		p.txtNewsStory = Add<SpriteText>("txtNewsStory", n);
		p.sprNewsImage = Add<SimpleSprite>("sprNewsImage", n);
		p.scrollListNews = Add<UIScrollList>("scrollListNews", n);
		p.btnFacebook = EzBtn(n, "btnFacebook", p, "OnFacebookVKEvent").gameObject;
		p.btnVK = EzBtn(n, "btnVK", p, "OnFacebookVKEvent").gameObject;
		foreach (string link in new string[] { "btnClubSite:OnWinxClubEvent", "btnInstagram:OnInstagramEvent", "btnTwitter:OnTwitterEvent", "btnYouTube:OnYouTubeEvent",
			"btnGooglePlus:OnGooglePlusEvent", "btnMoreGames:OnMoreGamesEvent", "btnRateGame:OnRateGameEvent" })
			EzBtn(n, link.Split(':')[0], p, link.Split(':')[1]);

		GameObject c = p.pageCouponCodes = Go("pageCouponCodes", gui);
		p.txtfieldEnterCode = Add<UITextField>("txtfieldEnterCode", c);
		p.txtfieldEnterCode.scriptWithMethodToInvoke = p;
		p.txtfieldEnterCode.methodToInvoke = "OnTextfieldCommitEvent";
		EzBtn(c, "btnSubmitCoupon", p, "OnSubmitCouponCode");
		p.sprRewardIcon = Add<PackedSprite>("sprRewardIcon", c);
		p.txtErrorMsg = Add<SpriteText>("txtErrorMsg", c);
		p.txtReward = Add<SpriteText>("txtReward", c);

		System.Action<GameObject> line = r => Add<SpriteText>("txtLine", r), none = r => { };
		p.pfbScrollItemLargeText = Row("pfbScrollItemLargeText", "Options", line);
		p.pfbScrollItemMediumText = Row("pfbScrollItemMediumText", "Options", line);
		p.pfbScrollItemBetaParagraph = Row("pfbScrollItemBetaParagraph", "Options", line);
		p.pfbScrollItemEmptyLine = Row("pfbScrollItemEmptyLine", "Options", none);
		p.pfbScrollItemAlneroLogo = Row("pfbScrollItemAlneroLogo", "Options", none);
		p.pfbScrollItemMelteDorLogo = Row("pfbScrollItemMelteDorLogo", "Options", none);
		return p.gameObject;
	}

	// Radio buttons of one group, each "name:method" of the popup.
	static UIRadioBtn[] Radios(GameObject parent, int group, MonoBehaviour target, params string[] buttons)
	{
		UIRadioBtn[] r = new UIRadioBtn[buttons.Length];
		for (int i = 0; i < r.Length; i++)
		{
			string[] w = buttons[i].Split(':');
			r[i] = EzRadio(parent, w[0], group, target, w[1]);
		}
		return r;
	}

	// In the rooms: the room editor's options prefab (Kiko's news popup opens it on the news page).
	static void RoomOptions(RoomEditor re)
	{
		Host.Prefabs["Scenes/pfbPopupOptions"] = OptionsPopup;
		re.m_pfbOptionsPopup = Asset("Scenes/pfbPopupOptions");
	}
}
