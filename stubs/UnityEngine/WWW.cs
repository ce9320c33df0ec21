// Stand-in for the Unity engine: file:// reads the file, http:// only reaches this machine (no network).
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public partial class WWW : IDisposable
	{
		private static readonly HttpClient client = new HttpClient();
		private readonly string url;
		private readonly CancellationTokenSource cancel = new CancellationTokenSource();
		private Task task;
		private byte[] data;
		private string fail;
		private AssetBundle bundle;

		public WWW(string url) : this(url, (byte[])null) { }
		public WWW(string url, WWWForm form) : this(url, form.data) { }

		public WWW(string url, byte[] post)
		{
			this.url = url;
			if (url.StartsWith("file://"))
			{
				string path = new Uri(url).LocalPath;
				if (File.Exists(path))
					data = File.ReadAllBytes(path);
				else
					fail = "Couldn't open file " + path;
				return;
			}
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || uri.Scheme != "http" || !(uri.IsLoopback || uri.Host == "localhost"))
			{
				fail = "Could not resolve host: " + (uri != null ? uri.Host : url);
				return;
			}
			var request = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, uri);
			if (post != null)
			{
				request.Content = new ByteArrayContent(post);
				request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			task = Send(request);
		}

		private async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token))
				{
					byte[] body = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
						fail = (int)response.StatusCode + " " + response.ReasonPhrase;
					data = body;
				}
			}
			catch (Exception e)
			{
				fail = e.Message;
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				// The bundle is built once from the downloaded bytes, read as JSON text, and the
				// URL's local path, and then kept; Unity instead loads a binary asset bundle.
				if (bundle == null && isDone && fail == null)
					bundle = AssetBundle.FromJson(new Uri(url).LocalPath, System.Text.Encoding.UTF8.GetString(data));
				return bundle;
			}
		}

		public byte[] bytes { get { return isDone ? data : null; } }
		public string text { get { return bytes == null ? null : System.Text.Encoding.UTF8.GetString(bytes); } }
		public string error { get { return isDone ? fail : null; } }
		public bool isDone { get { return task == null || task.IsCompleted; } }
		/// <summary>
		/// Progress here is only 0 before the answer and 1 after it, while Unity reports the
		/// fraction downloaded so far.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		// Pictures are not decoded: a blank texture stands for the downloaded one.
		public Texture2D texture { get { return isDone && fail == null ? new Texture2D(1, 1) { name = Path.GetFileName(new Uri(url).AbsolutePath) } : null; } }
		public void Dispose() { cancel.Cancel(); }
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		// Bundles are read from their files each time, so the cache is the file itself.
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url); }
	}
}
