// Stand-in for the Unity engine: WWW and WWWForm, real HTTP through HttpClient, asynchronous.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value ?? "")); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
		public byte[] data
		{
			get
			{
				StringBuilder b = new StringBuilder();
				foreach (var f in fields) { if (b.Length > 0) b.Append('&'); b.Append(WWW.EscapeURL(f.Key)).Append('=').Append(WWW.EscapeURL(f.Value)); }
				return Encoding.UTF8.GetBytes(b.ToString());
			}
		}
		public Hashtable headers { get { Hashtable h = new Hashtable(); h["Content-Type"] = "application/x-www-form-urlencoded"; return h; } }
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task task;
		byte[] result;
		string _error;
		volatile bool done;
		public string url { get; private set; }
		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Hashtable headers)
		{
			this.url = url;
			task = Run(url, postData, headers);
		}
		async Task Run(string url, byte[] postData, Hashtable headers)
		{
			try
			{
				HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					string type = headers != null && headers["Content-Type"] != null ? headers["Content-Type"].ToString() : "application/x-www-form-urlencoded";
					req.Content.Headers.TryAddWithoutValidation("Content-Type", type);
				}
				if (headers != null)
					foreach (DictionaryEntry h in headers)
						if (!h.Key.ToString().StartsWith("Content-", StringComparison.OrdinalIgnoreCase)) req.Headers.TryAddWithoutValidation(h.Key.ToString(), h.Value.ToString());
				HttpResponseMessage resp = await client.SendAsync(req).ConfigureAwait(false);
				result = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!resp.IsSuccessStatusCode) _error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
			}
			catch (Exception e) { _error = e.InnerException != null ? e.InnerException.Message : e.Message; }
			finally { done = true; }
		}
		public bool isDone { get { return done; } }
		/// <summary>
		/// While the request runs this stub reports 0 and then jumps to 1, whereas Unity's progress
		/// rises through the download.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
		public float uploadProgress { get { return done ? 1f : 0.5f; } }
		public string error { get { return done ? _error : null; } }
		public byte[] bytes { get { return done && result != null ? result : new byte[0]; } }
		public string text { get { return done && result != null ? Encoding.UTF8.GetString(result) : ""; } }
		public string data { get { return text; } }
		/// <summary>
		/// Unity builds this texture from the downloaded image data. This stub ignores the response
		/// and returns a new empty Texture2D named after the URL each time.
		/// </summary>
		public Texture2D texture { get { return new Texture2D { name = url }; } }
		/// <summary>
		/// Empty here, while Unity's Dispose aborts a download still running.
		/// </summary>
		public void Dispose() { }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString((s ?? "").Replace("+", " ")); }
	}
}
