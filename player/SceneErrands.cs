// The start's scene table: the old GUI's diary (the errands page and the reward popups) of the
// castle, the boutique and the rooms, opened by the diary button of the top-left buttons; children
// named as the code finds them.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the top-left diary button and the diary popup, all under one object on the Diary
	/// layer: the errands page and the errand, narrative and video-fail reward containers hang off
	/// it, and DiaryPages then adds the remaining pages to the diary container.
	/// </summary>
	static void Diary()
	{
		// The entry is a factory, so its SpriteText is built only when called; it is registered
		// before the errands page and the narrative reward look up Scenes/pfbTextLine below.
		Host.Prefabs["Scenes/pfbTextLine"] = () => Add<SpriteText>("pfbTextLine", null).gameObject;

		GuiButtonsTopLeft top = Add<GuiButtonsTopLeft>("GuiButtonsTopLeft", null);
		top.btnDiary = EzBtn(top.gameObject, "btnDiary", top, "OnOpenDiaryEvent").gameObject;
		top.btnDiary.AddComponent<TransformPulse>().m_Transform = top.btnDiary.transform;

		PopupDiary diary = Add<PopupDiary>("PopupDiary", null);
		GameObject d = diary.gameObject;
		d.layer = LayerMask.NameToLayer("Diary");
		// Its camera is on only while the diary is open (other popups wait for it).
		Camera cam = Cam("CameraDiary", null, d);
		// The mask reads d.layer after it was set to Diary, so this camera draws only the diary's
		// objects; read before that line, the layer would still be 0 and the mask would be the
		// default layer's.
		cam.cullingMask = 1 << d.layer;
		cam.gameObject.SetActive(false);
		diary.containerDiary = Go("containerDiary", d);
		GameObject c = diary.containerDiary;
		// Closing the diary goes through the same handler as a tap outside its panel.
		EzBtn(c, "btnCloseDiary", diary, "OnTapOutsidePanelEvent");
		diary.btnBlockInputRear = Go("btnBlockInputRear", d);
		diary.btnBlockInputFront = Go("btnBlockInputFront", d);
		diary.popupErrands = Errands(c);
		// The component and its GameObject are both kept, and they refer to the same page.
		diary.guiErrands = diary.popupErrands.gameObject;

		PopupErrandReward reward = Add<PopupErrandReward>("containerErrandReward", d);
		diary.containerErrandReward = reward.gameObject;
		diary.popupErrandReward = reward;
		// The errand reward passes its own title and message names; the narrative reward below
		// passes txtTitle and txtErrandMsgDummy instead.
		Rewards(reward.gameObject, "txtTitleYouGotIt", "txtErrandMsg");
		EzBtn(reward.gameObject, "btnCollectReward", reward, "OnCompleteErrandEvent");

		PopupNarrativeReward story = Add<PopupNarrativeReward>("containerNarrativeReward", d);
		diary.containerNarrativeReward = story.gameObject;
		diary.popupNarrativeReward = story;
		GameObject s = story.gameObject;
		Rewards(s, "txtTitle", "txtErrandMsgDummy");
		Add<PackedSprite>("sprIconTreasure", s);
		Add<SpriteText>("txtTrophyMsg", s);
		Add<EMS_UIScrollList>("scrollListMsg", s);
		story.pfbNarrativeMsgItem = Asset("Scenes/pfbTextLine");
		story.panelWithTreasure = Go("panelWithTreasure", s);
		story.panelWithoutTreasure = Go("panelWithoutTreasure", s);
		EzBtn(s, "btnCollectStory", story, "OnCompleteErrandEvent");

		diary.popupVideoFail = Add<PopupVideoFail>("containerVideoFail", d);
		diary.containerVideoFail = diary.popupVideoFail.gameObject;
		DiaryPages(diary, c);
	}

	// The reward panels' icon and texts.
	static void Rewards(GameObject p, string title, string message)
	{
		// Only the title and message names differ between the panels; the currency icon and the
		// two reward texts are the same on each.
		Add<PackedSprite>("sprIconCurrency", p);
		foreach (string t in new string[] { title, message, "txtRewardCurrency", "txtRewardExperience" })
			Add<SpriteText>(t, p);
	}

	// The errands page: the list, a narrative errand's picture, story and goals, and its buttons.
	static PopupErrands Errands(GameObject parent)
	{
		PopupErrands p = Add<PopupErrands>("guiErrands", parent, false);
		GameObject e = p.gameObject;
		// The row prefab is made on the Diary layer, and ErrandRow fills in its children.
		p.pfbErrandListItem = Row("pfbErrandListItem", "Diary", ErrandRow);
		p.pfbDescriptionListItem = Asset("Scenes/pfbTextLine");
		p.btnResetErrands = EzBtn(e, "btnResetErrands", p, "OnResetPlayerDataEvent").gameObject;
		p.txtResetErrands = Add<SpriteText>("txtResetErrands", e).gameObject;
		EzBtn(e, "btnGo", p, "OnViewErrandDataEvent");
		EzBtn(e, "btnPlayVideo", p, "OnPlayVideoEvent");
		Add<SpriteText>("txtDescription", Go("ErrandStory", e));
		GameObject el = Go("ErrandElements", e);
		Add<EMS_UIScrollList>("scrollListDescription", el);
		Add<SimpleSprite>("sprNarrativeImage", el);
		Add<SpriteText>("txtTitle", el);
		Add<SpriteText>("txtDescriptionDummy", el).maxWidth = 40f;
		EzBtn(el, "btnCompleteErrand", p, "OnCompleteErrandEvent");
		EzBtn(el, "btnCloseErrand", p, "OnCloseErrandEvent");
		foreach (string t in new string[] { "txtRewardInGame", "txtRewardPremium", "txtRewardExperience" })
			Add<SpriteText>(t, el);
		GameObject cond = Go("ConditionsElements", el);
		for (int i = 1; i <= 3; i++)
		{
			// Each condition button carries the zero-based index i - 1, so btnCondition01Target
			// gives 0 and btnCondition03Target gives 2, though the names count from 01.
			EzBtn(cond, "btnCondition0" + i + "Target", p, "OnGoToConditionEvent", i - 1);
			Add<PackedSprite>("sprCondition0" + i + "Target", cond);
			Add<SimpleSprite>("sprCondition0" + i + "Item", cond);
			// The txtState text sits under its state icon rather than directly under the
			// conditions.
			Add<SpriteText>("txtState", Add<PackedSprite>("sprStateIcon0" + i, cond).gameObject);
			Add<SpriteText>("txtCondition0" + i, cond);
			Add<SpriteText>("txtCondition0" + i + "Quantity", cond);
		}
		Go("CompletedElements", el);
		Add<SimpleSprite>("sprNarrativeBg", e);
		Add<EMS_UIScrollList>("scrollListErrands", e);
		return p;
	}

	// One row of the errand list: its panels, icons and texts beside the Manager that fills them; a
	// tap selects it.
	static void ErrandRow(GameObject r)
	{
		// The Manager is added first because btnErrand below sends its tap to it.
		ScrollListErrandItem m = Add<ScrollListErrandItem>("Manager", r);
		EzBtn(r, "btnErrand", m, "OnErrandSelectedEvent");
		foreach (string b in new string[] { "bgPanelBlueLearning", "bgPanelGreenCrafting", "bgPanelPinkFashion", "bgPanelYellowNarrative" })
			Go(b, r);
		GameObject icon = Add<PackedSprite>("sprIconCharacterBg", r).gameObject;
		Add<PackedSprite>("sprIconCharacter", icon);
		Add<SimpleSprite>("sprIconItem", icon);
		Add<PackedSprite>("sprIconCurrency", r);
		Add<SpriteText>("txtState", Add<PackedSprite>("sprStateIcon", r).gameObject);
		foreach (string t in new string[] { "txtErrandTitle", "txtErrandDescription", "txtRewardCurrency", "txtRewardExperience" })
			Add<SpriteText>(t, r);
	}
}
