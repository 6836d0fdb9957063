// Stand-in for UnityEngine.WWW and WWWForm (not Unity's code): real HTTP through HttpClient; a file:// URL reads the
// local file, as Unity's WWW does. A request's answer arrives at the start of the next frame (the frame loop waits for
// it), so runs are the same on every machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		readonly List<Tuple<string, byte[], string>> files = new List<Tuple<string, byte[], string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { files.Add(Tuple.Create(fieldName, contents, fileName)); }

		internal HttpContent Content()
		{
			if (files.Count == 0) return new FormUrlEncodedContent(fields);
			MultipartFormDataContent content = new MultipartFormDataContent();
			foreach (KeyValuePair<string, string> f in fields) content.Add(new StringContent(f.Value), f.Key);
			foreach (Tuple<string, byte[], string> f in files) content.Add(new ByteArrayContent(f.Item2), f.Item1, f.Item3);
			return content;
		}
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		internal static readonly List<WWW> inFlight = new List<WWW>();
		readonly Task task;
		byte[] result;
		string failure;
		bool done;

		public WWW(string url) : this(url, (HttpContent)null) { }
		public WWW(string url, WWWForm form) : this(url, form.Content()) { }
		WWW(string url, HttpContent content)
		{
			task = Fetch(url, content);
			inFlight.Add(this);
		}

		async Task Fetch(string url, HttpContent content)
		{
			try
			{
				if (url.StartsWith("file://")) { result = File.ReadAllBytes(new Uri(url).LocalPath); return; }
				using (HttpResponseMessage response = content == null ? await http.GetAsync(url).ConfigureAwait(false) : await http.PostAsync(url, content).ConfigureAwait(false))
				{
					result = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) { failure = e.InnerException != null ? e.InnerException.Message : e.Message; }
		}

		// Called by the frame loop at the start of each frame.
		internal static void Settle()
		{
			foreach (WWW www in inFlight.ToArray())
			{
				if (!www.task.Wait(TimeSpan.FromSeconds(31))) continue;
				www.done = true;
				inFlight.Remove(www);
			}
		}

		public bool isDone { get { return done; } }
		/// <summary>
		/// Progress is 0 until the frame that settles the request, then 1. Unity's WWW instead
		/// reports rising progress during the download.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
		public string error { get { return done ? failure : null; } }
		byte[] bytes { get { return done && result != null ? result : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture { get { Texture2D t = new Texture2D(2, 2); LoadImageIntoTexture(t); return t; } }
		public void LoadImageIntoTexture(Texture2D texture) { texture.LoadImage(bytes); }
		/// <summary>
		/// Dispose only removes the request from the frame loop's list, so it is never marked done
		/// while its HTTP task runs on. Unity's WWW aborts the download instead.
		/// </summary>
		public void Dispose() { inFlight.Remove(this); }
	}
}
