using System.IO;
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Friends, mail and likes: the NGUI social panel and the old GUI's club, with
// two players on the server stand-in, the second (and third) registered by the test's own calls.
public class JobsFriendsTests : JobTest
{
	// Bob's dorm as a room editor saves it: the shell, a desk and a stereo.
	const string BobsDorm = "{\"ol\":[{\"id\":501,\"X\":0,\"Y\":0},{\"id\":503,\"X\":0,\"Y\":0},{\"id\":303,\"X\":10,\"Y\":0},{\"id\":308,\"X\":4,\"Y\":6}],\"wp\":312,\"fp\":310,\"fl\":3,\"ho\":4}";

	static string Id(JsonElement player) { return player.GetProperty("uid").GetString(); }

	static string Auth(JsonElement player) { return "?uid=" + Id(player) + "&secret=" + player.GetProperty("secret").GetString(); }

	// A player registered on the server; with a badge and a dorm unless bare.
	JsonElement Player(string nik, bool bare = false)
	{
		JsonElement p = Register(nik);
		if (!bare)
		{
			Post("data/Badge" + Auth(p), "{\"badge\":4,\"fairyLevel\":3,\"totalSkillValue\":6}");
			Post("data/dormLayout16" + Auth(p), BobsDorm);
		}
		return p;
	}

	void Link(JsonElement me, JsonElement friend) { Post("link" + Auth(me), "{\"uid\":\"" + Id(friend) + "\"}"); }

	// The start's save of this player: a level 2 fairy past the intro (JobTest.Level2), signed in.
	void Fairy(JsonElement p, string nik, int house = 2, string more = "")
	{
		SignIn(p, nik);
		SetPrefs("playermanager16", Level2(nik, house, more: more));
	}

	JsonElement Ann()
	{
		JsonElement ann = Player("Ann", true);
		Fairy(ann, "Ann");
		return ann;
	}

	// The player's record on the server.
	JsonElement OnServer(JsonElement p) { return JsonDocument.Parse(ServerFile()).RootElement.GetProperty("Players").GetProperty(Id(p)); }

	// Bloom first, then the friends, in both lists.
	[Fact]
	public void TheFriendsListShowsInBothUis()
	{
		JsonElement ann = Ann();
		Link(ann, Player("Bob"));
		string[] shows = PlayFrom("Room_Dorm", "wait 2", "tap btnSocial", "wait 1", "show", "tap btnMyClub", "wait 1", "tap rBtnFriends", "wait 1", "show").Split("scene: ");
		Assert.Matches("pfbFriendEntry\\(Clone\\)/lblTitle: \"Bloom\"\\s.*lblSubtitle: \"Level 20 BLOOMIX fairy\"[\\s\\S]*pfbFriendEntry\\(Clone\\)/lblTitle: \"Bob\"\\s.*lblSubtitle: \"Level 3 fairy\"\\s.*imgLocation: sprite btn_lifeMagic", shows[1]);
		Assert.Matches("txtName: \"Bloom\"\\s.*txtFairyLevel: \"Level 20\"[\\s\\S]*txtName: \"Bob\"\\s.*txtFairyLevel: \"Level 3\"\\s.*txtFairyState: \"Fairy in training\"", shows[2]);
		Assert.DoesNotContain("Exception", shows[2]);
	}

	// Her own name, a character's, a rude one never reach the server; an unknown one, or her own in
	// small letters, is not found; Bob is added: a sapphire, a message each side, he is on the list
	// and the one friend counted as added. The NGUI panel tells an unknown name too.
	[Fact]
	public void AddingAFriendByNameRefusesOwnCharacterRudeAndUnknownNames()
	{
		Ann();
		Player("Bob");
		string log = PlayFrom("Room_Dorm", "wait 2", "tap btnMyClub", "wait 1", "tap rBtnFriends", "wait 1", "tap btnNewFriend",
			"type txtfieldFriendName Ann", "wait 0.5", "show", "type txtfieldFriendName bloom", "wait 0.5", "type txtfieldFriendName Bitchy", "wait 0.5",
			"type txtfieldFriendName Nobody", "wait 1", "show", "type txtfieldFriendName ann", "wait 1", "show", "type txtfieldFriendName Bob", "wait 2", "show",
			"tap btnCloseMyClub", "tap btnSocial", "wait 1", "tap btnAddFriends", "type tiFriendName Nobody", "tap btnAddFriend", "wait 1", "show",
			"tap imgMenuUnderlay", "tap btnMenuRollout", "tap btnToCastle", "wait 2");
		string[] shows = log.Split("scene: ");
		Assert.Contains("guiAddFriends/txtErrorMsg: \"That name cannot be used. Please choose another.\"", shows[1]);
		Assert.Contains("guiAddFriends/txtErrorMsg: \"No fairy with that name was found.\"", shows[2]);
		Assert.Contains("guiAddFriends/txtErrorMsg: \"No fairy with that name was found.\"", shows[3]);
		Assert.Single(Regex.Matches(log, "OnSearchForFriendSuccessEvent"));
		Assert.Contains("m_lblSapphires: \"0\"", shows[2]);
		Assert.Contains("m_lblSapphires: \"1\"", shows[4]);
		Assert.Contains("txtName: \"Bob\"", shows[4]);
		Assert.Contains("pgFriends/pfbPopupMessage(Clone)/lblText: \"No fairy with that name was found.\"", shows[5]);
		Assert.Contains("\"Msg\": \"AddedFriend\"", ServerFile());
		Assert.Contains("POPUP_YOU_ADDED_THIS_FRIEND", Prefs());
		Assert.Contains("'nfatfl':1,", Prefs().Replace("\\u0022", "'"));
	}

	// From Bob's profile in the NGUI panel, from Cat's in the club: each drops off the list.
	[Fact]
	public void AFriendIsRemovedFromEitherProfile()
	{
		JsonElement ann = Ann();
		Link(ann, Player("Bob"));
		Link(ann, Player("Cat"));
		string[] shows = PlayFrom("Room_Dorm", "wait 2", "tap btnSocial", "wait 1", "tap btnViewProfile#2", "wait 1", "tap btnRemoveFriend", "wait 1", "show",
			"tap imgMenuUnderlay", "tap btnMyClub", "wait 1", "tap rBtnFriends", "wait 1", "tap btnViewFriendsProfile#2", "wait 1", "tap guiMyProfile/btnRemoveFriend", "wait 1", "show").Split("scene: ");
		Assert.Contains("lblTitle: \"Cat\"", shows[1]);
		Assert.DoesNotContain("\"Bob\"", shows[1]);
		Assert.Contains("rBtnFriends: radio on", shows[2]);
		Assert.Contains("txtName: \"Bloom\"", shows[2]);
		Assert.DoesNotContain("txtName: \"Cat\"", shows[2]);
		Assert.Equal(0, OnServer(ann).GetProperty("Links").GetArrayLength());
	}

	// Without a connection the NGUI profile's remove fails back to the list, the club never opened.
	[Fact]
	public void AFailedRemovalGoesBackToTheFriendsList()
	{
		JsonElement ann = Ann();
		Link(ann, Player("Bob"));
		string log = PlayFrom("Room_Dorm", "wait 2", "tap btnSocial", "wait 1", "tap btnViewProfile#2", "wait 1", "net off", "tap btnRemoveFriend", "wait 1", "show");
		Assert.DoesNotContain("Exception", log);
		Assert.Contains("lblTitle: \"Bob\"", log.Split("scene: ")[1]);
		Assert.Equal(1, OnServer(ann).GetProperty("Links").GetArrayLength());
	}

	// Bob plays first (his room sends his badge and dorm; his look is stored too); Ann, after tapping
	// Bloom's profile, sees his profile with his boutique and dorm shares, visits his dorm as he left
	// it (his look isn't fetched; his profile, left for another tab before it came, is asked for
	// again), and Bloom's from there.
	[Fact]
	public void AFriendsProfileAndDormAndBloomsDormAreVisited()
	{
		JsonElement bob = Player("Bob", true);
		Fairy(bob, "Bob", 4);
		PlayFrom("Room_Dorm", "wait 2", "tap btnMenuRollout", "tap btnToCastle", "wait 2");
		Assert.Matches("\"numAvatarItems\": [1-9]", ServerFile());
		Directory.Delete(PlayerDir, true);
		Post("data/fairyAvatar16" + Auth(bob), "{}");
		Link(Ann(), bob);
		string[] shows = PlayFrom("Room_Dorm", "wait 2", "tap btnMyClub", "wait 1", "tap rBtnFriends", "wait 1", "tap btnViewFriendsProfile#1", "wait 1", "tap btnViewFriendsProfile#2", "wait 1", "show",
			"tap rBtnMe", "wait 1", "show", "tap rBtnFriends", "wait 1", "tap btnViewFriendsProfile#2", "tap rBtnMe", "tap rBtnFriends", "wait 1", "tap btnViewFriendsProfile#2", "wait 1",
			"tap guiMyProfile/btnVisitFriend", "wait 4", "show", "tap btnSocial", "wait 1", "tap btnViewProfile#1", "wait 1", "tap btnVisitDorm", "wait 4", "show").Split("scene: ");
		Assert.Contains("guiMyProfile/txtPlayerName: \"Bob\"", shows[1]);
		Assert.Contains("guiMyProfile/txtFairyLevel: \"Level 2 fairy\"", shows[1]);
		Assert.Contains("guiMyProfile/txtDormPercent: \"38%\"", shows[1]);
		Assert.Matches("guiMyProfile/txtBoutiquePercent: \"[1-9]\\d*%\"", shows[1]);
		Assert.Contains("guiMyProfile/txtPlayerName: \"Ann\"", shows[2]);
		Assert.DoesNotContain("txtDormPercent", shows[2]);
		Assert.DoesNotContain("txtBoutiquePercent", shows[2]);
		Assert.StartsWith("Room_FriendsDorm", shows[3]);
		Assert.Contains("m_lblRoomTitle: \"Bob's Dorm\"", shows[3]);
		Assert.Contains("DynamicObjects/Desk01", shows[3]);
		Assert.StartsWith("Room_Bloom", shows[4]);
		Assert.Contains("lblBubble: \"Welcome to my room, Ann! Tap the heart if you like it.\"", shows[4]);
		Assert.DoesNotContain("FriendFairyAvatar16", Prefs());
	}

	// In Bob's dorm: a sticker reaches him as a like and counts on his ratings; the heart marks his
	// dorm liked here.
	[Fact]
	public void AFriendsDormIsLikedWithASticker()
	{
		JsonElement ann = Ann(), bob = Player("Bob");
		Link(ann, bob);
		string log = PlayFrom("Room_Dorm", "wait 2", "tap btnMyClub", "wait 1", "tap rBtnFriends", "wait 1", "tap btnGoToFriendsDorm#2", "wait 4",
			"tap btnStickers", "wait 1", "show", "tap btnSticker2", "tap btnSendSticker", "wait 1", "tap LikeRoom", "wait 2");
		Assert.Contains("PopupSendMsg(Clone)/txtInfo1: \"Send Bob a sticker!\"", log);
		Assert.Contains("Room liked", log);
		Assert.Equal(1, OnServer(bob).GetProperty("Scores").GetProperty("Ratings").GetInt32());
		Assert.Contains("Like{2}", OnServer(bob).GetProperty("Messages").ToString());
		Assert.Contains("\"DormsLiked\":[\"s\",\"" + Id(bob), Prefs());
	}

	// To Bob from the club (Kiko's sticker 1, the second message) and from the NGUI profile
	// (Milly's icon 3, message 4).
	[Fact]
	public void AMessageIsSentFromEitherUi()
	{
		JsonElement ann = Ann(), bob = Player("Bob");
		Link(ann, bob);
		string log = PlayFrom("Room_Dorm", "wait 2", "tap btnMyClub", "wait 1", "tap rBtnFriends", "wait 1", "tap btnViewFriendsProfile#2", "wait 1",
			"tap guiMyProfile/btnSendMessage", "wait 1", "tap btnSendFriendMessage", "show", "tap stickerKiko1/rBtnSticker", "tap rBtnMessage#2", "tap btnSendFriendMessage", "wait 1",
			"tap btnViewFriendsProfile#2", "wait 1", "tap guiMyProfile/btnSendMessage", "wait 1", "show", "tap stickerKiko2/rBtnSticker", "tap btnSendFriendMessage", "wait 1", "show",
			"tap btnCloseMyClub", "tap btnSocial", "wait 1", "tap btnViewProfile#2", "wait 1", "tap btnMessageFriend", "wait 1", "tap btnMilly", "tap icon_3", "tap msg_4", "tap btnSendMessage", "wait 1");
		Assert.Contains("guiSendMessage/txtInstruction: \"Choose a sticker.\"", log);
		string[] shows = log.Split("scene: ");
		Assert.DoesNotContain("rBtnSticker: radio on", shows[2]);
		Assert.Contains("guiSendMessage/txtInstruction: \"Choose a message.\"", shows[3]);
		Assert.Contains("OnSendMessageSuccessEvent: MSG_FRIEND_02", log);
		Assert.Contains("OnSendMessageSuccessEvent: 4", log);
		string msgs = OnServer(bob).GetProperty("Messages").ToString();
		Assert.Contains("Message{0,1,MSG_FRIEND_02}", msgs);
		Assert.Contains("Message{1,3,MSG_FRIEND_04}", msgs);
	}

	// Two taps on send before the answer: one message reaches Bob, the page goes back once.
	[Fact]
	public void AMessageTappedTwiceIsSentOnce()
	{
		JsonElement ann = Ann(), bob = Player("Bob");
		Link(ann, bob);
		string log = PlayFrom("Room_Dorm", "wait 2", "tap btnSocial", "wait 1", "tap btnViewProfile#2", "wait 1", "tap btnMessageFriend", "wait 1",
			"tap btnMilly", "tap icon_3", "tap msg_4", "tap btnSendMessage", "tap btnSendMessage", "wait 1");
		Assert.Single(Regex.Matches(log, "OnSendMessageSuccessEvent: 4"));
		Assert.Single(Regex.Matches(OnServer(bob).GetProperty("Messages").ToString(), "MSG_FRIEND_04"));
	}

	// Bob's like, message and friend notice come with the room's first poll: after the errand
	// toasts, the like's toast with 5 hearts and 10 experience, the notice's toast, the message
	// counted as mail; the message and notice are kept.
	[Fact]
	public void MessagesAndLikesArriveByTheRoomsPollWithTheirRewards()
	{
		JsonElement ann = Ann(), bob = Player("Bob");
		Post("rate" + Auth(bob), "{\"uid\":\"" + Id(ann) + "\",\"msg\":\"Like{3}\",\"board\":\"Ratings\",\"score\":1}");
		Post("msg" + Auth(bob), "{\"uid\":\"" + Id(ann) + "\",\"msg\":\"Message{0,4,MSG_FRIEND_03}\"}");
		Post("msg" + Auth(bob), "{\"uid\":\"" + Id(ann) + "\",\"msg\":\"AddedFriend\"}");
		string[] shows = PlayFrom("Room_Dorm", "wait 1", "show", "wait 4", "tap btnCloseNotification", "wait 5", "tap btnCloseNotification", "wait 5", "show",
			"tap btnCloseNotification", "wait 5", "show").Split("scene: ");
		Assert.Contains("m_lblHearts: \"0\"", shows[1]);
		Assert.Contains("lblInfo: \"Bob liked your dorm room!\"", shows[2]);
		Assert.Contains("m_lblHearts: \"5\"", shows[2]);
		Assert.Contains("lblInfo: \"Bob added you as a friend!\"", shows[3]);
		Assert.Contains("lblMailCount: \"1\"", shows[3]);
		string prefs = Prefs().Replace("\\u0022", "'");
		Assert.Contains("'xp':10", prefs);
		Assert.Contains("'msg':'MSG_FRIEND_03'", prefs);
		Assert.Contains("'msg':'POPUP_ADDEDFRIEND_MESSAGE'", prefs);
		Assert.Equal(0, OnServer(ann).GetProperty("Messages").GetArrayLength());
	}

	// Bob's kept message and friend notice, in the NGUI mail (reply offered: he is a friend) and
	// the club's messages, from which a visit to his dorm that failed offline is tried again.
	[Fact]
	public void TheMailIsReadInEitherUi()
	{
		JsonElement ann = Player("Ann", true), bob = Player("Bob");
		Link(ann, bob);
		string from = "{\"uid\":\"" + Id(bob) + "\",\"na\":\"Bob\",";
		Fairy(ann, "Ann", 2, ",\"ml\":[" + from + "\"SC\":1,\"ST\":4,\"msg\":\"MSG_FRIEND_03\",\"ty\":3,\"iti\":true}," + from + "\"msg\":\"POPUP_ADDEDFRIEND_MESSAGE\",\"ty\":5,\"iti\":true}]");
		string[] shows = PlayFrom("Room_Dorm", "wait 2", "tap btnSocial", "tap tabMail", "wait 1", "show", "tap imgMenuUnderlay", "tap btnMyClub", "wait 1", "tap rBtnMessages", "wait 1", "show",
			"net off", "tap btnViewMyFriend#1", "wait 1", "show", "net on", "tap btnViewMyFriend#1", "wait 4", "show").Split("scene: ");
		Assert.Matches("MailItem\\(Clone\\)/lblTitle: \"Bob\"\\s.*lblMessage: \"Thanks for being my friend!\"", shows[1]);
		Assert.Contains("MailItem(Clone)/btnReply: button enabled", shows[1]);
		Assert.Matches("sprIconPet01: anim 4[\\s\\S]*txtMessage: \"Thanks for being my friend!\"\\s.*txtSender: \"From: Bob\"", shows[2]);
		Assert.Contains("guiMyMessages/txtNumMessages: \"Messages: 2 / 20\"", shows[2]);
		Assert.Contains("We could not find Bob's dorm.", shows[3]);
		Assert.StartsWith("Room_FriendsDorm", shows[4]);
	}

	// The theme poll asks, the stand-in refuses: no theme is set.
	[Fact]
	public void TheThemePollIsRefusedAndNoThemeIsSet()
	{
		Ann();
		string log = PlayFrom("Room_Dorm", "wait 5");
		Assert.DoesNotContain("Fetched theme data ok", log);
		Assert.Contains("\"ThemeCheckTime\"", Prefs());
		Assert.DoesNotContain("CurrentTheme", Prefs());
	}
}

// The rules the friends jobs rest on, in-process.
public class FriendsRulesTests : GameTest
{
	static JSON Message(string nik, string msg)
	{
		JSON m = new JSON();
		if (nik != null)
			m["nik"] = nik;
		if (msg != null)
			m["msg"] = msg;
		return m;
	}

	// A like without a number is dropped, one past 19 shows the last Umbrix, a message with no
	// sender or text is a like from Somebody; each like gives 5 hearts. A system message whose
	// text isn't stored is skipped, and the rest of the batch is still read.
	[Fact]
	public void LikesAreReadWithinTheirBoundsAndDefaults()
	{
		Load("Room_Dorm");
		ToastManager.RemoveAllToasts(false);
		int hearts = PlayerManager.CurrencyInGame;
		RoomEditor.instance.OnFetchMessagesSuccessEvent(new System.Collections.Generic.List<object> { Message("Alfea", "Message{0,0,MSG_SYS_UNKNOWN}"), Message("Bob", "Like{x}"), Message("Bob", "Like{40}"), Message(null, null) }, null);
		Assert.Equal(hearts + 10, PlayerManager.CurrencyInGame);
		Assert.Equal(eAlfeaCharacter.UMBRIXHUMAN1 + 19, ToastManager.GetActiveToast().m_Character);
		Assert.Equal("Bob liked your dorm room!", ToastManager.GetActiveToast().m_Text);
		ToastManager.RemoveActiveToast();
		Assert.Equal(eAlfeaCharacter.UMBRIXHUMAN1, ToastManager.GetActiveToast().m_Character);
		Assert.Equal("Somebody liked your dorm room!", ToastManager.GetActiveToast().m_Text);
		ToastManager.RemoveActiveToast();
		Assert.Null(ToastManager.GetActiveToast());
	}

	// Twenty messages are kept, newest first: the 21st pushes out the oldest.
	[Fact]
	public void TheTwentyNewestMessagesAreKept()
	{
		for (int i = 0; i <= 20; i++)
			PlayerManager.AddPlayerMessage("b", "Bob", eMessageType.FRIEND, 0, 0, "m" + i);
		System.Collections.Generic.List<PlayerManager.PlayerMessage> kept = PlayerManager.GetPlayerMessages();
		Assert.Equal(20, kept.Count);
		Assert.Equal("m20", kept[0].Message);
		Assert.Equal("m1", kept[19].Message);
	}

	// A liked dorm counts for a minute; liking it again renews its mark, which stays its own.
	[Fact]
	public void ALikedDormCountsForAMinute()
	{
		int now = (int)TimeManager.GetTime();
		Helpers.MarkFriendsDormAsLiked(now - 61, "bob");
		Assert.Equal(0, Helpers.GetNumDormsLiked());
		Assert.False(Helpers.IsFriendsDormLiked(now, "bob"));
		Helpers.MarkFriendsDormAsLiked(now, "bob");
		Assert.Equal(1, Helpers.GetNumDormsLiked());
		Assert.True(Helpers.IsFriendsDormLiked(now, "bob"));
		Assert.False(Helpers.IsFriendsDormLiked(now, "cat"));
		Assert.Single(PlayerPrefsX.GetStringArray("DormsLiked", ','));
	}
}
