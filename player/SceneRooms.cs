// The start's scene table: the rooms run by the room editor (dorms, Faragonda's office, the craft
// and learning rooms), the level-up ceremonies and the simulator room.
using System;
using UnityEngine;

public static partial class Scenes
{
	static void RegisterRooms()
	{
		const LevelObjectCatalogueSource none = LevelObjectCatalogueSource.None, craft = LevelObjectCatalogueSource.InventoryList, learn = LevelObjectCatalogueSource.SkillsList;
		Host.Scenes["Room_Dorm"] = () => Room("PlayerDorm", eAlfeaLocation.DORMITORY, LevelObjectCatalogueSource.BuiltInObjects, eInventoryItemType.NULL, Dorm);
		Host.Scenes["Room_Bloom"] = () => Room("BloomDorm", eAlfeaLocation.BLOOMS_DORMITORY, none, eInventoryItemType.NULL, Visit);
		Host.Scenes["Room_FriendsDorm"] = () => Room("FriendDorm", eAlfeaLocation.FRIENDS_DORMITORY, none, eInventoryItemType.NULL, Visit);
		Host.Scenes["Room_Faragonda"] = () => Room("FaragondaRoom", eAlfeaLocation.FARAGONDAS_OFFICE, none, eInventoryItemType.NULL, null);
		Host.Scenes["Room_Greenhouse"] = () => Room("PlayerGreenhouse", eAlfeaLocation.GREENHOUSE, craft, eInventoryItemType.HERB, CraftPanel);
		Host.Scenes["Room_Herbology"] = () => Room("Herbology", eAlfeaLocation.HERBOLOGY, learn, eInventoryItemType.HERB, CraftPanel);
		Host.Scenes["Room_PotionsLab"] = () => Room("PotionsLab", eAlfeaLocation.POTIONS_LAB, craft, eInventoryItemType.POTION, CraftPanel);
		Host.Scenes["Room_PalladiumLab"] = () => Room("PalladiumLab", eAlfeaLocation.PALLADIUM_LAB, learn, eInventoryItemType.POTION, CraftPanel);
		Host.Scenes["Room_ElementalSpells"] = () => Room("ElementalSpells", eAlfeaLocation.ELEMENTAL_SPELLS, craft, eInventoryItemType.SPELL, CraftPanel);
		Host.Scenes["Room_MagicArchive"] = () => Room("MagicArchive", eAlfeaLocation.MAGIC_ARCHIVE, learn, eInventoryItemType.SPELL, CraftPanel);
		Host.Scenes["Room_TecnaLab"] = () => Room("TecnaLab", eAlfeaLocation.TECNA_LAB, craft, eInventoryItemType.ARTIFACT, CraftPanel);
		Host.Scenes["Room_HistoryOfMagic"] = () => Room("HistoryOfMagic", eAlfeaLocation.HISTORY_OF_MAGIC, learn, eInventoryItemType.ARTIFACT, CraftPanel);
		Host.Scenes["Room_LevelUp"] = () => Ceremony(false);
		Host.Scenes["Room_BelievixCeremony"] = () => Ceremony(true);
		Host.Scenes["Room_BloomixCeremony"] = () => Ceremony(true);
		Host.Scenes["Room_SimulatorRoom"] = Simulator;
	}

	// A room: its info (layout and cutscene named roomName, Resources Levels/ and CutScenes/), the
	// object store, cameras, room editor with its popups, AI, path finder, the HUD.
	static void Room(string roomName, eAlfeaLocation location, LevelObjectCatalogueSource source, eInventoryItemType itemType, Action<GameObject, UI_Hud, RoomEditor> extra)
	{
		Managers();
		RoomInfo info = Add<RoomInfo>("RoomInfo", null);
		info.m_RoomName = roomName;
		// The player's dorm and the friend's (the layout downloaded as FriendDorm16) load locally.
		info.m_bAttemptLocalRoomLoad = location == eAlfeaLocation.DORMITORY || location == eAlfeaLocation.FRIENDS_DORMITORY;
		// The player's dorm always plays its fifth cutscene (RoomInfo), the other rooms their first.
		info.m_CutSceneNames = location == eAlfeaLocation.DORMITORY ? new string[] { roomName, roomName, roomName, roomName, roomName } : new string[] { roomName };
		info.m_ShowTaskTimer = source == LevelObjectCatalogueSource.InventoryList || source == LevelObjectCatalogueSource.SkillsList;
		info.m_ObjectCatalogueSource = source;
		info.m_InventoryItemType = itemType;
		info.m_AlfeaLocation = location;
		// The view starts on the middle of the 16-tile room and pans a little way round it (playarea's units).
		info.m_ScrollBounds = new RoomScrollBounds { m_MinX = -250f, m_MaxX = 250f, m_MinY = -750f, m_MaxY = -200f, m_DefaultX = 0f, m_DefaultY = -466f };
		// The prefabs the room's cutscene script (and the treasure) creates, found by their names.
		LevelObjectTypes store = Add<LevelObjectTypes>("ObjectTypesStore", null);
		string[] cutscenePrefabs = { "pfbSpeechBubble", "pfbToolTip", "pfbRisingAwardFX", "pfbCraftTrigger", "pfbLikeButton", "pfbSpellStartFX", "pfbDormWings", "pfbSimPortal", "pfbTreasureRoom", "pfbGameTreasurePickkUpFX" };
		store.m_CutScenePrefabs = new LevelObjectCutScenePrefab[cutscenePrefabs.Length];
		for (int i = 0; i < cutscenePrefabs.Length; i++)
			store.m_CutScenePrefabs[i] = new LevelObjectCutScenePrefab { Prefab = Asset("Scenes/" + cutscenePrefabs[i]) };
		Go("StaticObjects");
		Go("DynamicObjects");

		// The isometric render camera (the main camera; its view box reaches behind it, so the whole room
		// is in view from any point of interest) and the EZ GUI camera.
		Camera render = Cam("RenderCamera", "MainCamera");
		render.orthographic = true;
		render.nearClipPlane = -50f;
		Pos(render.gameObject, 0f, 1.2f, 0f).transform.eulerAngles = new Vector3(30f, 315f, 0f);
		Camera gui = Cam("GUICamera", "GuiCamera");
		gui.orthographic = true;
		gui.orthographicSize = Screen.height / 2f;	// one unit a pixel, as the room editor's touch code reckons
		gui.cullingMask = (1 << LayerMask.NameToLayer("GUI")) | (1 << LayerMask.NameToLayer("GUIItemSelection"));

		RoomEditor re = Add<RoomEditor>("RoomEditor", null);
		re.m_RenderCamera = render;
		re.m_GUICamera = gui;
		re.m_pfbLightList = new GameObject[0];
		re.m_AvatarResources = Asset("Scenes/pfbAvatarResources");
		re.m_pfbShopPopup = Asset("Scenes/pfbPopupShop");
		re.m_pfbSendMsgPopup = Asset("Scenes/pfbPopupSendMsg");
		re.m_pfbSpecialOfferPopup = Asset("Scenes/pfbPopupSpecialOffer");
		re.m_pfbUpgradeAppPopup = Asset("Scenes/pfbPopupUpgradeApp");
		// The old GUI's buttons still wired to the room editor: turn the view, act on the selected object, open the shop.
		GameObject ez = Go("RoomButtons");
		EzBtn(ez, "btnRotateViewLeft", re, "OnCategoryRotateScreenButtonPressed", 1);
		EzBtn(ez, "btnRotateViewRight", re, "OnCategoryRotateScreenButtonPressed", -1);
		EzBtn(ez, "btnSelRotate", re, "OnSelectionRotateButtonPressed");
		EzBtn(ez, "btnSelDelete", re, "OnSelectionDeleteButtonPressed");
		EzBtn(ez, "btnShop", re, "OnOpenShopEvent");
		for (int i = 0; i < 3; i++)
			EzBtn(ez, "btnSelMaterial" + i, re, "OnSelectionMaterial" + i + "ButtonPressed");

		AIManager ai = Add<AIManager>("AIManager", null);
		ai.m_AICharacterPrefab = Asset("Scenes/pfbAICharacter");
		ai.m_CharacterModelList = Prefabs.Several("Scenes/pfbFigure", 8);
		Add<AstarPath>("A*", null);
		RoomMenus(re);
		RoomOptions(re);
		KikoNews();

		GameObject root = UiRoot();
		UI_Hud hud = Hud(root);
		if (extra != null)
			extra(root, hud, re);
	}

	// The player's dorm: the furniture panel over the render camera.
	static void Dorm(GameObject root, UI_Hud hud, RoomEditor re)
	{
		CustomisePanel(root, "pnlDorm", "Customisation", hud, UI_CustomisePanel.ShopType.Dorm, UI_CustomisePanel.StartPosition.Right, re.m_RenderCamera);
	}

	// Bloom's or a friend's dorm: the old GUI's sticker button (the cutscene makes the like button).
	static void Visit(GameObject root, UI_Hud hud, RoomEditor re)
	{
		EzBtn(GameObject.Find("RoomButtons"), "btnStickers", re, "OnOpenSendMsgEvent");
	}

	// A craft or learning room: the list of what can be made here, its info panel, under objCraftPanel.
	static void CraftPanel(GameObject root, UI_Hud hud, RoomEditor re)
	{
		GameObject panel = Go("objCraftPanel", root);
		UI_CraftingList list = Add<UI_CraftingList>("CraftingList", panel);
		list.m_location = GameObject.Find("RoomInfo").GetComponent<RoomInfo>().m_AlfeaLocation;
		list.m_hudRoot = hud;
		list.m_btnCloseToggle = Btn(list.gameObject, "btnCraft", list, "ToggleCraft");
		list.m_panelContents = Add<UIWidget>("CraftContents", list.gameObject);
		GameObject contents = list.m_panelContents.gameObject;
		list.m_scrollCraftItems = Scroll(contents, "pnlCraftItems");
		list.m_pnlCraftItems = list.m_scrollCraftItems.panel;
		list.m_timerRoot = Go("Timer", contents);
		list.m_timerLabel = Label(list.m_timerRoot, "lblTimer");

		UI_CraftInfoPanel infoPanel = Add<UI_CraftInfoPanel>("CraftInfo", panel);
		list.m_infoPanel = infoPanel;
		infoPanel.m_parentList = list;
		infoPanel.m_pageWidget = Add<UIWidget>("CraftInfoPage", infoPanel.gameObject);
		GameObject page = infoPanel.m_pageWidget.gameObject;
		Btn(page, "btnMake", infoPanel, "MakeButtonPressed");
		Btn(page, "btnBuyIngredients", infoPanel, "BuyButtonPressed");
		infoPanel.m_requirement1 = Requirement(page, 1);
		infoPanel.m_requirement2 = Requirement(page, 2);
		infoPanel.m_requirement3 = Requirement(page, 3);
		infoPanel.m_reward1 = Add<UI_RewardItem>("Reward1", page);
		infoPanel.m_reward2 = Add<UI_RewardItem>("Reward2", page);

		// The old GUI's path: a button per catalogue entry (by index), the popup asking to start it
		// (buy, craft or learn, cancel) and the one paying sapphires for it, on the popup layer.
		bool learn = list.m_location == eAlfeaLocation.HERBOLOGY || list.m_location == eAlfeaLocation.PALLADIUM_LAB || list.m_location == eAlfeaLocation.MAGIC_ARCHIVE || list.m_location == eAlfeaLocation.HISTORY_OF_MAGIC;
		for (int i = 0; i < 2; i++)
			EzBtn(GameObject.Find("RoomButtons"), "btnCatalogue" + i, re, learn ? "OnSkillItemButtonPressed" : "OnInventoryItemButtonPressed", i);
		PopupGeneralManager g = Add<PopupGeneralManager>("PopupGeneral", null);
		g.gameObject.layer = LayerMask.NameToLayer("GUIPopup");
		g.m_Panel = Go("pnlGeneral", g.gameObject);
		g.txtMessage = Add<SpriteText>("txtMessage", g.m_Panel);
		g.txtRequired = Add<SpriteText>("txtRequired", g.m_Panel);
		g.sprIcon = Add<SimpleSprite>("sprIcon", g.m_Panel);
		g.btnBuy = EzBtn(g.m_Panel, "btnGeneralBuy", g, "OnBuyEvent").gameObject;
		g.btnCraft = EzBtn(g.m_Panel, "btnGeneralCraft", g, "OnCraftEvent").gameObject;
		EzBtn(g.m_Panel, "btnGeneralCancel", g, "OnCancelEvent");
		PopupManagerCraftBuyItem b = Add<PopupManagerCraftBuyItem>("PopupCraftBuyItem", null);
		b.gameObject.layer = g.gameObject.layer;
		b.m_Panel = Go("pnlCraftBuy", b.gameObject);
		b.txtItemName = Add<SpriteText>("txtItemName", b.m_Panel);
		b.txtPrice = Add<SpriteText>("txtPrice", b.m_Panel);
		b.sprIcon = Add<SimpleSprite>("sprIcon", b.m_Panel);
		b.btnConfirm = EzBtn(b.m_Panel, "btnCraftBuyConfirm", b, "OnConfirmEvent").gameObject;
		EzBtn(b.m_Panel, "btnCraftBuyCancel", b, "OnCancelEvent");
	}

	// ---- the level-up ceremonies: Faragonda, the guests and the house fairies, the player's fairy,
	// the level-up popup and the social sharing panel ----
	static readonly string[] CeremonyGuests = { "pfbFaragonda", "pfbEldora", "pfbGriselda", "pfbPalladium", "pfbBreezix", "pfbIcy" };
	static readonly string[] HouseFairies = { "fairyFire", "fairyLight", "fairyLife", "fairyMusic", "fairyAir", "fairyTechno" };

	static void Ceremony(bool final)
	{
		Managers();
		LevelUpManager lu = Add<LevelUpManager>("LevelUpManager", null);
		lu.m_bIsFinalCeremony = final;
		lu.m_RenderCamera = Cam("RenderCamera", "MainCamera");
		Pos(lu.m_RenderCamera.gameObject, 0f, 2f, -6f);
		lu.m_GUICamera = Cam("GUICamera", "GuiCamera");
		lu.m_GUICamera.cullingMask = 1 << LayerMask.NameToLayer("GUI");
		GameObject stage = Go("Stage");
		lu.m_CharacterList = new GameObject[CeremonyGuests.Length];
		for (int i = 0; i < CeremonyGuests.Length; i++)
			lu.m_CharacterList[i] = Figure(CeremonyGuests[i], stage, false);
		Figure("pfbWizGig", stage, true);
		lu.m_FairyList = new GameObject[HouseFairies.Length];
		lu.m_FairyPositionList = new GameObject[HouseFairies.Length];
		for (int i = 0; i < HouseFairies.Length; i++)
		{
			lu.m_FairyList[i] = Figure(HouseFairies[i], stage, false);
			lu.m_FairyPositionList[i] = Pos(Go("fairyPosition" + i, stage), -2.5f + i, 0f, 1f);
		}
		// The player's fairy, dressed in her saved look (her rig carries the wings).
		lu.m_FairyObj = Prefabs.Avatar("PlayerFairy", "MyFairyAvatar", true, stage);
		lu.m_pfbFXWings = Prefabs.Several("Scenes/pfbFigure", HouseFairies.Length);
		lu.m_pfbSpeechBubble = Asset("Scenes/pfbSpeechBubble");

		// The popup pages step through rewards, costumes and rooms; the last page closes it.
		PopupLevelUp popup = Add<PopupLevelUp>("PopupLevelUp", null);
		lu.m_pfbLevelUpPopup = popup.gameObject;
		GameObject elements = Go("GuiElements", popup.gameObject);
		popup.objPage1 = Go("objPage1", elements);
		popup.objPage2 = Go("objPage2", elements);
		popup.objPage3 = Go("objPage3", elements);
		Btn(popup.objPage1, "btnPage1", popup, "OnPage1ButtonPressed");
		Btn(popup.objPage2, "btnPage2", popup, "OnPage2ButtonPressed");
		Btn(popup.objPage3, "btnPage3", popup, "OnPage3ButtonPressed");
		MyClub("GUI");
		UiRoot();
	}

	// A character of a scene: a root that is moved and a model with its animations.
	static GameObject Figure(string name, GameObject parent, bool active)
	{
		GameObject go = Go(name, parent, active);
		Go("model", go).AddComponent<Animation>();
		return go;
	}

	// The old GUI's club popup on its layer: the player's profile, closed by a tap outside, and its
	// social sharing panel (share the new look or the graduation).
	internal static GameObject MyClub(string layer)
	{
		PopupMyClub club = Add<PopupMyClub>("PopupMyClub", null);
		GameObject c = club.gameObject;
		c.layer = LayerMask.NameToLayer(layer);
		club.thisCamera = Cam("CameraMyClub", null, c).gameObject;
		club.thisCamera.GetComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer("MyClub");
		club.thisCamera.SetActive(false);
		club.containerMyClub = Go("containerMyClub", c);
		club.btnBlockInputRear = EzBtn(c, "btnCloseMyClub", club, "OnTapOutsidePanelEvent").gameObject;
		club.btnBlockInputRear.SetActive(false);
		PopupMyProfile profile = Add<PopupMyProfile>("guiMyProfile", c);
		club.guiMyProfile = profile.gameObject;
		profile.pfbAvatarRenderer = Asset("Scenes/pfbAvatarRenderer");
		PopupSocialSharing sharing = Add<PopupSocialSharing>("containerSocialSharing", c);
		club.containerSocialSharing = sharing.gameObject;
		EzBtn(sharing.gameObject, "btnShareFacebook", sharing, "OnFacebookEvent");
		EzBtn(sharing.gameObject, "btnShareTwitter", sharing, "OnTwitterEvent");
		EzBtn(sharing.gameObject, "btnShareClose", sharing, "OnTapOutsidePanelEvent");
		ClubPanels(club, layer);
		return c;
	}

	// ---- the simulator room: orbs to hit, the player's fairy, the spell panel, score and share panels ----
	static void Simulator()
	{
		Managers();
		SimulatorManager sim = Add<SimulatorManager>("SimulatorManager", null);
		sim.m_RenderCamera = Cam("RenderCamera", "MainCamera");
		sim.m_RenderCamera.orthographic = true;
		Pos(sim.m_RenderCamera.gameObject, 0f, 1.5f, -5f);
		sim.m_GUICamera = Cam("GUICamera", "GuiCamera");
		sim.m_GUICamera.cullingMask = 1 << LayerMask.NameToLayer("GUI");
		GameObject arena = Go("Arena");
		sim.m_OrbNodes = new GameObject[6];
		for (int i = 0; i < sim.m_OrbNodes.Length; i++)
			sim.m_OrbNodes[i] = Pos(Go("OrbNode" + i, arena), -2.5f + i, 1.5f, 3f);
		sim.m_PlayerNode = Pos(Go("PlayerNode", arena), 0f, 0f, 0f);
		sim.m_pfbFairyContainer = Asset("Scenes/pfbPlayerAvatar");
		sim.m_pfbOrb = Asset("Scenes/pfbFigure");
		sim.m_pfbEnemies = Prefabs.Several("Scenes/pfbFigure", 5);
		sim.m_pfbFriends = Prefabs.Several("Scenes/pfbFigure", 1);
		sim.m_pfbProjectile = Prefabs.Several("Scenes/pfbFigure", 6);
		sim.m_pfbProjectileExplosion = Prefabs.Several("Scenes/pfbFigure", 6);

		GameObject root = UiRoot();
		sim.m_sprGameState = Label(root, "lblGameState");
		UI_SimulatorGUIController gui = Add<UI_SimulatorGUIController>("SimulatorGUI", root);
		GameObject g = gui.gameObject;
		gui.m_simHud = Add<UI_SimulatorHud>("SimulatorHud", g);
		Btn(gui.m_simHud.gameObject, "btnQuitSimulator", gui.m_simHud, "CloseSimulatorRoom");
		Btn(gui.m_simHud.gameObject, "btnSimulatorInfo", gui.m_simHud, "OpenSimulatorInfo");
		gui.m_simulatorInfo = Add<UI_InfoPanel>("pnlSimulatorInfo", g, false);
		Btn(gui.m_simulatorInfo.gameObject, "btnCloseInfo", gui.m_simulatorInfo, "ClosePanel");
		UI_SimulatorHighScore score = Add<UI_SimulatorHighScore>("pnlHighScore", g, false);
		gui.m_highscore = score;
		score.m_btnFacebook = Btn(score.gameObject, "btnScoreFacebook", score, "FacebookPressed").gameObject;
		Btn(score.gameObject, "btnScoreTwitter", score, "TwitterPressed");
		score.m_btnVK = Btn(score.gameObject, "btnScoreVK", score, "VKPressed").gameObject;
		Btn(score.gameObject, "btnScoreNext", score, "NextPressed");
		gui.m_spellPanel = SpellPanel(g, gui, false);
	}

	// The spell panel: pick a spell pack and a costume, then play (or quit); the dorm opens it as a prefab.
	internal static UI_SpellPanel SpellPanel(GameObject parent, UI_SimulatorGUIController gui, bool active)
	{
		UI_SpellPanel p = Add<UI_SpellPanel>("pnlSpellPurchase", parent, active);
		GameObject go = p.gameObject;
		p.m_simulatorRoot = gui;
		p.pfbAvatarRenderer = Asset("Scenes/pfbAvatarRenderer");
		p.m_spellButtons = new System.Collections.Generic.List<UI_SpellsButton>();
		for (int i = 1; i <= 4; i++)
		{
			UI_SpellsButton b = BtnOf<UI_SpellsButton>(go, "btnSpells" + i, "ButtonPressed");
			b.m_spellRoot = p;
			p.m_spellButtons.Add(b);
		}
		p.m_btnBelievix = Btn(go, "btnBelievix", p, "BelievixSelected");
		p.m_btnBloomix = Btn(go, "btnBloomix", p, "BloomixSelected");
		Btn(go, "btnPlaySimulator", p, "PlayPressed");
		Btn(go, "btnQuitSpells", p, "QuitPressed");
		return p;
	}
}
