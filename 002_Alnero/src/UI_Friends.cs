/*
 * Shows the friends tab. Each time the page is enabled it requests the friend list from
 * ServerManager and rebuilds a scroll list: Bloom's entry comes first, then a spacer and an entry
 * for each friend. Clicking a friend opens the profile page. Bloom's profile opens at once; for
 * any other friend the profile opens only after that friend's data has downloaded. Every handler
 * unsubscribes both of its success and fail events when it runs, and OnDisable removes them all. A
 * flag blocks new profile clicks while a download is pending. UIFriendSummary holds the name, id,
 * badge and stats that the entries and the profile read.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * Friend Summary.
 **/
public class UIFriendSummary
{
	/// <summary>
	/// Reads nik and uid from the entry. The badge comes from the optional "dat" object only when
	/// "badge" is present, and the four stats are read only when "fairyLevel" is present. Otherwise
	/// they keep their defaults: badge -1, level -2 and counts 0.
	/// </summary>
	public UIFriendSummary(JSON friend)
	{
		Json = friend;
		m_nik = friend.ToString("nik");
		m_uid = friend.ToString("uid");
		
		JSON dat = friend["dat"] as JSON;
		if( dat != null ) 
		{
			// GetBadge
			if( dat.ContainsJSON("badge") )
			{
				m_badge = dat.ToInt("badge");
			}
			
			// Fairy Trainer
			if( dat.ContainsJSON("fairyLevel") )
			{
				m_fairyLevel = dat.ToInt("fairyLevel");
				m_numAvatarItems = dat.ToInt("numAvatarItems");
				m_numDormItems = dat.ToInt("numDormItems");
				m_totalSkillValue = dat.ToInt("totalSkillValue");
			}
		}
	}

	/// <summary>
	/// Builds a summary from values, as is done for Bloom. Json stays null, and the item counts and
	/// skill total stay 0.
	/// </summary>
	public UIFriendSummary(string nik, string uid, int badge, int fairylevel)
	{
		m_nik = nik;
		m_uid = uid;
		m_badge = badge;
		m_fairyLevel = fairylevel;
	}

	/// <summary>
	/// The server's entry this summary was read from (null for one made from values); the EZ GUI
	/// friend lists keep these.
	/// </summary>
	public readonly JSON Json;
	public string Nik { get { return m_nik; } }
	public string Uid { get { return m_uid; } }
	public int Badge { get { return m_badge; } }
	public int FairyLevel { get { return m_fairyLevel; } }
	public int NumAvatarItems { get { return m_numAvatarItems; } }
	public int NumDormItems { get { return m_numDormItems; } }
	public int TotalSkillValue { get { return m_totalSkillValue; } }

	private string m_nik = null;
	private string m_uid = null;
	private int m_numAvatarItems = 0;
	private int m_numDormItems = 0;
	private int m_totalSkillValue = 0;
	private int m_badge = -1; //(-1 is no badge)
	private int m_fairyLevel = -2; // Default to -2 = (NoValidYetRevieved)
}

public class UI_Friends : MonoBehaviour, IMenuTabPage {
	public GameObject m_AddFriendPopup;
	
	/// <summary>
	/// Holds every spacer and entry that BuildScrollList instantiated, so the next rebuild can
	/// destroy them.
	/// </summary>
	private List<GameObject> m_friendObjects = new List<GameObject>();
	/// <summary>
	/// The success handler swaps in the server's list object, so this initial capacity only matters
	/// before the first download.
	/// </summary>
	private List<UIFriendSummary> m_friendsList = new List<UIFriendSummary>(64);
	
	public GameObject m_objFriendProfile;
	
	private GameObject m_pfbMyFriendsItem;
	private GameObject m_pfbMyFriendsSpacer;

	private string lastFriendSelected = string.Empty;
	
	public GameObject m_pnlFriendItems;
	public GameObject m_mainPage;
	
	public GameObject m_lblLiteNoFriends;
	public UIButton m_btnAddFriends;

	/// <summary>
	/// Set while a friend's data download is pending. viewProfilePressed ignores clicks until a
	/// handler clears it.
	/// </summary>
	bool isFriendSelectBlocked = false;
	UIFriendSummary m_activeFriend = null;
	private UIWidget m_pageWidget;
	private UI_Menu.MenuState m_currentOpenState;
	private float m_openTransition = 0f;

	
	// Use this for initialization
	void Start () {
		// BuildScrollList instantiates both prefabs for every entry and spacer.
		m_pfbMyFriendsItem = Resources.Load<GameObject>("UI/Social/pfbFriendEntry");
		m_pfbMyFriendsSpacer = Resources.Load<GameObject>("UI/Social/objFriendsSpacer");
	}
	
	// Update is called once per frame
	void Update () {
		UpdateOpenState();
	}
	
	public void addFriendsPressed()
	{
		m_AddFriendPopup.SetActive(true);
	}
	
	public void viewProfilePressed(UIFriendSummary friendSummary)
	{
		if(isFriendSelectBlocked)
		{
			return;
		}

		// Make sure you do not try to click friends too fast.
		isFriendSelectBlocked = true;

		if (null != SoundFXManager.instance)
		{
			SoundFXManager.instance.PlaySound("Go", 1.0f);
		}

		// Bloom needs no download, so her profile opens immediately and the click block is lifted
		// at once.
		if(friendSummary.Nik == "Bloom")
		{
			m_objFriendProfile.SetActive(true);
			m_objFriendProfile.GetComponent<UI_FriendProfile>().Setup(friendSummary);
			m_mainPage.SetActive(false);

			// Bloom doesn't cause trouble so you can click stuff super fast! YAY!
			isFriendSelectBlocked = false;
			m_activeFriend = friendSummary;
		}
		else
		{
			// Stores the selected friend's summary in PlayerPrefs under the LastSelectedFriend
			// keys before the download starts.
			PlayerPrefs.SetString("LastSelectedFriendNik", friendSummary.Nik);
			PlayerPrefs.SetString("LastSelectedFriendUid", friendSummary.Uid);
			PlayerPrefs.SetInt("LastSelectedFriendBadge", friendSummary.Badge);
			PlayerPrefs.SetInt("LastSelectedFriendLevel", friendSummary.FairyLevel);
			PlayerPrefs.SetInt("LastSelectedFriendAvatarItems", friendSummary.NumAvatarItems);
			PlayerPrefs.SetInt("LastSelectedFriendDormItems", friendSummary.NumDormItems);
			PlayerPrefs.SetInt("LastSelectedFriendCombinedSkills", friendSummary.TotalSkillValue);
			
			// The handlers are subscribed before the request starts, so a result raised during
			// LoadFriendData is not missed.
			ServerManager.DownloadFriendDataSuccessEvent += OnDownloadFriendToViewSuccessEvent;
			ServerManager.DownloadFriendDataFailEvent += OnDownloadFriendToViewFailEvent;
			
			lastFriendSelected = friendSummary.Nik;
			
			Utils.DebugLog("Loading friend data: " + lastFriendSelected);
			ServerManager.instance.LoadFriendData(friendSummary.Uid);

			// The success handler reads m_activeFriend to fill the profile, so it must point at
			// the clicked friend.
			m_activeFriend = friendSummary;
		}
	}
	
	public void Show()
	{		
		Utils.DebugLog("show");

		// Outside the editor, on any platform except iPhone, when there is no network this hides
		// the loading icon and returns without a request. The existing entries stay on screen.
		if (!Application.isEditor && Application.platform != RuntimePlatform.IPhonePlayer && Application.internetReachability == NetworkReachability.NotReachable)
		{
			if(PopupMyClub.instance != null)
			{
				PopupMyClub.instance.SetLoadingIconState(false, Vector3.zero);
			}
			return;
		}

		if (null != ServerManager.instance)
		{
			ServerManager.DownloadFriendListSuccessEvent += OnDownloadFriendListSuccessEvent;
			ServerManager.DownloadFriendListFailEvent += OnDownloadFriendListFailEvent;

			m_friendsList.Clear();
			ServerManager.instance.FetchFriendsList();
			
		}
	}
	
	public void Hide()
	{
	}
	
	/// <summary>
	/// Re-enabling the page always refetches and rebuilds the list.
	/// </summary>
	void OnEnable()
	{
		Show();
	}
	
	
	/// <summary>
	/// Removes all four handlers, so a server reply that arrives after the page closes does not
	/// touch it.
	/// </summary>
	void OnDisable()
	{
		ServerManager.DownloadFriendListSuccessEvent -= OnDownloadFriendListSuccessEvent;
		ServerManager.DownloadFriendListFailEvent -= OnDownloadFriendListFailEvent;
		
		ServerManager.DownloadFriendDataSuccessEvent -= OnDownloadFriendToViewSuccessEvent;
		ServerManager.DownloadFriendDataFailEvent -= OnDownloadFriendToViewFailEvent;
	}
	/**
	 * Success download friend data
	 */
	private void OnDownloadFriendToViewSuccessEvent()
	{
		ServerManager.DownloadFriendDataSuccessEvent -= OnDownloadFriendToViewSuccessEvent;
		ServerManager.DownloadFriendDataFailEvent -= OnDownloadFriendToViewFailEvent;

		isFriendSelectBlocked = false;

		// Connect to Friend Profile.
		m_objFriendProfile.SetActive(true);
		// Uses the friend saved in viewProfilePressed, then swaps the list page out for the
		// profile page.
		m_objFriendProfile.GetComponent<UI_FriendProfile>().Setup(m_activeFriend);
		m_mainPage.SetActive(false);

		Utils.DebugLog("OnDownloadFriendToViewSuccessEvent");
	}
	
	/**
	 * Failed to download friend data
	 */
	private void OnDownloadFriendToViewFailEvent()
	{
		ServerManager.DownloadFriendDataSuccessEvent -= OnDownloadFriendToViewSuccessEvent;
		ServerManager.DownloadFriendDataFailEvent -= OnDownloadFriendToViewFailEvent;
		
		isFriendSelectBlocked = false;
		
		Utils.DebugLog("OnDownloadFriendToViewFailEvent");
	}
	
	/**
	 * Success download friend list
	 */
	private void OnDownloadFriendListSuccessEvent(List<UIFriendSummary> friends)
	{
		ServerManager.DownloadFriendListSuccessEvent -= OnDownloadFriendListSuccessEvent;
		ServerManager.DownloadFriendListFailEvent -= OnDownloadFriendListFailEvent;

		isFriendSelectBlocked = false;
		
		Utils.DebugLog("OnDownloadFriendListSuccessEvent");

		if (m_friendsList != null)
		{
			m_friendsList.Clear();
		}
		
		// The list may be null, and BuildScrollList then shows only Bloom.
		m_friendsList = friends;
		BuildScrollList();

		if (null != SoundFXManager.instance)
		{
			SoundFXManager.instance.PlaySound("LoginSuccess", 1.0f);
		}
	}
	
	/**
	 * Failed to download friend list
	 */
	private void OnDownloadFriendListFailEvent(string strError)
	{
		ServerManager.DownloadFriendListSuccessEvent -= OnDownloadFriendListSuccessEvent;
		ServerManager.DownloadFriendListFailEvent -= OnDownloadFriendListFailEvent;
		
		isFriendSelectBlocked = false;

		Utils.DebugLog("OnDownloadFriendListFailEvent: " + strError);
	}
	
	/// <summary>
	/// Entry n sits at y = -n*160, with Bloom at n = 0. The spacer for friend i sits halfway
	/// between entries i and i+1, at -i*160-80. For example, friend 0 gets its spacer at -80 and
	/// its entry at -160, and friend 1 gets -240 and -320.
	/// </summary>
	private void BuildScrollList()
	{
		// Remove all the Children
		for(int i = 0; i < m_friendObjects.Count; i++)
		{
			Destroy(m_friendObjects[i]);
		}
		m_friendObjects.Clear();
		
		// Resets before the old children are replaced, and again after the new ones are added, so
		// the scroll view fits the new content.
		m_pnlFriendItems.GetComponent<UIScrollView>().ResetPosition();

		// Create all the children

		// First is Bloom
		UIFriendSummary Bloom = new UIFriendSummary("Bloom", string.Empty, 0, PlayerManager.MaxFairyLevel());
		createEntry( Bloom, 0);

		if(m_friendsList == null)
		{
			return;
		}

		// Go through your friends list.
		if(m_friendsList.Count > 0)
		{
			for(int i = 0; i < m_friendsList.Count; i++) 
			{
				// Make a spacer for each friend and set it on their position in 3D space.
				GameObject objFriendSpacer = (GameObject)Instantiate(m_pfbMyFriendsSpacer);
				objFriendSpacer.transform.parent = m_pnlFriendItems.transform;
				objFriendSpacer.transform.localScale = Vector3.one;
				objFriendSpacer.transform.localPosition = new Vector3(0, -i*160-80, 0);
				m_friendObjects.Add(objFriendSpacer);

				UIFriendSummary friend = m_friendsList[i];
				// A null friend still keeps its spacer and its slot, so later entries do not shift
				// up.
				if(friend == null)
				{
					continue;
				}

				System.Int64 badge = -1;
				System.Int64 fairyLevel = 0;
				
				badge = friend.Badge;
				fairyLevel = friend.FairyLevel;

				if(badge > 0 && badge <= 7)
				{
					//Player Owns a Fairy
					createEntry(friend, i+1);
				}
				else
				{
					createEntry(friend, i+1);
				}
			}
		}

		m_pnlFriendItems.GetComponent<UIScrollView>().ResetPosition();
	}

	/// <summary>
	/// Instantiates one list row at slot index, fills its name, level and element icon, and wires
	/// its profile button.
	/// </summary>
	private void createEntry(UIFriendSummary friendSummary, int index)
	{
		GameObject objFriendItem = (GameObject)Instantiate(m_pfbMyFriendsItem);
		objFriendItem.transform.parent = m_pnlFriendItems.transform;
		objFriendItem.transform.localScale = Vector3.one;
		objFriendItem.transform.localPosition = new Vector3(0, -index*160, 0);
		m_friendObjects.Add(objFriendItem);

		UILabel lblTitle 	= objFriendItem.transform.FindChild("lblTitle").GetComponent<UILabel>();
		UILabel lblSubtitle = objFriendItem.transform.FindChild("lblSubtitle").GetComponent<UILabel>();

		// Set text for friends name. -- Default this to data.
		lblTitle.text = friendSummary.Nik;

		// Set the text & level based on the game data.
		string textFairyLevel = friendSummary.FairyLevel.ToString();
		// A level of 10 or more gets " BLOOMIX" appended, so level 12 puts "12 BLOOMIX" in place
		// of "(level)".
		if (friendSummary.FairyLevel >= 10)
		{
			textFairyLevel +=  " BLOOMIX";
		}

		lblSubtitle.text = TextManager.GetText("SOCIAL_FR_LEVEL").Replace("(level)", textFairyLevel);

		// Query the friends badge to set the element icon.
		int pwr = friendSummary.Badge - 1;
		if(pwr < 0)
		{
			pwr = 0;
		}
		if(pwr > 6)
		{
			pwr = 6;
		}
		
		switch(pwr)
		{
		case 0:
			objFriendItem.transform.FindChild("imgLocation").GetComponent<UISprite>().spriteName = "BloomIcon";
			// Only the Bloom icon gets an explicit size. The other sprites keep the size from the
			// freshly instantiated prefab.
			objFriendItem.transform.FindChild("imgLocation").GetComponent<UISprite>().width = 89;
			objFriendItem.transform.FindChild("imgLocation").GetComponent<UISprite>().height = 96;
			break;

		case 1:
			objFriendItem.transform.FindChild("imgLocation").GetComponent<UISprite>().spriteName = "btn_fireMagic";
			break;
			
		case 2:
			objFriendItem.transform.FindChild("imgLocation").GetComponent<UISprite>().spriteName = "btn_lightMagic";
			break;
			
		case 3:
			objFriendItem.transform.FindChild("imgLocation").GetComponent<UISprite>().spriteName = "btn_lifeMagic";
			break;
			
		case 4:
			objFriendItem.transform.FindChild("imgLocation").GetComponent<UISprite>().spriteName = "btn_morphixMagic";
			break;
			
		case 5:
			objFriendItem.transform.FindChild("imgLocation").GetComponent<UISprite>().spriteName = "btn_airMagic";
			break;
			
		case 6:
			objFriendItem.transform.FindChild("imgLocation").GetComponent<UISprite>().spriteName = "btn_technoMagic";
			break;
		}

		UIButton btnClickFriend = objFriendItem.transform.FindChild("btnViewProfile").GetComponent<UIButton>();
		
		// Each closure captures its own summary, and Set replaces any earlier handler on the
		// button.
		EventDelegate.Set(btnClickFriend.onClick, delegate {					
			
			viewProfilePressed(friendSummary);
		});
	}

	/// <summary>
	/// UI_FriendProfile calls this after a friend is removed, whether the removal succeeded or
	/// failed.
	/// </summary>
	public void FP_BackPressed()
	{
		m_objFriendProfile.SetActive(false);
		m_mainPage.SetActive(true);
	}

	public void FP_VisitDorm()
	{
		if (null != SoundFXManager.instance)
		{
			SoundFXManager.instance.PlaySound("Go", 1.0f);
		}

		// Assumes a friend was chosen earlier. m_activeFriend is null until one is. The HUD is in
		// every scene, so the map menu's router (castle, room or boutique) goes there.
		if(m_activeFriend.Nik == "Bloom")
		{
			UI_MenuMap.GoToScreen(eAlfeaLocation.BLOOMS_DORMITORY);
		}
		else
		{
			UI_MenuMap.GoToScreen(eAlfeaLocation.FRIENDS_DORMITORY);
		}

		// Exit the UI.
		this.gameObject.SetActive(false);
	}

	public UI_Menu.MenuState CurrentOpenState { get { return m_currentOpenState; } }

	/// <summary>
	/// The widget is looked up once and cached. MenuTabStatics then updates the state, widget and
	/// transition fields through the refs.
	/// </summary>
	public void SetOpenState(UI_Menu.MenuState newState)
	{
		if (m_pageWidget == null)
		{
			m_pageWidget = gameObject.GetComponent<UIWidget>();
		}
		
		MenuTabStatics.ChangeState(this, newState, ref m_currentOpenState, ref m_pageWidget, ref m_openTransition);
	}
	
	public void UpdateOpenState()
	{
		// Called from Update every frame, so a started open or close transition keeps advancing.
		MenuTabStatics.UpdateOpenState(this, ref m_currentOpenState, ref m_pageWidget, ref m_openTransition);
	}
	
	public GameObject PageObject { get { return gameObject; } }
}
