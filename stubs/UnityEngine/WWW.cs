// Stand-in for UnityEngine.WWW (the Unity engine can't be had here): an http:// or file:// download on a
// background task; a coroutine that yields it resumes once it is done.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		private static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
		private readonly Task<byte[]> download;

		public string url { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			download = Task.Run(() => Fetch(url));
		}

		private static async Task<byte[]> Fetch(string url)
		{
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) return File.ReadAllBytes(new Uri(url).LocalPath);
			using (HttpResponseMessage response = await client.GetAsync(url))
			{
				if (!response.IsSuccessStatusCode) throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
				return await response.Content.ReadAsByteArrayAsync();
			}
		}

		public bool isDone { get { return download.IsCompleted; } }
		/// <summary>
		/// In this stub progress is only ever 0 or 1, unlike Unity, which reports the fraction
		/// downloaded so far.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }

		public string error
		{
			get
			{
				if (!download.IsCompleted || !download.IsFaulted) return null;
				Exception e = download.Exception.GetBaseException();
				return e.Message;
			}
		}

		public byte[] bytes
		{
			get
			{
				download.Wait(TimeSpan.FromSeconds(15));
				return download.IsCompletedSuccessfully ? download.Result : new byte[0];
			}
		}

		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public void Dispose()
		{
		}
	}
}
