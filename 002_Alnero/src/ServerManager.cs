using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Alnero;

/// <summary>
/// The game's link to its web service (Alnero.WebServices at ServerUrl). Each call starts a
/// coroutine and answers through one of the static events. The player's uid, secret and nickname
/// are kept in PlayerPrefs (ServerUid, ServerSecret, ServerNick), so a registered player stays
/// registered across starts. ServerManagerCreator makes the one instance, which outlives scenes.
/// </summary>
public class ServerManager : MonoBehaviour
{
	/// <summary>
	/// Address of the game's web service; the start sets it from --server.
	/// </summary>
	public static string ServerUrl = "http://127.0.0.1:8080/";

	public static ServerManager instance;

	public static event Action RegistrationSuccessEvent;
	public static event Action<string> RegistrationFailEvent;
	public static event Action ReRegistrationSuccessEvent;
	public static event Action<string> ReRegistrationFailEvent;
	public static event Action ChangeBadgeSuccessEvent;
	public static event Action<string> ChangeBadgeFailEvent;
	public static event Action<List<string>> SearchPreviousPlayersSuccessEvent;
	public static event Action<string> SearchPreviousPlayersFailEvent;
	public static event Action DownloadPlayerDataSuccessEvent;
	public static event Action DownloadPlayerDataFailEvent;
	public static event Action<List<UIFriendSummary>> DownloadFriendListSuccessEvent;
	public static event Action<string> DownloadFriendListFailEvent;
	public static event Action DownloadFriendDataSuccessEvent;
	public static event Action DownloadFriendDataFailEvent;
	public static event Action SearchForFriendSuccessEvent;
	public static event Action<string> SearchForFriendFailEvent;
	public static event Action<string, int> AddFriendSuccessEvent;
	public static event Action<string> AddFriendFailEvent;
	public static event Action AddedFriendNotificationSuccessEvent;
	public static event Action AddedFriendNotificationFailEvent;
	public static event Action RemoveFriendSuccessEvent;
	public static event Action<string> RemoveFriendFailEvent;
	public static event Action SendMessageSuccessEvent;
	public static event Action<string> SendMessageFailEvent;
	public static event Action<long, long> RedeemCouponSuccessEvent;
	public static event Action RedeemCouponFailEvent;
	public static event Action<JSON> FetchSettingsSuccessEvent;
	public static event Action FetchSettingsFailEvent;
	public static event Action<List<object>, JSON> FetchMessagesSuccessEvent;
	public static event Action FetchMessagesFailEvent;
	public static event Action<JSON> DownloadThemeDataSuccessEvent;
	public static event Action DownloadThemeDataFailEvent;
	public static event Action<string> SavePlayerDataSuccessEvent;
	public static event Action SavePlayerDataFailEvent;
	public static event Action<List<object>> FetchPacksSuccessEvent;
	public static event Action FetchPacksFailEvent;

	const string Lang = "en";

	WebServices ws;
	string foundFriendUid;

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
		ws = new WebServices(ServerUrl);
		ws.Initialise(PlayerPrefs.GetString("ServerUid", string.Empty), PlayerPrefs.GetString("ServerSecret", string.Empty), PlayerPrefs.GetString("ServerNick", string.Empty));
	}

	public void RegisterPlayerName(string name)
	{
		Call(ws.RegisterPlayer(name, Lang), r => { KeepIdentity(); if (null != RegistrationSuccessEvent) { RegistrationSuccessEvent(); } }, e => { if (null != RegistrationFailEvent) { RegistrationFailEvent(e); } });
	}

	/// <summary>
	/// False, and no event, while the player is not registered.
	/// </summary>
	public bool RegisterPlayerBadge(int house)
	{
		if (!ws.Registered)
			return false;
		Call(ws.StorePlayerData("Badge", WebData.QuickDict("badge", house)), r => { if (null != ChangeBadgeSuccessEvent) { ChangeBadgeSuccessEvent(); } }, e => { if (null != ChangeBadgeFailEvent) { ChangeBadgeFailEvent(e); } });
		return true;
	}

	public void ReRegisterPlayerName(string name)
	{
		Call(ws.ReRegisterPlayer(name, Lang), r => { KeepIdentity(); if (null != ReRegistrationSuccessEvent) { ReRegistrationSuccessEvent(); } }, e => { if (null != ReRegistrationFailEvent) { ReRegistrationFailEvent(e); } });
	}

	/// <summary>
	/// Finds the nicknames registered earlier on this device.
	/// </summary>
	public void SearchForPreviousPlayers()
	{
		Call(ws.GetDevicePlayers(), r => { if (null != SearchPreviousPlayersSuccessEvent) { SearchPreviousPlayersSuccessEvent((r["players"] as List<object>).ConvertAll(p => (string)p)); } }, e => { if (null != SearchPreviousPlayersFailEvent) { SearchPreviousPlayersFailEvent(e); } });
	}

	/// <summary>
	/// Forgets the player here; the server keeps them, so the device can take them back.
	/// </summary>
	public void Unregister()
	{
		PlayerPrefs.DeleteKey("ServerUid");
		PlayerPrefs.DeleteKey("ServerSecret");
		PlayerPrefs.DeleteKey("ServerNick");
		PlayerPrefs.Save();
		ws = new WebServices(ServerUrl);
	}

	/// <summary>
	/// Writes the player's saves back where the game reads them (PlayerManager, ErrandManager,
	/// the avatar and the dorm layout). Player data is needed; the others only if stored.
	/// </summary>
	public void LoadPlayerData()
	{
		StartCoroutine(Download(null, new string[] { "playerManager16", "errandManager16", "fairyAvatar16", "dormLayout16" }, new string[] { "playermanager16", "errandmanager16", "MyFairyAvatar16", "PlayerDorm16" }, () => { if (null != DownloadPlayerDataSuccessEvent) { DownloadPlayerDataSuccessEvent(); } }, () => { if (null != DownloadPlayerDataFailEvent) { DownloadPlayerDataFailEvent(); } }));
	}

	public void LoadPlayerDormData()
	{
		StartCoroutine(Download(null, new string[] { "dormLayout16" }, new string[] { "PlayerDorm16" }, () => { if (null != DownloadPlayerDataSuccessEvent) { DownloadPlayerDataSuccessEvent(); } }, () => { if (null != DownloadPlayerDataFailEvent) { DownloadPlayerDataFailEvent(); } }));
	}

	/// <summary>
	/// The friend's dorm layout, kept for the friend's dorm as FriendDorm16.
	/// </summary>
	public void LoadFriendData(string uid)
	{
		StartCoroutine(Download(uid, new string[] { "dormLayout16" }, new string[] { "FriendDorm16" }, () => { if (null != DownloadFriendDataSuccessEvent) { DownloadFriendDataSuccessEvent(); } }, () => { if (null != DownloadFriendDataFailEvent) { DownloadFriendDataFailEvent(); } }));
	}

	/// <summary>
	/// value: JSON text, or a dictionary (the badge).
	/// </summary>
	public void SavePlayerData(string key, object value)
	{
		IDictionary<string, object> data = value as IDictionary<string, object> ?? WebData.DictFromBytes(Encoding.UTF8.GetBytes((string)value));
		Call(ws.StorePlayerData(key, data), r => { if (null != SavePlayerDataSuccessEvent) { SavePlayerDataSuccessEvent(key); } }, e => { if (null != SavePlayerDataFailEvent) { SavePlayerDataFailEvent(); } });
	}

	public void FetchFriendsList()
	{
		Call(ws.GetLinkedData("Badge"), r => { if (null != DownloadFriendListSuccessEvent) { DownloadFriendListSuccessEvent((r["link"] as List<object>).ConvertAll(f => new UIFriendSummary(f as JSON))); } }, e => { if (null != DownloadFriendListFailEvent) { DownloadFriendListFailEvent(e); } });
	}

	/// <summary>
	/// Succeeds when one other player has that exact name, whom AddNewFriend then adds; fails when
	/// nobody, or only the player, matched.
	/// </summary>
	public void SearchForFriend(string name)
	{
		foundFriendUid = null;
		Call(ws.SearchPlayerExact(name), r =>
		{
			List<object> niks = r["niks"] as List<object>;
			if (niks.Count == 1 && (niks[0] as JSON).ToString("uid") != ws.PlayerUid)
				foundFriendUid = (niks[0] as JSON).ToString("uid");
			if (null != foundFriendUid && null != SearchForFriendSuccessEvent) { SearchForFriendSuccessEvent(); }
			if (null == foundFriendUid && null != SearchForFriendFailEvent) { SearchForFriendFailEvent("FAIL_NOT_FOUND"); }
		}, e => { if (null != SearchForFriendFailEvent) { SearchForFriendFailEvent(e); } });
	}

	/// <summary>
	/// False, and no event, when the last search found nobody.
	/// </summary>
	public bool AddNewFriend()
	{
		string uid = foundFriendUid;
		if (uid == null)
			return false;
		Call(ws.LinkPlayer(uid), r => { if (null != AddFriendSuccessEvent) { AddFriendSuccessEvent(uid, WebData.Get<int>(r, "gems", 0)); } }, e => { if (null != AddFriendFailEvent) { AddFriendFailEvent(e); } });
		return true;
	}

	public void SendAddFriendNotification(string uid)
	{
		Call(ws.SendMessage(uid, "AddedFriend"), r => { if (null != AddedFriendNotificationSuccessEvent) { AddedFriendNotificationSuccessEvent(); } }, e => { if (null != AddedFriendNotificationFailEvent) { AddedFriendNotificationFailEvent(); } });
	}

	public void RemoveExistingFriend(string uid)
	{
		Call(ws.UnlinkPlayer(uid), r => { if (null != RemoveFriendSuccessEvent) { RemoveFriendSuccessEvent(); } }, e => { if (null != RemoveFriendFailEvent) { RemoveFriendFailEvent(e); } });
	}

	/// <summary>
	/// Sent as "Message{category,sticker,key}", the form RoomEditor.OnFetchMessagesSuccessEvent reads.
	/// </summary>
	public void SendMessageToFriend(string uid, int stickerCategory, int sticker, string messageKey)
	{
		Call(ws.SendMessage(uid, "Message{" + stickerCategory + "," + sticker + "," + messageKey + "}"), r => { if (null != SendMessageSuccessEvent) { SendMessageSuccessEvent(); } }, e => { if (null != SendMessageFailEvent) { SendMessageFailEvent(e); } });
	}

	/// <summary>
	/// A like counts on the friend's Ratings and reaches them as "Like{sticker}".
	/// </summary>
	public void LikeFriendsDorm(string uid, int sticker)
	{
		Call(ws.RatePlayer(uid, "Like{" + sticker + "}", "Ratings", 1), r => { }, e => { });
	}

	/// <summary>
	/// The messages waiting for the player, with who maps each sender's nickname to their uid.
	/// </summary>
	public void GetPlayerMessages()
	{
		Call(ws.RecvMessages(20), r => { if (null != FetchMessagesSuccessEvent) { FetchMessagesSuccessEvent(r["mss"] as List<object>, r["who"] as JSON); } }, e => { if (null != FetchMessagesFailEvent) { FetchMessagesFailEvent(); } });
	}

	public void GetPlayerSettings()
	{
		Call(ws.GetSettings(Lang), r => { if (null != FetchSettingsSuccessEvent) { FetchSettingsSuccessEvent(r["strings"] as JSON); } }, e => { if (null != FetchSettingsFailEvent) { FetchSettingsFailEvent(); } });
	}

	/// <summary>
	/// Success only when the server vouches for the device and answers with the theme.
	/// </summary>
	public void LoadThemeData()
	{
		Call(ws.GetThemeData(), r => { if (null != DownloadThemeDataSuccessEvent) { DownloadThemeDataSuccessEvent(r["theme"] as JSON); } }, e => { if (null != DownloadThemeDataFailEvent) { DownloadThemeDataFailEvent(); } });
	}

	public void FetchStylePacksList()
	{
		Call(ws.GetResourceList(Lang, "pack"), r => { if (null != FetchPacksSuccessEvent) { FetchPacksSuccessEvent(r["pages"] as List<object>); } }, e => { if (null != FetchPacksFailEvent) { FetchPacksFailEvent(); } });
	}

	public void RedeemCouponCode(string code)
	{
		Call(ws.RedeemCoupon(code), r => { if (null != RedeemCouponSuccessEvent) { RedeemCouponSuccessEvent(WebData.Get<long>(r, "gems", 0), WebData.Get<long>(r, "hearts", 0)); } }, e => { if (null != RedeemCouponFailEvent) { RedeemCouponFailEvent(); } });
	}

	void KeepIdentity()
	{
		PlayerPrefs.SetString("ServerUid", ws.PlayerUid);
		PlayerPrefs.SetString("ServerSecret", ws.PlayerSecret);
		PlayerPrefs.SetString("ServerNick", ws.PlayerNick);
		PlayerPrefs.Save();
	}

	void Call(IRequest request, Action<IDictionary<string, object>> ok, Action<string> fail)
	{
		StartCoroutine(Run(request, ok, fail));
	}

	IEnumerator Run(IRequest request, Action<IDictionary<string, object>> ok, Action<string> fail)
	{
		yield return StartCoroutine(request);
		if (request.Status == RequestStatus.STATUS_OK)
			ok(request.Result);
		else
			fail(Application.internetReachability == NetworkReachability.NotReachable ? "ERROR_NO_INTERNET" : request.Error);
	}

	/// <summary>
	/// Gets each key's data (of the player uid, or this player for null) and, when all went well,
	/// writes it to EncryptedPlayerPrefs under the matching local key. The first key must be
	/// stored; the others are skipped when the server has none.
	/// </summary>
	IEnumerator Download(string uid, string[] keys, string[] localKeys, Action ok, Action fail)
	{
		string[] texts = new string[keys.Length];
		for (int i = 0; i < keys.Length; i++)
		{
			IRequest request = ws.GetPlayerData(keys[i], uid);
			yield return StartCoroutine(request);
			if (request.Status == RequestStatus.STATUS_OK)
				texts[i] = JSON.Text(request.Result);
			else if (i == 0 || request.Status != RequestStatus.FAIL_NOT_FOUND)
			{
				fail();
				yield break;
			}
		}
		for (int i = 0; i < keys.Length; i++)
		{
			if (texts[i] != null)
				EncryptedPlayerPrefs.SetString(localKeys[i], texts[i]);
		}
		ok();
	}
}
