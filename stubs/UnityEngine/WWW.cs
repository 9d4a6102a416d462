// Stand-in for UnityEngine's WWW: a real HTTP request through HttpClient (3 s timeout), run in the background.
// Yielding it waits until isDone. error is null on success, else the failure or "<code> <reason>"; texture is
// a blank Texture2D (images are never decoded). Dispose has nothing to release.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };

		readonly string _url;
		volatile bool _done;
		string _error;
		byte[] _bytes = new byte[0];
		Texture2D _texture;

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			_url = url;
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
			{
				_error = "Invalid URL: " + url;
				_done = true;
				return;
			}
			HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
			if (postData != null) request.Content = new ByteArrayContent(postData);
			if (headers != null)
				foreach (KeyValuePair<string, string> h in headers)
				{
					if (string.Equals(h.Key, "Content-Length", StringComparison.OrdinalIgnoreCase)) continue;
					if (request.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					else
						request.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			Task.Run(() => send(request));
		}

		async Task send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await _client.SendAsync(request))
				{
					_bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (TaskCanceledException) { _error = "Request timeout"; }
			catch (Exception e) { _error = e.Message; }
			finally { _done = true; }
		}

		public string url { get { return _url; } }

		public bool isDone { get { return _done; } }

		/// <summary>
		/// Unlike Unity's WWW, whose progress rises during the download, this stays at 0 and jumps
		/// to 1 only when the request finishes.
		/// </summary>
		public float progress { get { return _done ? 1f : 0f; } }

		public string error { get { return _done ? _error : null; } }

		public byte[] bytes { get { return _done ? _bytes : new byte[0]; } }

		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public Texture2D texture
		{
			get
			{
				if (_texture == null) _texture = new Texture2D { name = _url };
				return _texture;
			}
		}

		public override bool keepWaiting { get { return !_done; } }

		public void Dispose() { }

	}
}
