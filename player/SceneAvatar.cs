// The start's scene table: AvatarCreator, the boutique (the player's fairy, its camera and input,
// the appearance and clothes panels, the old GUI's sliding panel), the customise panel the dorm uses
// too, and the old GUI's buy popup.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static void AvatarCreator()
	{
		Managers();
		Go("Characters");
		// The camera and its target points sit on a pivot, which turns to orbit the fairy.
		GameObject pivot = Go("CameraPivot");
		Camera main = Cam("Main Camera", "MainCamera", pivot);
		CameraAvatar cam = main.gameObject.AddComponent<CameraAvatar>();
		cam.targetCamera = Pos(Go("targetCamera", pivot), 0f, 1.2f, -3f).transform;
		cam.targetCameraNormal = Pos(Go("targetCameraNormal", pivot), 0f, 1.2f, -3f).transform;
		cam.targetCameraZoomedOut = Pos(Go("targetCameraZoomedOut", pivot), 0f, 1.2f, -5f).transform;
		Cam("GuiCamera", "GuiCamera").cullingMask = 1 << LayerMask.NameToLayer("GUI");
		Add<InputManagerAvatar>("InputManager", null);
		Add<ResourcesAvatar>("ResourcesAvatar", null);
		Add<GuiSpeechBubbles>("GuiSpeechBubbles", null).pfbSpeechBubble = Asset("Scenes/pfbSpeechBubbleCastle").transform;
		// Stella, whose head the chat bubbles come from.
		NewCharacter stella = Add<NewCharacter>("Stella", null);
		stella.head = Go("head", stella.gameObject).transform;

		// AvatarManager is internal to the game's assembly: set up by its field names.
		Component am = Go("AvatarManager").AddComponent(typeof(FairyAvatar).Assembly.GetType("AvatarManager"));
		FairyAvatarTemplates templates = Add<FairyAvatarTemplates>("FairyTemplates", null);
		templates.fairyTemplates = new List<FairyAvatar> { Asset("Prefabs/pfbFairy09").GetComponent<FairyAvatar>() };
		am.GetType().GetField("fairyTemplates").SetValue(am, templates);

		GameObject root = UiRoot();
		UI_Hud hud = Hud(root);
		CustomisePanel(root, "pnlAppearance", "Appearance", hud, UI_CustomisePanel.ShopType.Appearance, UI_CustomisePanel.StartPosition.Left, main);
		am.GetType().GetField("m_outfitsPanel").SetValue(am, CustomisePanel(root, "pnlClothes", "Customisation", hud, UI_CustomisePanel.ShopType.Clothes, UI_CustomisePanel.StartPosition.Right, main));

		// The old GUI's boutique: the sliding panel (category list and item strip) on the holder it
		// moves, the background and camera-turn buttons, and the buy popup.
		GameObject holder = Go("SlidingMenu");
		holder.layer = LayerMask.NameToLayer("GUI");
		SlidingMenuAvatar menu = Add<SlidingMenuAvatar>("SlidingMenuAvatar", holder);
		menu.categoryPicker = Add<EMS_UIScrollList>("CategoryList", holder);
		menu.itemPicker = Add<EMS_UIScrollList>("ItemList", holder);
		menu.btnBgMainScreen = EzBtn(holder, "btnBgMainScreen", menu, "DelayedOpenCloseMenu");
		EzBtn(holder, "btnRotateLeft", menu, "OnRotateLeftEvent");
		EzBtn(holder, "btnRotateRight", menu, "OnRotateRightEvent");
		menu.sprHighlightLevelUp = Go("sprHighlightLevelUp", holder);
		foreach (System.Reflection.FieldInfo f in typeof(SlidingMenuAvatar).GetFields())
			if (f.Name.StartsWith("pfbRBtnCategory"))
				f.SetValue(menu, Asset("Scenes/" + f.Name));
		menu.pfbBtnAvatarItem = Asset("Scenes/pfbBtnAvatarItem");
		BuyItemPopup();
		// A popup manager for the intro panels (no registration here).
		PopupManager pm = Add<PopupManager>("PopupManager", null);
		pm.popupParentObject = Go("Popups");
		pm.m_popupRegistration = Add<UI_Registration>("pnlRegistration", null, false);
		Menus(pm);
	}

	// The old GUI's popup to buy an item or show a locked pack's level: its three containers with
	// the children it finds by name; buy, no and the tap outside.
	internal static PopupBuyItem BuyItemPopup()
	{
		PopupBuyItem p = Add<PopupBuyItem>("PopupBuyItem", null);
		p.gameObject.layer = LayerMask.NameToLayer("GUI");
		GameObject buy = Go("ContainerBuyItem", p.gameObject);
		EzBtn(buy, "btnBgBuyItem", p, "OnTapOutsidePanelEvent");
		Add<SimpleSprite>("sprBgItemIcon", buy);
		Add<SpriteText>("txtCurrencyInGame", buy);
		p.txtMessage = Add<SpriteText>("txtMessage", buy);
		p.btnBuy = EzBtn(buy, "btnBuy", p, "OnInGamePurchaseEvent").gameObject;
		p.btnNo = EzBtn(buy, "btnNo", p, "OnTapOutsidePanelEvent").gameObject;
		GameObject avatar = Go("ContainerAvatarPack", p.gameObject);
		Add<SimpleSprite>("sprAvatar", avatar);
		Add<SpriteText>("txtMessage02", avatar);
		Add<SpriteText>("txtFairyLevel", avatar);
		GameObject dorm = Go("ContainerDormPack", p.gameObject);
		Add<SimpleSprite>("sprDorm", dorm);
		Add<SpriteText>("txtMessage01", dorm);
		Add<SpriteText>("txtFairyLevel", dorm);
		return p;
	}

	// A customise panel: category tabs and item list on a sliding page, the open/close/shop-or-bag
	// buttons, the wrist choice (boutique) and the turn/box controls over the selected object (dorm).
	// Buttons are named after the panel's word, e.g. btnOpenCustomisation, btnCloseCustomisation.
	internal static UI_CustomisePanel CustomisePanel(GameObject root, string name, string word, UI_Hud hud, UI_CustomisePanel.ShopType type, UI_CustomisePanel.StartPosition start, Camera cam)
	{
		UI_CustomisePanel p = Add<UI_CustomisePanel>(name, root);
		GameObject go = p.gameObject;
		p.m_hudLink = hud;
		p.m_customiseCategory = type;
		p.m_startLocation = start;
		p.m_customiseCam = cam;
		p.m_btnOpen = Btn(go, "btnOpen" + word, p, "OpenBoutique");
		p.m_pageWidget = Add<UIWidget>("Page", go, false);
		GameObject page = p.m_pageWidget.gameObject;
		p.m_btnClose = Btn(page, "btnClose" + word, p, "CloseBoutique");
		p.m_btnToggleShop = Btn(page, "btnToggleShop" + word, p, "ToggleDisplay");
		p.m_imgBack = Add<UISprite>("imgBack", page);
		p.m_imgSelectedImage = Add<UISprite>("imgSelected", page);
		p.m_categoriesScroll = Scroll(page, "Categories");
		p.m_scrollCraftItems = Scroll(page, "Items");
		// A panel on the left mirrors the scroll bar's widgets too.
		UIProgressBar bar = p.m_scrollCraftItems.horizontalScrollBar = Add<UIProgressBar>("ScrollBar", page);
		bar.backgroundWidget = Add<UISprite>("Background", bar.gameObject);
		bar.foregroundWidget = Add<UISprite>("Foreground", bar.gameObject);
		p.m_pnlCraftItems = p.m_scrollCraftItems.panel;
		p.m_controlLeftRight = Add<UIWidget>("WristChoice", go);
		Btn(p.m_controlLeftRight.gameObject, "btnChoiceLeft", p, "ChoiceLeft");
		Btn(p.m_controlLeftRight.gameObject, "btnChoiceRight", p, "ChoiceRight");
		p.m_controlsWidget = Add<UIWidget>("ObjectControls", go);
		Btn(p.m_controlsWidget.gameObject, "btnTurnItem", p, "TurnCurrentItem");
		Btn(p.m_controlsWidget.gameObject, "btnBoxItem", p, "BoxCurrentItem");
		return p;
	}
}
