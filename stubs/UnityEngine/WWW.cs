// Stand-in for Unity's WWW: real HTTP (HttpClient, asynchronous) and file:// requests; POST when data is given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	// isDone turns true once the answer is in (checked when asked, e.g. once a frame). error is
	// "<code> <reason>" for a failed status, or a connection message; responseHeaders hold the
	// status line under "STATUS".
	public sealed class WWW
	{
		static readonly HttpClient client = new HttpClient();
		// Requests still under way; the host waits for them before a frame, so an answer lands
		// on the frame after it was asked for, whatever the real time it took.
		static readonly List<Task> pending = new List<Task>();
		internal static void AwaitPending()
		{
			if (pending.Count == 0)
				return;
			Task.WaitAll(pending.ToArray(), 10000);
			pending.RemoveAll(t => t.IsCompleted);
		}
		Task<Tuple<byte[], Dictionary<string, string>, string>> task;
		byte[] m_bytes;
		Dictionary<string, string> m_headers = Headers();
		string m_error;
		bool done;

		public string url { get; }

		public WWW(string url) : this(url, null) { }
		public WWW(string url, byte[] postData)
		{
			this.url = url;
			if (Host.Reachability == NetworkReachability.NotReachable)
				Finish(null, null, "Could not resolve host: " + HostOf(url) + " (no network)");
			else if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path = Uri.UnescapeDataString(url.Substring(7));
				if (File.Exists(path))
					Finish(File.ReadAllBytes(path), null, null);
				else
					Finish(null, null, "Couldn't open file " + path);
			}
			else
			{
				task = Send(url, postData);
				pending.Add(task);
			}
		}

		static Dictionary<string, string> Headers() { return new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase); }
		static string HostOf(string url)
		{
			Uri u;
			return Uri.TryCreate(url, UriKind.Absolute, out u) ? u.Host : url;
		}

		static async Task<Tuple<byte[], Dictionary<string, string>, string>> Send(string url, byte[] postData)
		{
			HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				req.Content = new ByteArrayContent(postData);
				req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			try
			{
				using (HttpResponseMessage res = await client.SendAsync(req).ConfigureAwait(false))
				{
					Dictionary<string, string> hs = Headers();
					hs["STATUS"] = "HTTP/" + res.Version.ToString(2) + " " + (int)res.StatusCode + " " + res.ReasonPhrase;
					foreach (var h in res.Headers.Concat(res.Content.Headers))
						hs[h.Key] = string.Join(", ", h.Value);
					byte[] body = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					string error = (int)res.StatusCode >= 400 ? (int)res.StatusCode + " " + res.ReasonPhrase : null;
					return Tuple.Create(body, hs, error);
				}
			}
			catch (Exception e)
			{
				Exception inner = e.InnerException ?? e;
				return Tuple.Create((byte[])null, (Dictionary<string, string>)null, inner.Message);
			}
		}

		void Finish(byte[] body, Dictionary<string, string> headers, string error)
		{
			m_bytes = body ?? new byte[0];
			if (headers != null)
				m_headers = headers;
			m_error = error;
			done = true;
		}

		public bool isDone
		{
			get
			{
				if (!done && task != null && task.IsCompleted)
					Finish(task.Result.Item1, task.Result.Item2, task.Result.Item3);
				return done;
			}
		}
		public string error { get { return isDone ? m_error : null; } }
		public Dictionary<string, string> responseHeaders { get { return isDone ? m_headers : Headers(); } }
		public byte[] bytes { get { return isDone ? m_bytes : new byte[0]; } }
		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		// A new blank texture each time: no image is decoded, and nothing reads its size.
		public Texture2D texture { get { return new Texture2D { name = url }; } }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}
}
