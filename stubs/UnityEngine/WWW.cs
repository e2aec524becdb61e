// Stand-in for Unity's WWW and WWWForm: an HTTP GET/POST (System.Net.Http) run in the background until isDone, a
// relative URL resolved against GAME_PAGE_URL; file:// and Android's jar:file://<apk or folder>!/<entry> read locally.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public sealed class WWW {
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		byte[] m_Bytes;
		string m_Error;
		AssetBundle m_Bundle;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData, Hashtable headers) {
			task = Task.Run(() => Fetch(url, postData, headers));
		}

		/// <summary>
		/// The version is ignored and nothing is cached: every call starts a fresh download, while
		/// Unity keeps the bundle in its cache under that version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return isDone ? m_Error : null; } }
		public string text { get { return isDone && m_Bytes != null ? Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF') : ""; } }
		// Any body that arrived is taken as a bundle; its contents are not read.
		public AssetBundle assetBundle {
			get {
				if (!isDone || m_Error != null || m_Bytes == null) return null;
				if (m_Bundle == null) m_Bundle = new AssetBundle();
				return m_Bundle;
			}
		}

		/// <summary>
		/// This does nothing, so a fetch already started runs on to the end, while Unity's Dispose
		/// aborts the download and frees its data.
		/// </summary>
		public void Dispose() { }

		// The address of the page around the player (GAME_PAGE_URL, this machine by default).
		internal static string PageUrl {
			get {
				string page = Environment.GetEnvironmentVariable("GAME_PAGE_URL");
				return string.IsNullOrEmpty(page) ? "http://localhost:8765/" : page;
			}
		}

		static Uri Resolve(string url) {
			return url.Contains("://") ? new Uri(url) : new Uri(new Uri(PageUrl), url);
		}

		void Fetch(string url, byte[] postData, Hashtable headers) {
			try {
				if (url.StartsWith("jar:")) {
					int bang = url.IndexOf("!/");
					string outer = new Uri(url.Substring(4, bang - 4)).LocalPath, entry = url.Substring(bang + 2);
					if (Directory.Exists(outer)) m_Bytes = File.ReadAllBytes(Path.Combine(outer, entry));
					else using (ZipArchive zip = ZipFile.OpenRead(outer)) {
						ZipArchiveEntry e = zip.GetEntry(entry);
						if (e == null) throw new FileNotFoundException("Couldn't find " + entry + " in " + outer);
						using (Stream s = e.Open()) using (MemoryStream m = new MemoryStream()) { s.CopyTo(m); m_Bytes = m.ToArray(); }
					}
					return;
				}
				Uri uri = Resolve(url);
				if (uri.IsFile) { m_Bytes = File.ReadAllBytes(uri.LocalPath); return; }
				HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
				if (postData != null) {
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null) {
					foreach (DictionaryEntry h in headers) {
						string k = h.Key.ToString(), v = h.Value == null ? "" : h.Value.ToString();
						if (req.Content != null && k.StartsWith("Content-", StringComparison.OrdinalIgnoreCase)) {
							req.Content.Headers.Remove(k);
							req.Content.Headers.TryAddWithoutValidation(k, v);
						} else req.Headers.TryAddWithoutValidation(k, v);
					}
				}
				using (HttpResponseMessage resp = http.Send(req)) {
					m_Bytes = resp.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			} catch (Exception e) {
				m_Error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}
	}

	public sealed class WWWForm {
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

		// application/x-www-form-urlencoded body.
		public byte[] data {
			get {
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> f in fields) {
					if (sb.Length > 0) sb.Append('&');
					sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}

		public Hashtable headers {
			get {
				Hashtable h = new Hashtable();
				h["Content-Type"] = "application/x-www-form-urlencoded";
				return h;
			}
		}
	}
}
