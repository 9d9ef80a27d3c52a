// The start's scene table: the club popup's tabs and panels beyond the profile (friends list, add
// a friend, messages, send a message), the profile's buttons, the prefabs of their list rows, and
// the rooms' news popup.
using UnityEngine;

public static partial class Scenes
{
	// Called by MyClub: everything on the club's layer, the rows too (a prefab for each layer).
	static void ClubPanels(PopupMyClub club, string layer)
	{
		GameObject c = club.gameObject;
		club.rBtnMe = EzRadio(c, "rBtnMe", 30, club, "CategorySelected", 0);
		club.rBtnFriends = EzRadio(c, "rBtnFriends", 30, club, "CategorySelected", 1);
		club.rBtnMessages = EzRadio(c, "rBtnMessages", 30, club, "CategorySelected", 2);

		PopupMyProfile profile = club.guiMyProfile.GetComponent<PopupMyProfile>();
		GameObject p = profile.gameObject;
		profile.btnGoToBoutique = EzBtn(p, "btnGoToBoutique", profile, "OnGoToBoutiqueEvent");
		profile.btnGoToDorm = EzBtn(p, "btnGoToDorm", profile, "OnGoToDormEvent");
		profile.btnShare = EzBtn(p, "btnShare", profile, "OnShareWithFriendEvent");
		profile.btnSendMessage = EzBtn(p, "btnSendMessage", profile, "OnSendMessageEvent");
		profile.btnRemoveFriend = EzBtn(p, "btnRemoveFriend", profile, "OnRemoveFriendEvent");
		profile.btnVisitFriend = EzBtn(p, "btnVisitFriend", profile, "OnVisitFriendEvent");

		// The friends list: Bloom's row, then a row per friend with its visit and profile buttons.
		PopupMyFriendsList friends = Add<PopupMyFriendsList>("guiMyFriendsList", c, false);
		club.guiMyFriendsList = friends.gameObject;
		friends.scrollList = Add<EMS_UIScrollList>("scrollMyFriends", friends.gameObject);
		friends.addFriendBtn = EzBtn(friends.gameObject, "btnNewFriend", friends, "OnAddFriendEvent").gameObject;
		friends.pfbMyFriendsItem = Row("pfbMyFriendsItem", layer, i =>
		{
			Add<ScrollListMyFriendsItem>("Manager", i);
			Add<SimpleSprite>("sprIcon", Add<PackedSprite>("sprIconFriendBg", i).gameObject);
			Add<PackedSprite>("sprFairyState", i);
			Go("sprWingLevel", i);
			foreach (string t in new string[] { "txtName", "txtFairyLevel", "txtFairyState" })
				Add<SpriteText>(t, i);
			EzBtn(i, "btnGoToFriendsDorm", null, null);
			EzBtn(i, "btnViewFriendsProfile", null, null);
		});

		// Add a friend: the typed name is committed to the popup, which then adds her.
		PopupAddFriend add = Add<PopupAddFriend>("guiAddFriends", c, false);
		club.guiAddFriends = add.gameObject;
		add.txtfieldFriendName = club.txtfieldFriendName = Add<UITextField>("txtfieldFriendName", add.gameObject);
		add.txtfieldFriendName.scriptWithMethodToInvoke = add;
		add.txtfieldFriendName.methodToInvoke = "OnTextfieldCommitEvent";
		add.btnAdd = EzBtn(add.gameObject, "btnFindFriend", add, "OnAddFriendEvent");
		EzBtn(add.gameObject, "btnFindFriendBack", add, "OnReturnToPreviousPanel");

		// The messages: a row each, its action button set by the row, the sender's view button.
		PopupMyMessages messages = Add<PopupMyMessages>("guiMyMessages", c, false);
		club.guiMyMessages = messages.gameObject;
		messages.scrollList = Add<EMS_UIScrollList>("scrollMyMessages", messages.gameObject);
		messages.pfbMyMessagesItem = Row("pfbMyMessagesItem", layer, i =>
		{
			ScrollListMyMessagesItem m = Add<ScrollListMyMessagesItem>("Manager", i);
			EzBtn(i, "btnAction", null, null);
			EzBtn(i, "btnViewMyFriend", m, "OnMyFriendSelectedEvent");
			GameObject stickers = Go("stickerContainer", i);
			foreach (string s in new string[] { "sprIconSocial", "sprIconHeartSapphire", "sprIconKiku", "sprIconPet01", "sprIconPet02", "sprIconPet03", "sprIconPet04", "sprIconPet05", "sprIconPet06" })
				Add<PackedSprite>(s, stickers);
			Add<PackedSprite>("sprStickerBg", i);
			Add<PackedSprite>("sprAction", i);
			Add<SpriteText>("txtMessage", i);
			Add<SpriteText>("txtSender", i);
		});

		// Send a message: Kiko's stickers (the pets' lists are empty), then one of the messages.
		PopupSendMessage send = Add<PopupSendMessage>("guiSendMessage", c, false);
		club.guiSendMessage = send.gameObject;
		GameObject g = send.gameObject;
		send.rBtnKiko = EzRadio(g, "rBtnKiko", 31, send, "OnStickerCategorySelectedEvent", 0);
		send.scrollListKiko = Add<UIScrollList>("scrollListKiko", g);
		send.scrollListKiko.sceneItems = new GameObject[6];
		for (int i = 0; i < 6; i++)
			send.scrollListKiko.sceneItems[i] = EzRadio(Go("stickerKiko" + i, send.scrollListKiko.gameObject), "rBtnSticker", 32, send, "OnStickerSelectedEvent", i).transform.parent.gameObject;
		for (int i = 1; i <= 6; i++)
			typeof(PopupSendMessage).GetField("scrollListPet" + i).SetValue(send, Add<UIScrollList>("scrollListPet" + i, g));
		send.scrollListMessages = Add<UIScrollList>("scrollListMessages", g);
		send.pfbFriendMessage = Row("pfbFriendMessage", layer, i => EzRadio(i, "rBtnMessage", 33, null, null));
		EzBtn(g, "btnSendFriendMessage", send, "OnSendMessageEvent");
	}

	// Kiko's news popup in the rooms (the room editor's m_pfbGUIKikoPopup): the news the settings
	// poll brings, closed with its button or read on the options' news page.
	static void KikoNews()
	{
		KikoDisplayManager k = Add<KikoDisplayManager>("pfbGUIKikoPopup", null);
		k.gameObject.layer = LayerMask.NameToLayer("GUI");
		k.m_Panel = Go("pnlKikoNews", k.gameObject);
		k.txtNewsHead = Add<SpriteText>("txtNewsHead", k.m_Panel);
		k.txtNewsText = Add<SpriteText>("txtNewsText", k.m_Panel);
		k.sprNewsImage = Add<SimpleSprite>("sprNewsImage", k.m_Panel);
		EzBtn(k.m_Panel, "btnCloseNews", k, "OnCloseEvent");
		EzBtn(k.m_Panel, "btnReadNews", k, "OnReadNewsEvent");
	}
}
