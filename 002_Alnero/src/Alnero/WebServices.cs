using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Alnero
{
	/// <summary>
	/// Client of the game's web service, plain HTTP with JSON: GET host/path, or POST with a JSON
	/// object body; a registered player adds uid and secret to the query. Answers are JSON objects;
	/// a failure is an HTTP status, with an X-STATUS header where the reason matters (FORBIDDEN,
	/// UNAVAILABLE). Each call returns a WWWRequest to run as a coroutine.
	/// </summary>
	public class WebServices
	{
		string host;

		public string PlayerUid { get; private set; }
		public string PlayerNick { get; private set; }
		public string PlayerSecret { get; private set; }
		public bool PlayerBanned { get; private set; }
		public bool Registered { get { return !string.IsNullOrEmpty(PlayerUid); } }

		public WebServices(string hostUrl)
		{
			host = hostUrl.TrimEnd('/') + "/";
		}

		/// <summary>
		/// Takes an identity kept from an earlier registration; an empty uid leaves it unregistered.
		/// </summary>
		public void Initialise(string uid, string secret, string nick)
		{
			PlayerUid = uid;
			PlayerSecret = secret;
			PlayerNick = nick;
		}

		/// <summary>
		/// New player with this nickname, on this device. Answer {uid, nik, secret, ban}; 409
		/// UNAVAILABLE for a taken name, 403 FORBIDDEN for an empty or rude one.
		/// </summary>
		public IRequest RegisterPlayer(string nick, string lang)
		{
			return Send("register", WebData.QuickDict("nik", nick, "lang", lang, "dev", SystemInfo.deviceUniqueIdentifier), TakeIdentity);
		}

		/// <summary>
		/// Takes back a player registered earlier on this device (403 FORBIDDEN from another one).
		/// </summary>
		public IRequest ReRegisterPlayer(string nick, string lang)
		{
			return Send("reregister", WebData.QuickDict("nik", nick, "lang", lang, "dev", SystemInfo.deviceUniqueIdentifier), TakeIdentity);
		}

		/// <summary>
		/// Answer {players: [nik]}: the players registered on this device.
		/// </summary>
		public IRequest GetDevicePlayers()
		{
			return Send("device?dev=" + Uri.EscapeDataString(SystemInfo.deviceUniqueIdentifier), null, null);
		}

		public IRequest ChangeNickname(string nick)
		{
			return Send("nick", WebData.QuickDict("nik", nick), r => PlayerNick = (string)r["nik"]);
		}

		/// <summary>
		/// The object stored under key for this player, or for the player uid when it isn't null.
		/// </summary>
		public IRequest GetPlayerData(string key, string uid)
		{
			return Send("data/" + key + (uid == null ? string.Empty : "?of=" + Uri.EscapeDataString(uid)), null, null);
		}

		public IRequest StorePlayerData(string key, IDictionary<string, object> data)
		{
			return Send("data/" + key, data, null);
		}

		/// <summary>
		/// Answer {niks: [{uid, nik}]}: the players with exactly this nickname.
		/// </summary>
		public IRequest SearchPlayerExact(string nick)
		{
			return Send("search?nik=" + Uri.EscapeDataString(nick), null, null);
		}

		/// <summary>
		/// Answer {link: [{uid, nik, dat}]}: the linked players, dat being what each stored under key.
		/// </summary>
		public IRequest GetLinkedData(string key)
		{
			return Send("links/" + key, null, null);
		}

		/// <summary>
		/// Answer {gems}: the reward for a new link.
		/// </summary>
		public IRequest LinkPlayer(string uid)
		{
			return Send("link", WebData.QuickDict("uid", uid), null);
		}

		public IRequest UnlinkPlayer(string uid)
		{
			return Send("unlink", WebData.QuickDict("uid", uid), null);
		}

		/// <summary>
		/// Adds score to the player's score on board and sends them message.
		/// </summary>
		public IRequest RatePlayer(string uid, string message, string board, int score)
		{
			return Send("rate", WebData.QuickDict("uid", uid, "msg", message, "board", board, "score", score), null);
		}

		/// <summary>
		/// Answer {tab: [{rank, best, nik}]}.
		/// </summary>
		public IRequest TopNScores(string board, int count)
		{
			return Send("top/" + board + "?n=" + count, null, null);
		}

		/// <summary>
		/// Answer {best, rank}; no rank without a score.
		/// </summary>
		public IRequest GetPlayerScoreAndRank(string board)
		{
			return Send("score/" + board, null, null);
		}

		public IRequest SendMessage(string uid, string message)
		{
			return Send("msg", WebData.QuickDict("uid", uid, "msg", message), null);
		}

		/// <summary>
		/// Answer {mss: [{nik, msg}], who: {nik: uid}}: up to count waiting messages, which the
		/// server then drops.
		/// </summary>
		public IRequest RecvMessages(int count)
		{
			return Send("msgs?n=" + count, null, null);
		}

		/// <summary>
		/// Answer {strings: {name: text}}.
		/// </summary>
		public IRequest GetSettings(string lang)
		{
			return Send("settings?lang=" + lang, null, null);
		}

		/// <summary>
		/// Answer {gems, hearts}; 404 for an unknown code, 409 for one this player used.
		/// </summary>
		public IRequest RedeemCoupon(string code)
		{
			return Send("coupon", WebData.QuickDict("code", code), null);
		}

		/// <summary>
		/// Answer {pages: [...]}: the resources of that type.
		/// </summary>
		public IRequest GetResourceList(string lang, string type)
		{
			return Send("resources?lang=" + lang + "&type=" + type, null, null);
		}

		/// <summary>
		/// Sends the device's details; a vouched-for device would get {theme: {...}}.
		/// </summary>
		public IRequest GetThemeData()
		{
			return Send("theme", DeviceTest.ToDict(), null);
		}

		void TakeIdentity(IDictionary<string, object> answer)
		{
			Initialise((string)answer["uid"], (string)answer["secret"], (string)answer["nik"]);
			PlayerBanned = WebData.Get<bool>(answer, "ban", false);
		}

		IRequest Send(string path, IDictionary<string, object> body, Action<IDictionary<string, object>> onAnswer)
		{
			return new WWWRequest(Steps(path, body, onAnswer));
		}

		/// <summary>
		/// Yields PENDING, the WWW, then STATUS_OK, or ERROR for WWWRequest to refine.
		/// </summary>
		IEnumerator Steps(string path, IDictionary<string, object> body, Action<IDictionary<string, object>> onAnswer)
		{
			yield return RequestStatus.PENDING;
			string url = host + path;
			if (Registered)
				url += (path.Contains("?") ? "&" : "?") + "uid=" + Uri.EscapeDataString(PlayerUid) + "&secret=" + Uri.EscapeDataString(PlayerSecret);
			WWW www = body == null ? new WWW(url) : new WWW(url, Encoding.UTF8.GetBytes(JSON.Text(body)));
			yield return www;
			bool ok = string.IsNullOrEmpty(www.error);
			if (ok && onAnswer != null)
				onAnswer(WebData.DictFromBytes(www.bytes));
			yield return ok ? RequestStatus.STATUS_OK : RequestStatus.ERROR;
		}
	}
}
