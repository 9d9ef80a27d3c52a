using System.IO;
using UnityEngine;
using Xunit;

// Social sharing and the simulator mini-game through the start: Ann, a fairy of house 3
// (index 1) at the level given, with the hearts given, who has been in her dorm and seen its wings.
public class JobsSimulatorTests : JobTest
{
	// The round's first hologram (seeded Random) is an enemy on orb node 2, about 4 s into the
	// round; this swipe throws at it.
	const string Throw = "drag 512 384 668 508";

	void Save(int level, int hearts, string more = "")
	{
		SetPrefs("playermanager16", "{\"pd\":{\"na\":\"Ann\",\"ho\":3,\"cg\":" + hearts + ",\"fl\":" + level + ",\"plv\":4,\"lu\":39,\"hwcsp\":1" + more + "}}",
			"SimulatorNumSpells", 25, "SimulatorCostume", 0);
	}

	// A new look from the club's profile and a graduation at the end of the level-up ceremony are
	// posted (a round's score: below).
	[Fact]
	public void NewLookAndGraduationAreShared()
	{
		Save(11, 500);
		string log = PlayFrom("Room_Dorm", "wait 1", "tap btnMenuRollout", "tap btnMyClub", "wait 1", "tap btnShare", "tap btnShareFacebook", "wait 1", "show");
		Assert.Contains("Facebook share: link=http://share.example/app?x=e, name=Fairy school, picture=http://images.example/social/avatar-generic.jpg?BustIt, caption=My new look at Alfea!, description=A new style for Ann", log);
		Assert.Contains("txtInstruction: \"Message sent!\"", Shows(log)[1]);

		log = PlayFrom("Room_LevelUp", "wait 5", "tap Bubble1", "wait 3", "tap Bubble2", "wait 3", "tap btnPage1", "tap btnPage3", "wait 2", "tap Bubble3", "wait 3", "show", "tap btnShareTwitter", "wait 1");
		Assert.Contains("txtMessage: \"Congratulations Ann on your graduation!\"", Shows(log)[1]);
		Assert.Contains("Twitter status update: Congratulations Ann http://share.example/app?x=d (image " + Path.Combine(PlayerDir, "twitterCeremony.png") + ")", log);
		Assert.True(File.Exists(Path.Combine(PlayerDir, "twitterCeremony.png")));
	}

	// Below level 11 the map and the dorm's portal open the locked panel, not the spell panel.
	[Fact]
	public void SimulatorIsLockedBelowItsLevel()
	{
		Save(5, 500);
		string[] shows = Shows(PlayFrom("Room_Dorm", "wait 1", "tap btnMenu", "tap tabMap", "wait 1", "tap btnSimulator", "wait 1", "show",
			"tap btnCloseLocked", "wait 0.5", "tap SimPortal", "wait 0.5", "show"));
		Assert.Contains("pnlSimulatorLocked(Clone)/btnCloseLocked", shows[1]);
		Assert.Contains("pnlSimulatorLocked(Clone)/btnCloseLocked", shows[2]);
		Assert.DoesNotContain("pnlSpellPurchase", shows[1] + shows[2]);
	}

	// From the portal, 50 spells for 90 hearts in the Bloomix costume (above level 19); from the
	// map with 20 hearts, the 25-heart pack is refused.
	[Fact]
	public void SpellPackAndCostumeArePaidForAndTooFewHeartsAreRefused()
	{
		Save(20, 500);
		string log = PlayFrom("Room_Dorm", "wait 1", "tap SimPortal", "wait 1", "tap btnSpells3", "tap btnBloomix", "tap btnPlaySimulator", "show", "wait 4", "show");
		string[] shows = Shows(log);
		Assert.Contains("m_lblHearts: \"410\"", shows[1]);
		Assert.Contains("Avatars/Models/Top/FemaleTop611Style01", log);
		Assert.StartsWith("Room_SimulatorRoom", shows[2]);
		Assert.Contains("m_lblCurrentSpells: \"50\"", shows[2]);

		Save(11, 20);
		shows = Shows(PlayFrom("Room_Dorm", "wait 1", "tap btnMenu", "tap tabMap", "wait 1", "tap btnSimulator", "wait 1", "tap btnPlaySimulator", "wait 1", "show"));
		Assert.StartsWith("Room_Dorm", shows[1]);
		Assert.Contains("pnlSpellPurchase(Clone)/pfbPopupMessage(Clone)/lblText: \"You do not have enough hearts.\"", shows[1]);
		Assert.Contains("m_lblHearts: \"20\"", shows[1]);
	}

	// A swipe throws a spell that hits the enemy (10 points); the round ends after its 60 s and its
	// score, a new best, is saved and posted; it also goes to VK's share page.
	[Fact]
	public void SwipesThrowSpellsThatScoreUntilTheTimeIsUpAndTheScoreIsShared()
	{
		Save(11, 500, ",\"shs\":5");
		string log = PlayFrom("Room_SimulatorRoom", "wait 10", Throw, "wait 1", "show", "wait 60", "show",
			"tap btnScoreFacebook", "wait 1", "tap btnScoreTwitter", "wait 1", "tap btnScoreVK", "show");
		string[] shows = Shows(log);
		Assert.Contains("m_lblCurrentScore: \"10\"", shows[1]);
		Assert.Contains("m_lblCurrentSpells: \"24\"", shows[1]);
		Assert.Contains("lblGameState: \"Time's up!\"", shows[2]);
		Assert.Contains("pnlHighScore/m_lblScore: \"10\"", shows[2]);
		Assert.Contains("\\u0022shs\\u0022:10", Prefs());
		Assert.Contains("description=I scored 10 as a Believix fairy!", log);
		Assert.Contains("Twitter status update: I scored 10 as a Believix fairy!. Ann http://share.example/game?x=d", log);
		Assert.True(File.Exists(Path.Combine(PlayerDir, "twitterAvatar.png")));
		Assert.Contains("OpenURL: http://vk.com/share.php?url=http%3A%2F%2Fshare.example%2Fgame%3Fx%3De&title=You+just+scored+10+Believix+fairy", log);
		Assert.Contains("pfbPopupMessage(Clone)/lblText: \"Score shared!\"", shows[3]);
	}

	// A round below the best keeps it; Next offers the packs again: Play pays and starts a new round,
	// Quit goes back to the dorm.
	[Fact]
	public void HighScoreIsKeptAndTheRoundIsReplayedOrLeft()
	{
		Save(11, 500, ",\"shs\":30");
		string[] shows = Shows(PlayFrom("Room_SimulatorRoom", "wait 70", "tap btnScoreNext", "wait 0.5", "show", "tap btnPlaySimulator", "wait 4", "show", "tap btnQuitSimulator", "wait 3", "show"));
		Assert.Contains("pnlSpellPurchase/m_lblHighScore: \"30\"", shows[1]);
		Assert.Contains("m_lblCurrentSpells: \"10\"", shows[2]);
		Assert.Contains("m_lblTimeRemaining: \"60s\"", shows[2]);
		Assert.StartsWith("Room_Dorm", shows[3]);
		Assert.Contains("m_lblHearts: \"475\"", shows[3]);
	}
}

// A failed login, in-process where a test may make it fail: the score panel and the club's sharing
// panel give its message, and the next try logs in and posts.
public class JobsSimulatorLoginTests : GameTest
{
	static void Fails(string button, System.Action fail, string message, string posted)
	{
		FacebookCombo.init();
		TwitterCombo.init("", "");
		fail();
		Host.Tap(button);
		Host.Run(0.5f);
		Assert.Contains(message, Host.Show());
		int before = Count(posted);
		Host.Tap(button);
		Host.Run(0.5f);
		Assert.Equal(before + 1, Count(posted));
	}

	static int Count(string text)
	{
		return Host.Show().Split(text).Length - 1;
	}

	[Fact]
	public void FailedLoginGivesItsMessageAndTheNextTryPosts()
	{
		Load("Room_SimulatorRoom", "{\"pd\":{\"na\":\"Ann\",\"ho\":3,\"fl\":11,\"plv\":4,\"lu\":39}}");
		Host.Run(70f);
		Fails("btnScoreFacebook", () => FacebookCombo.FailNextLogin = true, "lblText: \"Sharing on Facebook failed.\"", "lblText: \"Score shared!\"");
		Fails("btnScoreTwitter", () => TwitterCombo.FailNextLogin = true, "lblText: \"Sharing on Twitter failed.\"", "lblText: \"Score shared!\"");

		Host.LoadScene("Room_Dorm");
		Host.Run(1f);
		Host.Tap("btnMenuRollout");
		Host.Tap("btnMyClub");
		Host.Run(1f);
		Host.Tap("btnShare");
		Fails("btnShareFacebook", () => FacebookCombo.FailNextLogin = true, "txtInstruction: \"Sharing on Facebook failed.\"", "txtInstruction: \"Message sent!\"");
		Fails("btnShareTwitter", () => TwitterCombo.FailNextLogin = true, "txtInstruction: \"Sharing on Twitter failed.\"", "txtInstruction: \"Message sent!\"");

		// A second tap while the login dialog is open is ignored: one login, one post, one reward.
		TwitterCombo.init("", "");
		int shared = PlayerManager.GetPlayerMessages().FindAll(m => m.Type == eMessageType.TWITTERPOST_NEWLOOK).Count;
		PopupSocialSharing sharing = GameObject.Find("containerSocialSharing").GetComponent<PopupSocialSharing>();
		sharing.OnTwitterEvent();
		sharing.OnTwitterEvent();
		Host.Run(0.5f);
		Assert.Equal(shared + 1, PlayerManager.GetPlayerMessages().FindAll(m => m.Type == eMessageType.TWITTERPOST_NEWLOOK).Count);
	}
}
