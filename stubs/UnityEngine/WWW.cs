// Stand-in for Unity's WWW and WWWForm: real HTTP (HttpClient) and file://, done synchronously in the constructor; hosts mapped by assets/hosts.txt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public partial class WWW : IDisposable
	{
		// "127.0.0.1:PORT" of the server stand-in; every host named in assets/hosts.txt goes there.
		public static string ServerAddress;

		// Every URL requested (as the game wrote it), for tests to read.
		public static readonly List<string> RequestLog = new List<string>();

		static HttpClient sClient;

		string mUrl;
		byte[] mBytes;
		string mText;
		string mError;
		Dictionary<string, string> mResponseHeaders = new Dictionary<string, string>();
		string mLocalPath;
		AssetBundle mAssetBundle;
		Texture2D mTexture;

		public WWW(string url) : this(url, (byte[])null, (Dictionary<string, string>)null) { }

		public WWW(string url, WWWForm form) : this(url, form == null ? null : form.data, form == null ? null : form.headers) { }

		public WWW(string url, byte[] postData) : this(url, postData, (Dictionary<string, string>)null) { }

		public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, ToDictionary(headers)) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			mUrl = url;
			RequestLog.Add(url);
			try
			{
				// The whole request finishes before the constructor returns. Unity's WWW instead
				// starts it in the background and fills in the result later.
				Perform(url, postData, headers);
			}
			catch (Exception e)
			{
				mError = e.Message;
			}
			if (mError != null) Debug.Log("WWW " + url + " : " + mError);
		}

		static Dictionary<string, string> ToDictionary(Hashtable headers)
		{
			if (headers == null) return null;
			Dictionary<string, string> d = new Dictionary<string, string>();
			foreach (DictionaryEntry e in headers) d[e.Key.ToString()] = e.Value == null ? "" : e.Value.ToString();
			return d;
		}

		public string url { get { return mUrl; } }
		/// <summary>
		/// Always true, and both progress values stay at 1, because the constructor has already
		/// finished. In Unity these change while the download runs.
		/// </summary>
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public float uploadProgress { get { return 1f; } }
		public string error { get { return mError; } }
		public byte[] bytes { get { return mBytes ?? new byte[0]; } }
		public int size { get { return mBytes == null ? 0 : mBytes.Length; } }
		public Dictionary<string, string> responseHeaders { get { return mResponseHeaders; } }

		public string text
		{
			get
			{
				if (mText == null) mText = TextAsset.Decode(mBytes);
				return mText;
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (mAssetBundle == null && mError == null)
				{
					if (mLocalPath != null && Directory.Exists(mLocalPath)) mAssetBundle = AssetBundle.LoadFromFolder(mLocalPath);
					else if (mBytes != null)
					{
						mAssetBundle = AssetBundle.CreateFromMemoryImmediate(mBytes);
						if (mAssetBundle != null) mAssetBundle.SetBundleName(Path.GetFileNameWithoutExtension(mLocalPath ?? new Uri(mUrl).AbsolutePath));
					}
				}
				return mAssetBundle;
			}
		}

		public Texture2D texture
		{
			get
			{
				if (mTexture == null)
				{
					mTexture = new Texture2D(2, 2);
					if (mBytes != null) mTexture.LoadImage(mBytes);
				}
				return mTexture;
			}
		}

		/// <summary>
		/// Returns the same readable texture as texture. Unity gives a texture whose pixels cannot
		/// be read back.
		/// </summary>
		public Texture2D textureNonReadable { get { return texture; } }

		public void LoadImageIntoTexture(Texture2D tex)
		{
			if (tex != null && mBytes != null) tex.LoadImage(mBytes);
		}

		/// <summary>
		/// Does nothing here. In Unity, Dispose aborts a running request and frees it.
		/// </summary>
		public void Dispose() { }

		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }

		/// <summary>
		/// Ignores the encoding argument and always uses UTF-8. Unity encodes with the encoding it
		/// is given.
		/// </summary>
		public static string EscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			return WebUtility.UrlEncode(s);
		}

		public static string UnEscapeURL(string s) { return s == null ? null : WebUtility.UrlDecode(s); }
		public static string UnEscapeURL(string s, Encoding e) { return UnEscapeURL(s); }

		// ---- the request ----

		void Perform(string url, byte[] postData, Dictionary<string, string> headers)
		{
			Uri uri;
			if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url.Trim(), UriKind.Absolute, out uri))
			{
				mError = "Malformed URL";
				return;
			}
			if (uri.IsFile)
			{
				ReadFile(uri.LocalPath);
				return;
			}
			if (uri.Scheme != "http" && uri.Scheme != "https")
			{
				mError = "Unsupported protocol";
				return;
			}
			string target = Engine.ResolveHost(uri);
			if (target == null)
			{
				mError = "Could not resolve host: " + uri.Host;
				return;
			}
			if (target.StartsWith("http://")) target = target.Substring(7);
			// Always uses plain http to the mapped target, so an https URL is fetched without TLS,
			// unlike Unity.
			Uri real = new Uri("http://" + target.TrimEnd('/') + uri.PathAndQuery);

			HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, real);
			req.Headers.TryAddWithoutValidation("X-Original-Host", uri.Authority);
			string contentType = "application/x-www-form-urlencoded";
			if (headers != null)
			{
				foreach (KeyValuePair<string, string> h in headers)
				{
					if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
					else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			}
			if (postData != null)
			{
				req.Content = new ByteArrayContent(postData);
				req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
			}

			using (HttpResponseMessage resp = Client.Send(req))
			{
				using (MemoryStream ms = new MemoryStream())
				{
					resp.Content.ReadAsStream().CopyTo(ms);
					mBytes = ms.ToArray();
				}
				mResponseHeaders["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
				foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers) mResponseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
				foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Content.Headers) mResponseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
				if (!resp.IsSuccessStatusCode) mError = (int)resp.StatusCode + " " + resp.ReasonPhrase;
			}
		}

		void ReadFile(string path)
		{
			mLocalPath = path;
			if (Directory.Exists(path))
			{
				mBytes = new byte[0];
				return;
			}
			if (!File.Exists(path))
			{
				// Unity's own wording for a missing local file.
				mError = "Couldn't open file " + path;
				return;
			}
			mBytes = File.ReadAllBytes(path);
		}

		static HttpClient Client
		{
			get
			{
				if (sClient == null)
				{
					SocketsHttpHandler handler = new SocketsHttpHandler();
					handler.UseProxy = false;
					handler.AllowAutoRedirect = false;
					handler.AutomaticDecompression = DecompressionMethods.All;
					sClient = new HttpClient(handler);
					sClient.Timeout = TimeSpan.FromSeconds(30);
				}
				return sClient;
			}
		}
	}

	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> mFields = new List<KeyValuePair<string, string>>();
		readonly Dictionary<string, string> mHeaders = new Dictionary<string, string>();

		public WWWForm()
		{
			mHeaders["Content-Type"] = "application/x-www-form-urlencoded";
		}

		public void AddField(string fieldName, string value) { mFields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, string value, Encoding e) { AddField(fieldName, value); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public Dictionary<string, string> headers { get { return mHeaders; } }

		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> f in mFields)
				{
					if (sb.Length > 0) sb.Append('&');
					sb.Append(WWW.EscapeURL(f.Key)).Append('=').Append(WWW.EscapeURL(f.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}
}
