// Stand-in for the Unity engine's WWW and WWWForm (UnityEngine namespace): real HTTP through
// HttpClient. A request runs in the background; a coroutine that yields it resumes when done.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		internal List<Tuple<string, byte[], string>> files = new List<Tuple<string, byte[], string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { files.Add(Tuple.Create(fieldName, contents, fileName)); }
		internal HttpContent Content()
		{
			if (files.Count == 0) return new FormUrlEncodedContent(fields);
			MultipartFormDataContent m = new MultipartFormDataContent();
			foreach (var f in fields) m.Add(new StringContent(f.Value, Encoding.UTF8), f.Key);
			foreach (var f in files) m.Add(new ByteArrayContent(f.Item2), f.Item1, f.Item3);
			return m;
		}
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		byte[] body = new byte[0];
		string err;
		public string url { get; private set; }

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			task = Run(form);
		}
		async Task Run(WWWForm form)
		{
			try
			{
				HttpResponseMessage r = form == null ? await client.GetAsync(url) : await client.PostAsync(url, form.Content());
				body = await r.Content.ReadAsByteArrayAsync();
				if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e) { err = e.Message; }
		}
		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return isDone ? err : null; } }
		public byte[] bytes { get { return isDone ? body : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		/// <summary>
		/// This does nothing, whereas Unity's Dispose aborts a running download and releases it.
		/// </summary>
		public void Dispose() { }

		// Form encoding of a string: space as '+'.
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString((s ?? "").Replace('+', ' ')); }
	}
}
