// The start's scene table: AvatarCreator, the boutique (the player's fairy, its camera and input,
// the appearance and clothes panels), and the customise panel the dorm uses too.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static void AvatarCreator()
	{
		Managers();
		Go("Characters");
		// The camera sits on a pivot and follows its target points.
		GameObject pivot = Go("CameraPivot");
		Camera main = Cam("Main Camera", "MainCamera", pivot);
		CameraAvatar cam = main.gameObject.AddComponent<CameraAvatar>();
		cam.targetCamera = Pos(Go("targetCamera"), 0f, 1.2f, -3f).transform;
		cam.targetCameraNormal = Pos(Go("targetCameraNormal"), 0f, 1.2f, -3f).transform;
		cam.targetCameraZoomedOut = Pos(Go("targetCameraZoomedOut"), 0f, 1.2f, -5f).transform;
		Cam("GuiCamera", "GuiCamera").cullingMask = 1 << LayerMask.NameToLayer("GUI");
		Add<InputManagerAvatar>("InputManager", null);
		Add<ResourcesAvatar>("ResourcesAvatar", null);
		Add<GuiSpeechBubbles>("GuiSpeechBubbles", null).pfbSpeechBubble = Asset("Scenes/pfbSpeechBubbleCastle").transform;

		// AvatarManager is internal to the game's assembly: set up by its field names.
		Component am = Go("AvatarManager").AddComponent(typeof(FairyAvatar).Assembly.GetType("AvatarManager"));
		FairyAvatarTemplates templates = Add<FairyAvatarTemplates>("FairyTemplates", null);
		templates.fairyTemplates = new List<FairyAvatar> { Asset("Prefabs/pfbFairy09").GetComponent<FairyAvatar>() };
		am.GetType().GetField("fairyTemplates").SetValue(am, templates);

		GameObject root = UiRoot();
		UI_Hud hud = Hud(root);
		CustomisePanel(root, "pnlAppearance", "Appearance", hud, UI_CustomisePanel.ShopType.Appearance, UI_CustomisePanel.StartPosition.Left, main);
		am.GetType().GetField("m_outfitsPanel").SetValue(am, CustomisePanel(root, "pnlClothes", "Customisation", hud, UI_CustomisePanel.ShopType.Clothes, UI_CustomisePanel.StartPosition.Right, main));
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
