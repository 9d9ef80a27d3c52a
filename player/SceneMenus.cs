// The start's scene table: the old GUI's menus of the castle, the boutique and the rooms: the
// top-left buttons (diary, and the menu roll-out with the club, dorm, boutique and castle), the club
// popup, the currency bar's room-info button and the intro panels it opens.
using UnityEngine;

public static partial class Scenes
{
	// In MainMenu and AvatarCreator: the diary, the top-left buttons, the club and the intro panels
	// under the popup manager.
	static void Menus(PopupManager pm)
	{
		Diary();
		TopLeft(null);
		MyClub("GUI");
		IntroPanels(pm);
	}

	// In the rooms: the go-to buttons call the room editor (as its GUI set-up retargets them); it
	// makes the club popup from a prefab, on the layer its UI mask lets through.
	static void RoomMenus(RoomEditor re)
	{
		Diary();
		TopLeft(re);
		Host.Prefabs["Scenes/pfbPopupMyClub"] = () => MyClub("MyClub");
		re.m_pfbMyClubPopup = Asset("Scenes/pfbPopupMyClub");
	}

	// Completes the top-left buttons Diary() made with the menu roll-out and the buttons in it.
	static void TopLeft(MonoBehaviour goTo)
	{
		GuiButtonsTopLeft top = GameObject.Find("GuiButtonsTopLeft").GetComponent<GuiButtonsTopLeft>();
		EzBtn(top.gameObject, "btnMenuRollout", top, "OnOpenMenuEvent");
		top.menuRollout = Go("menuRollout", top.gameObject);
		GameObject m = top.menuBtnContainer = Go("menuBtnContainer", top.menuRollout);
		EzBtn(m, "btnMyClub", top, "OnGoToClubEvent");
		if (goTo == null)
			goTo = top;
		EzBtn(m, "btnToDorm", goTo, "OnGoToDormEvent");
		EzBtn(m, "btnToBoutique", goTo, "OnGoToBoutiqueEvent");
		EzBtn(m, "btnToCastle", goTo, "OnGoToCastleEvent");
	}

	// The currency bar's options button with the options popup, its room-info button (hidden until
	// the scene shows it), its level-up button (shown while a level-up is ready), and the Alfea and
	// boutique intros it opens: panels under the popup manager's parent, brought in by their names;
	// OK steps or closes them.
	static void IntroPanels(PopupManager pm)
	{
		GuiConstantsCurrency bar = Add<GuiConstantsCurrency>("GuiConstantsCurrency", null);
		bar.btnRoomInfo = EzBtn(bar.gameObject, "btnRoomInfo", bar, "OnOpenRoomInfoEvent").gameObject;
		bar.btnLevelUp = EzBtn(bar.gameObject, "btnLevelUp", bar, "OnLevelUpLevelEvent").gameObject;
		EzBtn(bar.gameObject, "btnOptions", bar, "OnOpenOptionsEvent");
		OptionsPopup();
		UIPanelManager panels = pm.popupParentObject.AddComponent<UIPanelManager>();
		pm.popupAlfeaIntro = Add<PopupAlfeaIntro>("popup", Go("pfbPopupAlfeaIntro", pm.popupParentObject, false));
		pm.popupBoutiqueIntro = Add<PopupBoutiqueIntro>("popup", Go("pfbPopupBoutiqueRoomIntro", pm.popupParentObject, false));
		foreach (PopupMessagePanel p in new PopupMessagePanel[] { pm.popupAlfeaIntro, pm.popupBoutiqueIntro })
		{
			p.popupPanelManager = panels;
			p.btnOK = EzBtn(p.gameObject, "btnIntroOK", p, "OnOkEvent");
		}
	}
}
