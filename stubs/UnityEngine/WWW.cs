// Stand-in for UnityEngine's WWW: a real HTTP GET (or POST with data) made with HttpClient; a coroutine yielding it resumes when it is done.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		private static readonly HttpClient client = new HttpClient();
		private readonly string url;
		private readonly Task request;
		private byte[] bytes = new byte[0];
		private string errorValue;

		public WWW(string url)
		{
			this.url = url;
			request = Send(null);
		}

		public WWW(string url, byte[] postData)
		{
			this.url = url;
			request = Send(postData);
		}

		// Null when the request succeeded.
		public string error
		{
			get { return errorValue; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		// Images are not decoded: a blank texture named after the address.
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D();
				t.name = url;
				return t;
			}
		}

		internal bool isDone
		{
			get { return request.IsCompleted; }
		}

		internal void WaitUntilDone()
		{
			request.Wait();
		}

		private async Task Send(byte[] postData)
		{
			try
			{
				HttpResponseMessage response;
				if (postData == null)
				{
					response = await client.GetAsync(url).ConfigureAwait(false);
				}
				else
				{
					ByteArrayContent content = new ByteArrayContent(postData);
					content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
					response = await client.PostAsync(url, content).ConfigureAwait(false);
				}
				bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode)
				{
					errorValue = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				errorValue = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}
	}
}
