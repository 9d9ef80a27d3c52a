// The start's scene table: MainMenu, the Alfea castle map (locations to tap, the castle camera and
// input, registration popup, speech bubbles, treasure and room-entry panels, the HUD).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	// The map's locations; the first is Faragonda's office, where the intro characters stand.
	static readonly eAlfeaLocation[] CastleLocations = { eAlfeaLocation.FARAGONDAS_OFFICE, eAlfeaLocation.DORMITORY, eAlfeaLocation.GREENHOUSE, eAlfeaLocation.BLOOMS_DORMITORY, eAlfeaLocation.BOUTIQUE, eAlfeaLocation.MAGIC_ARCHIVE, eAlfeaLocation.HISTORY_OF_MAGIC, eAlfeaLocation.HERBOLOGY, eAlfeaLocation.TECNA_LAB, eAlfeaLocation.ELEMENTAL_SPELLS, eAlfeaLocation.POTIONS_LAB, eAlfeaLocation.PALLADIUM_LAB };
	static readonly string[] CastleNames = { "Faragonda", "Dorm", "Greenhouse", "BloomsDorm", "Boutique", "MagicArchive", "HistoryOfMagic", "Herbology", "TecnaLab", "ElementalSpells", "PotionsLab", "PalladiumLab" };
	static readonly string[] CastleScenes = { "Room_Faragonda", "Room_Dorm", "Room_Greenhouse", "Room_Bloom", "AvatarCreator", "Room_MagicArchive", "Room_HistoryOfMagic", "Room_Herbology", "Room_TecnaLab", "Room_ElementalSpells", "Room_PotionsLab", "Room_PalladiumLab" };
	static readonly string[] CastleTitles = { "LOCATION_FARAGONDA", "LOCATION_PLAYER_DORM", "LOCATION_GREENHOUSE", "LOCATION_BLOOMS_DORM", "LOCATION_BOUTIQUE", "LOCATION_MAGIC_ARCHIVE", "LOCATION_HISTORY_OF_MAGIC", "LOCATION_HERBOLOGY", "LOCATION_TECNA_LAB", "LOCATION_ELEMENTAL_SPELLS", "LOCATION_POTIONS_LAB", "LOCATION_PALLADIUM_LAB" };

	static void MainMenu()
	{
		Managers();
		int castleLayer = LayerMask.NameToLayer("CastleLocation");

		// The castle camera looks from the default spot at the centre of the map; its targets are scene points.
		GameObject targets = Go("CameraTargets");
		Transform lookAt = Go("lookAtTarget", targets).transform;
		Transform lookAtDefault = Go("lookAtDefault", targets).transform;
		Transform camDefault = Pos(Go("targetCameraDefault", targets), 0f, 60f, -120f).transform;
		Camera main = Cam("Main Camera", "MainCamera");
		Pos(main.gameObject, 0f, 60f, -120f).transform.LookAt(lookAt);
		CameraMainMenu cmm = main.gameObject.AddComponent<CameraMainMenu>();
		cmm.lookAtTarget = lookAt;
		cmm.lookAtDefault = lookAtDefault;
		cmm.targetCameraDefault = camDefault;
		cmm.targetCamera = Pos(Go("targetCamera", targets), 0f, 60f, -120f).transform;
		cmm.targetCameraDummy = Pos(Go("targetCameraDummy", targets), 0f, 60f, -120f).transform;
		Add<CameraPathBezierAnimator>("CameraPathIntro", null);
		Add<InputManagerMainMenu>("InputManager", null);
		Camera menus = Cam("CameraMenus", "GuiCamera");
		menus.orthographic = true;
		menus.cullingMask = 1 << LayerMask.NameToLayer("GUI");

		// Locations in a row across the map, each with its collider on a child in the castle-location layer.
		CastleManager castle = Add<CastleManager>("CastleManager", null);
		castle.locations = new List<CastleLocation>();
		castle.m_rootFaragonda = Go("rootFaragonda");
		castle.m_rootGriselda = Go("rootGriselda");
		Character host = Prefabs.Character("chrFaragonda", castle.m_rootFaragonda);
		GameObject map = Go("Locations");
		for (int i = 0; i < CastleLocations.Length; i++)
		{
			CastleLocation loc = Add<CastleLocation>(CastleNames[i], map);
			GameObject go = Pos(loc.gameObject, -77f + 14f * i, 0f, 0f);
			go.layer = castleLayer;
			loc.currentLocation = CastleLocations[i];
			loc.currentState = eLocationState.LOCKED;
			loc.targetScene = CastleScenes[i];
			loc.title = CastleTitles[i];
			loc.character = host;
			loc.locationCollider = Add<BoxCollider>("collider", go);
			loc.locationCollider.size = new Vector3(8f, 8f, 8f);
			loc.cameraTarget = Go("cameraTarget", go).transform;
			loc.cameraTarget.localPosition = new Vector3(0f, 15f, -30f);
			loc.outerWall = Go("outerWall", go);
			castle.locations.Add(loc);
		}
		castle.pfbTreasureAlfea = new GameObject[9];
		castle.treasureLocationsAlfea = new Transform[9];
		GameObject treasureSpots = Go("TreasureLocations");
		for (int i = 0; i < 9; i++)
		{
			castle.pfbTreasureAlfea[i] = Asset("Scenes/pfbTreasureAlfea");
			castle.treasureLocationsAlfea[i] = Pos(Go("treasureLocation" + (i + 1), treasureSpots), -70f + 17.5f * i, 0f, -20f).transform;
		}

		// NGUI: the HUD, the treasure panel with the room-entry box, the registration popup.
		GameObject root = UiRoot();
		UI_Hud hud = Hud(root);
		UI_TreasurePanel treasure = Add<UI_TreasurePanel>("TreasurePanel", root);
		treasure.m_hudRoot = hud;
		treasure.m_btnTreasure = Btn(treasure.gameObject, "btnTreasure", treasure, "ToggleTreasure");
		treasure.m_panelContents = Add<UIWidget>("pnlTreasureContents", treasure.gameObject);
		for (int i = 1; i <= 9; i++)
			BtnOf<UI_TreasureButton>(treasure.m_panelContents.gameObject, "btnTreasure" + i, "ButtonPressed").m_treasureID = i;
		UI_RoomEntryBox entry = Add<UI_RoomEntryBox>("RoomEntryBox", root, false);
		treasure.m_roomEntryBox = entry;
		Btn(entry.gameObject, "btnGoToRoom", entry, "GoToRoom");
		Btn(entry.gameObject, "btnGoBack", entry, "GoBack");
		PopupManager pm = Registration(root);

		// EZ GUI side: location markers, letterbox, speech bubbles, popup manager, the diary.
		GuiCastle gui = Add<GuiCastle>("GuiCastle", null);
		gui.pfbLocationGui = Asset("Scenes/pfbLocationGui").transform;
		gui.nguiPanel = treasure;
		gui.m_hudRoot = hud;
		GuiSpeechBubbles bubbles = Add<GuiSpeechBubbles>("GuiSpeechBubbles", null);
		bubbles.pfbSpeechBubble = Asset("Scenes/pfbSpeechBubbleCastle").transform;
		bubbles.guiCamera = menus;
		// The old HUD's intro buttons: skip shows while the intro flies through the castle.
		GuiSkipIntro skip = Add<GuiSkipIntro>("GuiSkipIntro", null);
		skip.btnPlayIntro = EzBtn(skip.gameObject, "btnPlayIntro", skip, "OnPlayIntroEvent");
		skip.btnSkipIntro = EzBtn(skip.gameObject, "btnSkipIntro", skip, "OnSkipIntroEvent");
		Add<GuiMainMenu>("GuiMainMenu", null).guiElementsIntro = skip;
		Menus(pm);
	}

	// The registration popup: page 1 lists earlier fairies to reclaim, page 2 takes a name and a power.
	static PopupManager Registration(GameObject root)
	{
		PopupManager pm = Add<PopupManager>("PopupManager", null);
		pm.popupParentObject = Go("Popups");
		UI_Registration reg = Add<UI_Registration>("pnlRegistration", root, false);
		GameObject r = reg.gameObject;
		pm.m_popupRegistration = reg;
		reg.m_Page1 = Go("Page1", r);
		reg.m_PlayerListPanel = Scroll(reg.m_Page1, "PlayerList").gameObject;
		GameObject templates = Go("Templates", r, false);
		reg.m_NewFairyPrefab = Btn(templates, "btnNewFairy", reg, "NewPlayerPressed").gameObject;
		reg.m_SelectFairyPrefab = Btn(templates, "btnOldFairy", null, null).gameObject;
		reg.m_SelectFairyPrefab.GetComponent<UISprite>().height = 80;
		Label(reg.m_SelectFairyPrefab, "Label");
		reg.m_Separator = Add<UISprite>("Separator", templates).gameObject;
		reg.m_Page2 = Go("Page2", r, false);
		foreach (string power in new string[] { "btnFire", "btnLight", "btnLife", "btnMusic", "btnAir", "btnTechno" })
			Btn(reg.m_Page2, power, reg, "PowerSelected");
		Input(reg.m_Page2, "tiName", null, reg, "tiNameChanged", null);
		reg.m_ConfirmButton = Btn(reg.m_Page2, "btnConfirm", reg, "ConfirmPressed");
		return pm;
	}
}
