// The start's scene table: the NGUI HUD every game scene has (currency bar, menu with its pages,
// social panel, notifications), wired as the scenes wire it in the inspector.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// MapButtons and MapLocations are parallel arrays, both 13 long, and the loop in Hud indexes
	/// them with the same i. Each button name must also match a public field on UI_MenuMap named
	/// "m_" plus that name. For example, "btnAlfea" is written into m_btnAlfea.
	/// </summary>
	static readonly string[] MapButtons = { "btnAlfea", "btnDorm", "btnBoutique", "btnFaragonda", "btnHerb", "btnGreenhouse", "btnPotions", "btnPalladium", "btnArchive", "btnSpells", "btnHistory", "btnLab", "btnSimulator" };
	/// <summary>
	/// A NULL entry means the button gets no UI_MapButton. Here that holds for btnAlfea at index 0
	/// and btnSimulator at index 12. Every other index ties its button to the room at the same
	/// position.
	/// </summary>
	static readonly eAlfeaLocation[] MapLocations = { eAlfeaLocation.NULL, eAlfeaLocation.DORMITORY, eAlfeaLocation.BOUTIQUE, eAlfeaLocation.FARAGONDAS_OFFICE, eAlfeaLocation.HERBOLOGY, eAlfeaLocation.GREENHOUSE, eAlfeaLocation.POTIONS_LAB, eAlfeaLocation.PALLADIUM_LAB, eAlfeaLocation.MAGIC_ARCHIVE, eAlfeaLocation.ELEMENTAL_SPELLS, eAlfeaLocation.HISTORY_OF_MAGIC, eAlfeaLocation.TECNA_LAB, eAlfeaLocation.NULL };

	// The HUD under the UI root: UI_Hud, UI_Menu (map, quests, story, bag, settings, narrative and story pages), UI_Social, UI_Notifications.
	internal static UI_Hud Hud(GameObject root)
	{
		// Each Btn call pairs a button with a target component and a method name on it. A handler
		// on UI_Hud renamed without changing these strings no longer lines up with its button.
		UI_Hud hud = Add<UI_Hud>("UI_Hud", root);
		GameObject h = hud.gameObject;
		Btn(h, "btnMenu", hud, "MenuToggle");
		Btn(h, "btnSocial", hud, "toggleSocial");
		Btn(h, "btnHearts", hud, "OpenShopOnHearts");
		Btn(h, "btnSapphires", hud, "OpenShopOnSapphires");
		hud.m_pnlLvlUp = Add<UIPanel>("pnlLvlUp", h);
		Btn(hud.m_pnlLvlUp.gameObject, "btnLevelUp", hud, "LevelUp");
		// The underlay sits under the UI root rather than under the HUD, so it is a separate
		// object behind the menu. It starts inactive, and tapping it calls CloseOpenMenu on the
		// HUD.
		hud.m_imgMenuUnderlay = Btn(root, "imgMenuUnderlay", hud, "CloseOpenMenu").GetComponent<UISprite>();
		hud.m_imgMenuUnderlay.gameObject.SetActive(false);
		hud.m_questCompletePopup = Add<UI_QuestComplete>("pnlQuestComplete", h);
		Btn(hud.m_questCompletePopup.gameObject, "btnCollect", hud, "CloseCompletePopup");
		// A narrative errand's closing story shows in its own part of the popup.
		UI_QuestComplete done = hud.m_questCompletePopup;
		// The narrative title sits on NarrativeRoot, and the narrative text sits inside the scroll
		// view's own object, so the text is what scrolls.
		done.m_NarrativeRoot = Add<UIWidget>("NarrativeRoot", done.gameObject);
		done.m_lblNarrativeTitle = Label(done.m_NarrativeRoot.gameObject, "lblNarrativeTitle");
		done.m_narrativePanel = Scroll(done.m_NarrativeRoot.gameObject, "pnlNarrative");
		done.m_lblNarrativeText = Label(done.m_narrativePanel.gameObject, "lblNarrativeText");
		hud.m_roomInfo = Add<UI_RoomInfoStrip>("RoomInfoStrip", h);

		// The menu and its tabs (one group; a tab turned on opens its page).
		UI_Menu menu = Add<UI_Menu>("Menu", root);
		GameObject m = menu.gameObject;
		hud.m_menu = menu;
		menu.m_hudRoot = hud;
		// Each lambda reads its tab field when it is invoked, not when it is made, so the field
		// assigned on this same line already holds the tab by then. The four menu tabs share group
		// 1, while the social tabs further down use group 2.
		menu.m_tabMenu = Tab(m, "tabMap", 1, new EventDelegate(() => menu.TabsPressed(menu.m_tabMenu))).gameObject;
		menu.m_tabQuests = Tab(m, "tabQuests", 1, new EventDelegate(() => menu.TabsPressed(menu.m_tabQuests))).gameObject;
		menu.m_tabBag = Tab(m, "tabBag", 1, new EventDelegate(() => menu.TabsPressed(menu.m_tabBag))).gameObject;
		menu.m_tabStory = Tab(m, "tabStory", 1, new EventDelegate(() => menu.TabsPressed(menu.m_tabStory))).gameObject;

		UI_MenuMap map = Page<UI_MenuMap>("pgMap", m);
		menu.m_mapPage = map;
		map.m_btnContainer = Go("MapButtons", map.gameObject);
		for (int i = 0; i < MapButtons.Length; i++)
		{
			GameObject b = Btn(map.m_btnContainer, MapButtons[i], null, null).gameObject;
			// Type.GetField returns null when no public instance field "m_" + name exists, and
			// SetValue on that null throws. A new entry in MapButtons therefore needs a matching
			// UI_MenuMap field.
			typeof(UI_MenuMap).GetField("m_" + MapButtons[i]).SetValue(map, b);
			// For example, i = 1 gives btnDorm with DORMITORY, so that button gets a UI_MapButton
			// whose m_roomLocation is the dormitory. At i = 0, btnAlfea has NULL and stays a plain
			// button.
			if (MapLocations[i] != eAlfeaLocation.NULL)
				b.AddComponent<UI_MapButton>().m_roomLocation = MapLocations[i];
		}
		// The settings button lives on the map page but calls the menu's OpenSettings, since the
		// menu's tabs include no settings tab.
		Btn(map.gameObject, "btnSettings", menu, "OpenSettings");

		UI_MenuQuests quests = Page<UI_MenuQuests>("pgQuests", m, false);
		menu.m_questsPage = quests;
		quests.m_menuRoot = menu;
		quests.m_scrollQuestView = Scroll(quests.gameObject, "pnlQuestView");
		// The page keeps both the scroll view and the panel it scrolls, taking the panel from the
		// view's panel property rather than adding a second one.
		quests.m_pnlQuestView = quests.m_scrollQuestView.panel;

		UI_MenuStory story = Page<UI_MenuStory>("pgStory", m);
		menu.m_storyPage = story;
		story.m_menuRoot = menu;
		story.m_scrollStoryView = Scroll(story.gameObject, "pnlStoryList");
		story.m_storyListPanel = story.m_scrollStoryView.panel;

		UI_MenuBag bag = Page<UI_MenuBag>("pgBag", m, false);
		menu.m_bagPage = bag;
		bag.m_scrollBagView = Scroll(bag.gameObject, "pnlBagView");
		bag.m_pnlBagView = bag.m_scrollBagView.panel;
		bag.m_sellPanel = Add<UIPanel>("pnlSell", bag.gameObject, false);
		// The sell box is nested in the sell panel and holds m_bagRoot, a link back to the bag
		// page. Its four buttons call methods on the sell box itself.
		UI_BagSell sell = Add<UI_BagSell>("pnlSellItem", bag.m_sellPanel.gameObject, false);
		bag.m_sellItem = sell;
		sell.m_bagRoot = bag;
		sell.m_btnSell = Btn(sell.gameObject, "btnSellConfirm", sell, "SellPressed");
		sell.m_btnBack = Btn(sell.gameObject, "btnSellBack", sell, "BacksPressed");
		sell.m_btnMore = Btn(sell.gameObject, "btnSellMore", sell, "MoreItemsPressed");
		sell.m_btnLess = Btn(sell.gameObject, "btnSellLess", sell, "LessItemsPressed");

		UI_MenuSettings settings = Page<UI_MenuSettings>("pgSettings", m, false);
		GameObject s = settings.gameObject;
		menu.m_settingsPage = settings;
		settings.m_fairySecretsRoot = Go("FairySecrets", s);
		settings.m_lblFairySecretTitle = Label(settings.m_fairySecretsRoot, "lblFairySecretTitle");
		settings.m_lblFairySecretEntry = Label(settings.m_fairySecretsRoot, "lblFairySecretEntry");
		// The code input is given the entry label and two handlers on the settings page:
		// TextChanged and TextEntered.
		settings.m_codeInput = Input(settings.m_fairySecretsRoot, "tiCode", settings.m_lblFairySecretEntry, settings, "TextChanged", "TextEntered");
		settings.m_btnSubmitCode = Btn(settings.m_fairySecretsRoot, "btnSubmitCode", settings, "SubmitCode");
		settings.m_soundToggle = Btn(s, "btnSound", settings, "ToggleSound");
		// Substring(4) drops the leading "Open", so each button name comes from its method name.
		// For example, "OpenTwitter" gives btnTwitter and "OpenFacebookOrVK" gives
		// btnFacebookOrVK.
		foreach (string link in new string[] { "OpenFacebookOrVK", "OpenTwitter", "OpenYoutube", "OpenGoogle", "OpenInstagram", "OpenGaltelorClub" })
			Btn(s, "btn" + link.Substring(4), settings, link);

		UI_NarrativeQuest narrative = Page<UI_NarrativeQuest>("pgNarrative", m);
		menu.m_narrativePage = narrative;
		narrative.m_menuLink = menu;
		narrative.m_btnPlayVideo = Btn(narrative.gameObject, "btnPlayVideo", narrative, "btnPlayVideoClick").gameObject;
		// The three rows come out as Requirement1 to Requirement3, each with a button of the same
		// number.
		narrative.m_requirement1 = Requirement(narrative.gameObject, 1);
		narrative.m_requirement2 = Requirement(narrative.gameObject, 2);
		narrative.m_requirement3 = Requirement(narrative.gameObject, 3);

		UI_StoryDetail detail = Page<UI_StoryDetail>("pgStoryDetail", m);
		menu.m_storyDetailsPage = detail;
		detail.m_menuLink = menu;
		detail.m_pnlText = Scroll(detail.gameObject, "pnlStoryText");
		Btn(detail.gameObject, "btnStoryBack", detail, "BackPressed");

		hud.m_social = Social(root);
		Notifications(root);
		return hud;
	}

	// A requirement row whose action button sends the player where the item is made.
	internal static UI_RequirementDisplay Requirement(GameObject parent, int n)
	{
		// The row and its button share the number n. For example, n = 2 makes Requirement2 holding
		// btnRequirement2, and that button calls ActionPressed on the row.
		UI_RequirementDisplay r = Add<UI_RequirementDisplay>("Requirement" + n, parent);
		r.m_actionButton = Btn(r.gameObject, "btnRequirement" + n, r, "ActionPressed");
		return r;
	}

	// The social panel: friends (list, add a friend, a friend's profile) and mail (list, writing).
	static UI_Social Social(GameObject root)
	{
		// Social is built as a page directly under the UI root, beside the menu rather than inside
		// it, and Hud stores it in m_social.
		UI_Social social = Page<UI_Social>("Social", root);
		GameObject so = social.gameObject;
		// Its two tabs (wired by UI_Social itself) choose the friends or the mail page.
		social.m_tabFriends = Tab(so, "tabFriends", 2, null);
		social.m_tabMail = Tab(so, "tabMail", 2, null);

		UI_Friends friends = Page<UI_Friends>("pgFriends", so, false);
		social.m_friendsPage = friends;
		GameObject f = friends.gameObject;
		friends.m_mainPage = Go("FriendsMain", f);
		friends.m_pnlFriendItems = Scroll(friends.m_mainPage, "pnlFriendItems").gameObject;
		friends.m_btnAddFriends = Btn(friends.m_mainPage, "btnAddFriends", friends, "addFriendsPressed");
		friends.m_lblLiteNoFriends = Label(friends.m_mainPage, "lblLiteNoFriends").gameObject;
		// The add-friend popup and the friend profile are both children of the friends page. Its
		// input gets lblFriendName as its label but no target or handler methods.
		UI_AddFriend add = Page<UI_AddFriend>("pnlAddFriend", f, false);
		friends.m_AddFriendPopup = add.gameObject;
		add.m_FriendName = Label(add.gameObject, "lblFriendName");
		Input(add.gameObject, "tiFriendName", add.m_FriendName, null, null, null);
		Btn(add.gameObject, "btnAddFriend", add, "btnAddFriendPressed");
		Btn(add.gameObject, "btnAddFriendBack", add, "btnAddFriendBackPressed");
		UI_FriendProfile profile = Page<UI_FriendProfile>("pnlFriendProfile", f, false);
		friends.m_objFriendProfile = profile.gameObject;
		profile.pfbAvatarRenderer = Asset("Scenes/pfbAvatarRenderer");
		profile.m_UIsocial = social;
		profile.m_RemoveButton = Btn(profile.gameObject, "btnRemoveFriend", profile, "FP_RemovePressed").gameObject;
		profile.m_MessageButton = Btn(profile.gameObject, "btnMessageFriend", profile, "FP_Message").gameObject;
		// These two profile buttons call methods on the friends page, not on the profile, unlike
		// the remove and message buttons above.
		Btn(profile.gameObject, "btnVisitDorm", friends, "FP_VisitDorm");
		Btn(profile.gameObject, "btnProfileBack", friends, "FP_BackPressed");

		UI_Mail mail = Page<UI_Mail>("pgMail", so, false);
		social.m_mailPage = mail;
		GameObject ml = mail.gameObject;
		mail.m_MailList = Go("MailList", ml);
		mail.m_MailItemsPanel = Scroll(mail.m_MailList, "pnlMailItems").gameObject;
		mail.m_lblLiteNoFriends = Label(mail.m_MailList, "lblLiteNoFriends").gameObject;
		GameObject templates = Go("Templates", ml, false);
		// The mail row master and the spacer sit under a Templates object made with the false
		// flag, as the registration popup's row templates are. The row's reply and add-friend
		// buttons get no target here.
		mail.m_mailItemMaster = Add<UISprite>("MailItem", templates).gameObject;
		Label(mail.m_mailItemMaster, "lblTitle");
		Label(mail.m_mailItemMaster, "lblMessage");
		Add<UISprite>("imgIconSticker", Add<UISprite>("imgIconBack", mail.m_mailItemMaster).gameObject);
		Btn(mail.m_mailItemMaster, "btnReply", null, null);
		Btn(mail.m_mailItemMaster, "btnAddFriend", null, null);
		mail.m_mailItemSpacer = Add<UISprite>("MailSpacer", templates).gameObject;

		UI_CreateMail create = Page<UI_CreateMail>("pnlCreateMail", ml, false);
		GameObject c = create.gameObject;
		mail.m_CreateMail = c;
		create.m_MainMailPage = mail.m_MailList;
		// The mail writer holds the social panel's friends tab button as m_FriendButton.
		create.m_FriendButton = social.m_tabFriends.GetComponent<UIButton>();
		create.m_pnlReceiver = Go("pnlReceiver", c);
		create.m_Receiver = Label(create.m_pnlReceiver, "lblReceiver");
		// Pet, icon and message are picked beside the send panel, which shows once all three are.
		create.m_pnlSendMessage = Go("pnlSendMessage", c, false);
		foreach (string pet in new string[] { "Kiko", "Milly", "Coco" })
		{
			// petBtn is declared before the call so the lambda can capture the variable and read
			// the button after the assignment. Each pass of the loop declares a new variable, so
			// every pet button passes itself to selectPet.
			GameObject petBtn = null;
			petBtn = Btn(c, "btn" + pet, () => create.selectPet(petBtn)).gameObject;
			GameObject icons = Go("pnl" + pet + "Icons", c, false);
			// Reflection fills m_KikoIconsPanel, m_MillyIconsPanel and m_CocoIconsPanel, so any
			// new pet name needs a field of that form on UI_CreateMail.
			typeof(UI_CreateMail).GetField("m_" + pet + "IconsPanel").SetValue(create, icons);
			// Each pet gets six icons named icon_0 to icon_5, making 18 icon buttons across the
			// three pets. Each one passes itself to selectIcon in the same way as the pet buttons.
			for (int i = 0; i < 6; i++)
			{
				GameObject icon = null;
				icon = Btn(icons, "icon_" + i, () => create.selectIcon(icon)).gameObject;
			}
		}
		create.m_MessageTypesPanel = Go("pnlMessageTypes", c, false);
		// Message buttons are numbered 1 to 6 (msg_1 to msg_6), unlike the icons, which count from
		// 0.
		for (int i = 1; i <= 6; i++)
		{
			GameObject msg = null;
			msg = Btn(create.m_MessageTypesPanel, "msg_" + i, () => create.selectMessage(msg)).gameObject;
		}
		// The send button sits inside pnlSendMessage, which was made with the false flag, rather
		// than directly on the mail writer.
		Btn(create.m_pnlSendMessage, "btnSendMessage", create, "sendMessage");
		Btn(c, "btnCreateMailBack", create, "backPressed");

		return social;
	}

	// Toast banners (tap to go where the toast says) and the unread mail badge.
	static void Notifications(GameObject root)
	{
		// The banner button is itself the toast: tapping it runs CurrentNotificationAction, and
		// its nested close button dismisses it instead.
		UI_Notifications n = Add<UI_Notifications>("Notifications", root);
		UIButton banner = Btn(n.gameObject, "btnNotification", n, "CurrentNotificationAction");
		n.m_imgNotificationBack = banner.GetComponent<UISprite>();
		// The banner and the mail badge each get their own position tween, stored in
		// m_positionTween and m_mailPositionTween.
		n.m_positionTween = Tween(banner.gameObject);
		n.m_imbTextBack = Add<UISprite>("imgTextBack", banner.gameObject);
		n.m_lblInfoLabel = Label(banner.gameObject, "lblInfo");
		Btn(banner.gameObject, "btnCloseNotification", n, "CloseCurrentNotification");
		UIButton badge = Btn(n.gameObject, "btnMailNotification", n, "OpenMail");
		n.m_mailPositionTween = Tween(badge.gameObject);
		n.m_lblMailCount = Label(badge.gameObject, "lblMailCount");
	}
}
