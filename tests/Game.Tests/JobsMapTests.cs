using UnityEngine;
using Xunit;

// The castle map and moving-around jobs, through the start as a person runs them.
public class JobsMapTests : JobTest
{
	const int Greenhouse = 1 << (int)eAlfeaLocation.GREENHOUSE;

	// A level 2 fairy past the intro who has seen every place but the locked ones; then any other prefs.
	void Fairy(int locked, params object[] more)
	{
		SetPrefs("playermanager16", Level2(locked: locked));
		SetPrefs(more);
	}

	[Fact]
	public void LookingAroundZoomingAndEnteringAPlaceAndALockedOneRefused()
	{
		Fairy(Greenhouse);
		string[] shows = PlayFrom("MainMenu", "wait 2", "tap Greenhouse", "wait 2", "show", "touch 500 384", "wait 2", "show",
			"drag 300 400 900 400", "wait 1", "touch 500 384", "wait 2", "show", "tap btnGoBack", "wait 2", "tap guiDorm", "wait 2", "show",
			"tap btnGoToRoom", "wait 0.6", "show", "wait 3", "show").Split("scene: ");
		Assert.DoesNotContain("RoomEntryBox", shows[1]);
		Assert.DoesNotContain("RoomEntryBox", shows[2]);
		Assert.Contains("m_lblRoomName: \"Magic Archive\"", shows[3]);
		Assert.Contains("m_lblRoomName: \"My Dorm\"", shows[4]);
		Assert.StartsWith("LoadingScreen", shows[5]);
		Assert.StartsWith("Room_Dorm", shows[6]);
	}

	[Fact]
	public void MapMenuJumpsToUnlockedRoomsAndBackToTheCastle()
	{
		Fairy(Greenhouse);
		string log = PlayFrom("MainMenu", "wait 2", "tap btnMenu", "tap tabMap", "wait 1", "show", "tap btnGreenhouse", "tap btnHerb", "wait 3", "show",
			"tap btnMenu", "tap tabMap", "wait 1", "tap btnAlfea", "wait 3", "show");
		string[] shows = log.Split("scene: ");
		Assert.Contains("btnGreenhouse: button disabled", shows[1]);
		Assert.DoesNotContain("GoToScreen: GREENHOUSE", log);
		Assert.StartsWith("Room_Herbology", shows[2]);
		Assert.StartsWith("MainMenu", shows[3]);
	}

	// A new errand and a moonpetal ready in the greenhouse: the errand's banner opens the
	// quests, the item's (shown once the menu is closed) goes to the greenhouse.
	[Fact]
	public void ToastsLeadToTheQuestsOrWhereTheItemIsReady()
	{
		// Every errand but the first is done, so its toast is the only new-errand one.
		Fairy(0, "taskmanager16", "{\"tmd\":{\"tId\":1},\"til\":[{\"tid\":\"1\",\"ty\":0,\"iid\":\"Herb01\",\"ts\":1,\"loc\":3,\"st\":0}]}",
			"errandmanager16", ErrandsDone("1"));
		string[] shows = PlayFrom("MainMenu", "wait 5", "tap btnNotification", "wait 1", "show", "tap imgMenuUnderlay", "wait 4",
			"show", "tap btnNotification", "wait 3", "show").Split("scene: ");
		Assert.Contains("lblInfo: \"New errand: A Bed of Your Own\"", shows[1]);
		Assert.Contains("tabQuests: button enabled; toggle on", shows[1]);
		Assert.Contains("lblInfo: \"Moonpetal is ready in the Greenhouse!\"", shows[2]);
		Assert.StartsWith("Room_Greenhouse", shows[3]);
	}

	// The errand's banner closed twice, the second time while it slides out: the item's banner
	// still comes next.
	[Fact]
	public void AToastClosedWhileSlidingOutLeavesTheNextOne()
	{
		Fairy(0, "taskmanager16", "{\"tmd\":{\"tId\":1},\"til\":[{\"tid\":\"1\",\"ty\":0,\"iid\":\"Herb01\",\"ts\":1,\"loc\":3,\"st\":0}]}",
			"errandmanager16", ErrandsDone("1"));
		string[] shows = PlayFrom("MainMenu", "wait 5", "show", "tap btnCloseNotification", "wait 0.5", "tap btnCloseNotification", "wait 6", "show").Split("scene: ");
		Assert.Contains("lblInfo: \"New errand: A Bed of Your Own\"", shows[1]);
		Assert.Contains("lblInfo: \"Moonpetal is ready in the Greenhouse!\"", shows[2]);
	}

	// The room-info button opens the Alfea intro (movement tips, then menu tips) and the boutique's.
	[Fact]
	public void RoomInfoOpensTheAlfeaAndBoutiqueIntros()
	{
		Fairy(0, "AlfeaIntroPopupViewed", 1);
		string[] shows = PlayFrom("MainMenu", "wait 2", "tap btnRoomInfo", "wait 1", "tap Dorm", "wait 2", "show", "tap btnIntroOK", "tap btnIntroOK",
			"wait 1", "show", "tap btnToBoutique", "wait 4", "tap btnRoomInfo", "wait 1", "show", "tap btnIntroOK", "wait 1", "show").Split("scene: ");
		Assert.Contains("pfbPopupAlfeaIntro/popup/lblMessage01: \"Swipe to look around.\"", shows[1]);
		Assert.DoesNotContain("RoomEntryBox", shows[1]);
		Assert.DoesNotContain("pfbPopupAlfeaIntro", shows[2]);
		Assert.StartsWith("AvatarCreator", shows[3]);
		Assert.Contains("pfbPopupBoutiqueRoomIntro/popup/btnIntroOK", shows[3]);
		Assert.DoesNotContain("pfbPopupBoutiqueRoomIntro", shows[4]);
	}

	// In the dorm: the club (the profile) and the diary (the errands), then the boutique, the castle.
	[Fact]
	public void TopLeftMenusOpenClubAndDiaryAndGoToBoutiqueCastleAndDorm()
	{
		Fairy(0);
		string[] shows = PlayFrom("Room_Dorm", "wait 3", "tap btnMyClub", "wait 1", "show", "tap btnCloseMyClub", "tap btnDiary", "wait 1", "show",
			"tap btnCloseDiary", "wait 1", "tap btnToBoutique", "wait 4", "show", "tap btnToCastle", "wait 4", "show", "tap btnToDorm", "wait 4", "show").Split("scene: ");
		Assert.Contains("guiMyProfile/txtPlayerName: \"Ann\"", shows[1]);
		Assert.Contains("txtErrandTitle: \"A Bed of Your Own\"", shows[2]);
		Assert.DoesNotContain("guiMyProfile", shows[2]);
		Assert.StartsWith("AvatarCreator", shows[3]);
		Assert.StartsWith("MainMenu", shows[4]);
		Assert.StartsWith("Room_Dorm", shows[5]);
	}
}

public class RoomPopupTests : GameTest
{
	// The room's club and diary let only their own layer take input and give it back on closing;
	// a club opened again still sends the player to Bloom's dorm.
	[Fact]
	public void ClubAndDiaryTakeTheUiMaskAndGiveItBackAndAReopenedClubStillLeads()
	{
		Load("Room_Dorm");
		EZCameraSettings pointer = UIManager.instance.uiCameras[UIManager.instance.uiCameras.Length - 1];
		int room = (1 << LayerMask.NameToLayer("GUI")) | (1 << LayerMask.NameToLayer("GUIItemSelection"));
		RoomEditor.instance.OnOpenMyClubEvent(0);
		RoomEditor.instance.OnOpenMyClubEvent(0);
		Assert.Equal(1 << LayerMask.NameToLayer("MyClub"), pointer.mask);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<PopupMyClub>());
		PopupMyClub.instance.Hide();
		Host.Frame();
		Assert.Equal(room, pointer.mask);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<PopupMyClub>());

		RoomEditor.instance.OnOpenDiaryEvent();
		Assert.Equal(1 << LayerMask.NameToLayer("Diary"), pointer.mask);
		Host.Run(1f);
		Host.Tap("btnCloseDiary");
		Host.Run(1f);
		Assert.Equal(room, pointer.mask);

		RoomEditor.instance.OnOpenMyClubEvent(0);
		PopupMyClub.instance.OnGoToBloomsDormEvent();
		Host.Run(1f);
		Assert.Equal("Room_Bloom", PlayerPrefs.GetString("GameInfo_LoadingScene"));
	}
}
