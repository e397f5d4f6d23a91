// Stand-in for the engine's WWW and WWWForm: a real HTTP GET, or POST of a form, running in the
// background; isDone turns true when the answer is in.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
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

	public class WWW : IDisposable
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		private readonly Task task;

		public WWW(string url) : this(url, (WWWForm)null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			task = Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage response = form == null
						? await client.GetAsync(url)
						: await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
					bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
					{
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
				catch (Exception e)
				{
					error = e.Message;
					bytes = new byte[0];
				}
			});
		}

		public string url { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }

		public bool isDone
		{
			get { return task.IsCompleted; }
		}

		public string text
		{
			get { return isDone ? Encoding.UTF8.GetString(bytes) : string.Empty; }
		}

		public Texture2D texture
		{
			get
			{
				Texture2D texture = new Texture2D(2, 2);
				if (isDone)
				{
					texture.LoadImage(bytes);
				}
				return texture;
			}
		}

		/// <summary>
		/// Does nothing here, so the request keeps running, whereas Unity's Dispose aborts an
		/// unfinished download.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
