// Stand-in for Unity's WWW and WWWForm (namespace UnityEngine): the request is made when the WWW is
// made, with HttpClient and its default proxy, and fails while the device is offline.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWW
	{
		static HttpClient client;

		public WWW(string url) : this(url, null)
		{
		}

		/// <summary>POSTs the form url-encoded, or GETs without one; error is null on a 2xx answer.</summary>
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			try
			{
				if (Application.internetReachability == NetworkReachability.NotReachable)
					throw new HttpRequestException("No Internet connection");
				client = client ?? new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
				HttpResponseMessage response = form == null ? client.GetAsync(url).Result : client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
				bytes = response.Content.ReadAsByteArrayAsync().Result;
				if (!response.IsSuccessStatusCode)
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				bytes = new byte[0];
				error = e.GetBaseException().Message;
			}
		}

		public string url { get; }
		public string error { get; }
		public byte[] bytes { get; }

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		public int size
		{
			get { return bytes.Length; }
		}

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				LoadImageIntoTexture(t);
				return t;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex)
		{
			tex.Load(bytes, url);
		}
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}
	}
}
