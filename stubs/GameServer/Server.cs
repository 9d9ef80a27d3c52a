// Plain stand-in of the game's web-service server, not the real one: it answers what the game's
// Alnero.WebServices sends (HTTP + JSON on 127.0.0.1 only) and keeps players (uid, nick, secret,
// device), their stored data by key, friend links, scores, messages, settings, coupons and the
// resource (pack) lists in memory and in state.json in its data folder, which can be edited there
// while it is stopped. It never vouches for a device: the theme request always fails.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	public class Player
	{
		public string Nik;
		public string Secret;
		public string Device;
		public bool Banned;
		/// <summary>Stored objects by key (playerManager16, Badge, ...).</summary>
		public Dictionary<string, JsonNode> Data = new Dictionary<string, JsonNode>();
		/// <summary>Uids of the players this one linked (its friends).</summary>
		public List<string> Links = new List<string>();
		/// <summary>Score by board (Ratings).</summary>
		public Dictionary<string, long> Scores = new Dictionary<string, long>();
		/// <summary>Waiting messages, dropped once fetched.</summary>
		public List<Message> Messages = new List<Message>();
		public List<string> CouponsUsed = new List<string>();
	}

	/// <summary>
	/// A message from the player Uid; the game takes a sender uid containing 10000000 for the
	/// system (texts of "Message{colour,sound,MSG_SYS...}" come from the settings).
	/// </summary>
	public class Message
	{
		public string Uid;
		public string Nik;
		public string Msg;
	}

	public class Coupon
	{
		public long Gems;
		public long Hearts;
	}

	public class State
	{
		/// <summary>Gems for the player who links a new friend.</summary>
		public long LinkGems = 1;
		/// <summary>The settings the game reads (news, offer, versions; MSG_SYS* texts may be added).</summary>
		public Dictionary<string, string> Settings = new string[] { "NewsHead", "NewsStory", "NewsImage", "upgradeVersion", "gameDataVersion", "gameDataURL", "OfferStart", "OfferEnd", "Platform", "OfferType", "OfferImage", "OfferText", "iOScoupon" }.ToDictionary(k => k, k => string.Empty);
		/// <summary>Coupon codes; each can be used once by each player.</summary>
		public Dictionary<string, Coupon> Coupons = new Dictionary<string, Coupon>();
		/// <summary>Resource lists by type; "pack" holds {code, head, text, price, category}.</summary>
		public Dictionary<string, List<JsonNode>> Resources = new Dictionary<string, List<JsonNode>> { { "pack", new List<JsonNode>() } };
		public Dictionary<string, Player> Players = new Dictionary<string, Player>();
		/// <summary>Words a new nickname may not contain (refused as FORBIDDEN).</summary>
		public List<string> ForbiddenWords = new List<string> { "fuck", "shit", "bitch", "cunt", "bastard", "dick", "piss", "slut", "whore", "wank" };
	}

	/// <summary>
	/// The server; Start and Stop let tests run it in their own process.
	/// </summary>
	public class Server
	{
		static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

		HttpListener listener;
		Thread thread;
		string file;
		State state;

		public int Port { get; private set; }

		/// <summary>
		/// Loads (or creates) dataDir/state.json and listens on 127.0.0.1:port; port 0 takes a free
		/// one (see Port).
		/// </summary>
		public void Start(int port, string dataDir)
		{
			Directory.CreateDirectory(dataDir);
			file = Path.Combine(dataDir, "state.json");
			state = File.Exists(file) ? JsonSerializer.Deserialize<State>(File.ReadAllText(file), Options) : new State();
			Save();
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Port = port;
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			thread = new Thread(Serve) { IsBackground = true };
			thread.Start();
		}

		public void Stop()
		{
			listener.Close();
			thread.Join();
		}

		void Save()
		{
			File.WriteAllText(file, JsonSerializer.Serialize(state, Options));
		}

		void Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				Answer(context);
			}
		}

		/// <summary>
		/// One request at a time. A failure is an HTTP status with an empty object, plus the
		/// X-STATUS header when the game reads the reason.
		/// </summary>
		void Answer(HttpListenerContext context)
		{
			int code = 200;
			string reason = null;
			JsonNode answer;
			try
			{
				string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
				string[] path = context.Request.Url.AbsolutePath.Trim('/').Split('/');
				answer = Handle(path[0], path.Length > 1 ? Uri.UnescapeDataString(path[1]) : null, context.Request.QueryString, body.Length > 0 ? JsonNode.Parse(body).AsObject() : null, context.Request.HttpMethod == "POST");
				Save();
			}
			catch (Fail fail)
			{
				code = fail.Code;
				reason = fail.Reason;
				answer = new JsonObject();
			}
			catch (Exception)
			{
				code = 400;
				answer = new JsonObject();
			}
			byte[] bytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
			context.Response.StatusCode = code;
			if (reason != null)
				context.Response.Headers["X-STATUS"] = reason;
			context.Response.ContentType = "application/json";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		JsonNode Handle(string route, string arg, NameValueCollection query, JsonObject body, bool post)
		{
			switch (route)
			{
			case "register":
			{
				string nik = Nick(body);
				if (state.ForbiddenWords.Any(w => nik.ToLowerInvariant().Contains(w)))
					throw new Fail(403, "FORBIDDEN");
				if (Find(nik) != null)
					throw new Fail(409, "UNAVAILABLE");
				string uid = NewId();
				state.Players[uid] = new Player { Nik = nik, Secret = NewId(), Device = (string)body["dev"] };
				return Identity(uid);
			}
			case "reregister":
			{
				string uid = Find(Nick(body));
				if (uid == null)
					throw new Fail(404);
				if (state.Players[uid].Device != (string)body["dev"])
					throw new Fail(403, "FORBIDDEN");
				return Identity(uid);
			}
			case "device":
				return new JsonObject { ["players"] = Array(state.Players.Values.Where(p => p.Device == query["dev"]).Select(p => (JsonNode)p.Nik)) };
			case "settings":
				return new JsonObject { ["strings"] = JsonSerializer.SerializeToNode(state.Settings) };
			case "resources":
			{
				List<JsonNode> pages;
				state.Resources.TryGetValue(query["type"] ?? string.Empty, out pages);
				return new JsonObject { ["pages"] = Array((pages ?? new List<JsonNode>()).Select(p => p.DeepClone())) };
			}
			case "top":
				return new JsonObject { ["tab"] = Array(state.Players.Values.Where(p => p.Scores.ContainsKey(arg)).OrderByDescending(p => p.Scores[arg]).Take(int.Parse(query["n"] ?? "10")).Select(p => (JsonNode)new JsonObject { ["rank"] = Rank(arg, p), ["best"] = p.Scores[arg], ["nik"] = p.Nik })) };
			case "theme":
				throw new Fail(403);
			}

			string me = query["uid"];
			if (me == null)
				throw new Fail(401);
			Player player;
			if (!state.Players.TryGetValue(me, out player))
				throw new Fail(404);
			if (player.Secret != query["secret"])
				throw new Fail(401);
			switch (route)
			{
			case "nick":
			{
				string nik = Nick(body);
				string owner = Find(nik);
				if (owner != null && owner != me)
					throw new Fail(409, "UNAVAILABLE");
				player.Nik = nik;
				return new JsonObject { ["nik"] = nik };
			}
			case "data":
			{
				if (post)
				{
					player.Data[arg] = body;
					return new JsonObject();
				}
				Player owner = query["of"] == null ? player : Other(query["of"]);
				JsonNode data;
				if (!owner.Data.TryGetValue(arg, out data))
					throw new Fail(404);
				return data.DeepClone();
			}
			case "search":
				return new JsonObject { ["niks"] = Array(state.Players.Where(p => string.Equals(p.Value.Nik, query["nik"], StringComparison.OrdinalIgnoreCase)).Select(p => (JsonNode)new JsonObject { ["uid"] = p.Key, ["nik"] = p.Value.Nik })) };
			case "links":
				return new JsonObject { ["link"] = Array(player.Links.Where(state.Players.ContainsKey).Select(uid => Link(uid, arg))) };
			case "link":
			{
				string other = (string)body["uid"];
				Other(other);
				if (other == me)
					throw new Fail(400);
				long gems = 0;
				if (!player.Links.Contains(other))
				{
					player.Links.Add(other);
					gems = state.LinkGems;
				}
				return new JsonObject { ["gems"] = gems };
			}
			case "unlink":
				if (!player.Links.Remove((string)body["uid"]))
					throw new Fail(404);
				return new JsonObject();
			case "rate":
			{
				Player other = Other((string)body["uid"]);
				string board = (string)body["board"];
				long score;
				other.Scores.TryGetValue(board, out score);
				other.Scores[board] = score + (long)body["score"];
				other.Messages.Add(new Message { Uid = me, Nik = player.Nik, Msg = (string)body["msg"] });
				return new JsonObject();
			}
			case "score":
				if (!player.Scores.ContainsKey(arg))
					return new JsonObject { ["best"] = 0 };
				return new JsonObject { ["best"] = player.Scores[arg], ["rank"] = Rank(arg, player) };
			case "msg":
				Other((string)body["uid"]).Messages.Add(new Message { Uid = me, Nik = player.Nik, Msg = (string)body["msg"] });
				return new JsonObject();
			case "msgs":
			{
				List<Message> taken = player.Messages.Take(int.Parse(query["n"] ?? "20")).ToList();
				player.Messages.RemoveRange(0, taken.Count);
				JsonObject who = new JsonObject();
				foreach (Message message in taken)
					who[message.Nik] = message.Uid;
				return new JsonObject { ["mss"] = Array(taken.Select(m => (JsonNode)new JsonObject { ["nik"] = m.Nik, ["msg"] = m.Msg })), ["who"] = who };
			}
			case "coupon":
			{
				string code = (string)body["code"];
				Coupon coupon;
				if (!state.Coupons.TryGetValue(code, out coupon))
					throw new Fail(404);
				if (player.CouponsUsed.Contains(code))
					throw new Fail(409);
				player.CouponsUsed.Add(code);
				return new JsonObject { ["gems"] = coupon.Gems, ["hearts"] = coupon.Hearts };
			}
			}
			throw new Fail(404);
		}

		/// <summary>
		/// Trimmed nickname of the body; an empty one is refused.
		/// </summary>
		static string Nick(JsonObject body)
		{
			string nik = ((string)body["nik"] ?? string.Empty).Trim();
			if (nik.Length == 0)
				throw new Fail(403, "FORBIDDEN");
			return nik;
		}

		string Find(string nik)
		{
			return state.Players.Where(p => string.Equals(p.Value.Nik, nik, StringComparison.OrdinalIgnoreCase)).Select(p => p.Key).FirstOrDefault();
		}

		Player Other(string uid)
		{
			Player other;
			if (uid == null || !state.Players.TryGetValue(uid, out other))
				throw new Fail(404);
			return other;
		}

		JsonObject Identity(string uid)
		{
			Player player = state.Players[uid];
			return new JsonObject { ["uid"] = uid, ["nik"] = player.Nik, ["secret"] = player.Secret, ["ban"] = player.Banned };
		}

		JsonNode Link(string uid, string key)
		{
			Player friend = state.Players[uid];
			JsonObject link = new JsonObject { ["uid"] = uid, ["nik"] = friend.Nik };
			JsonNode data;
			if (friend.Data.TryGetValue(key, out data))
				link["dat"] = data.DeepClone();
			return link;
		}

		long Rank(string board, Player player)
		{
			return 1 + state.Players.Values.Count(p => p.Scores.ContainsKey(board) && p.Scores[board] > player.Scores[board]);
		}

		static JsonArray Array(IEnumerable<JsonNode> items)
		{
			return new JsonArray(items.ToArray());
		}

		static string NewId()
		{
			return Guid.NewGuid().ToString("N");
		}

		class Fail : Exception
		{
			public readonly int Code;
			public readonly string Reason;

			public Fail(int code, string reason = null)
			{
				Code = code;
				Reason = reason;
			}
		}
	}
}
