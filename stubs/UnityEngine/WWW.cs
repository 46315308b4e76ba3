// Stand-in for Unity's WWW and WWWForm: HTTP GET/POST to the WWW_HOST setting only, and file:// reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}
	}

	public sealed class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		bool done;
		string err;
		byte[] data = new byte[0];

		public WWW(string url) : this(url, null) { }

		/// <summary>
		/// Unlike Unity's WWW, which loads in the background over frames, this stub finishes in the
		/// constructor and sends only the URL's path and query to the WWW_HOST server.
		/// </summary>
		public WWW(string url, WWWForm form)
		{
			if (url.StartsWith("file://"))
			{
				Finish(() => File.ReadAllBytes(new Uri(url).LocalPath));
				return;
			}
			string host = Environment.GetEnvironmentVariable("WWW_HOST");
			if (string.IsNullOrEmpty(host) || !url.StartsWith("http"))
			{
				err = string.IsNullOrEmpty(host) ? "offline: no WWW_HOST" : "unsupported URL: " + url;
				done = true;
				return;
			}
			string target = host.TrimEnd('/') + new Uri(url).PathAndQuery;
			// fetched at once, so the frames (which run faster than real time) never outrun the answer
			Finish(() =>
			{
				HttpResponseMessage r = form == null ? client.GetAsync(target).Result : client.PostAsync(target, new FormUrlEncodedContent(form.fields)).Result;
				byte[] body = r.Content.ReadAsByteArrayAsync().Result;
				if (!r.IsSuccessStatusCode)
				{
					err = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
				return body;
			});
		}

		void Finish(Func<byte[]> fetch)
		{
			try
			{
				data = fetch();
			}
			catch (Exception e)
			{
				err = (e is AggregateException a ? a.InnerException : e).Message;
			}
			done = true;
		}

		public bool isDone => done;
		public float progress => done ? 1 : 0;
		public string error => done ? err : null;
		public byte[] bytes => done ? data : new byte[0];
		public string text => done ? new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF') : "";
	}
}
