// Stand-in for UnityEngine.WWW (Unity's legacy downloader): a GET of url over .NET's HttpClient, through
// the same proxy setting as the HTTP plug-in stand-in (BestHTTP.HTTPManager.Proxy).
// Unity downloads in the background and isDone turns true in a later frame; here the download is done
// when the object is made (as a download on loopback ends within a frame), so runs do not depend on how
// fast frames go by.
using System;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		public string url { get; private set; }
		public bool isDone { get; private set; }
		public float progress { get; private set; }
		public string error { get; private set; }

		private byte[] _bytes;

		public WWW(string url)
		{
			this.url = url;
			try
			{
				using (HttpClient client = BestHTTP.HTTPManager.CreateClient(TimeSpan.FromSeconds(20), TimeSpan.FromSeconds(60)))
				using (HttpResponseMessage answer = client.Send(new HttpRequestMessage(HttpMethod.Get, url)))
				{
					MemoryStream body = new MemoryStream();
					answer.Content.ReadAsStream().CopyTo(body);
					_bytes = body.ToArray();
					if ((int)answer.StatusCode >= 400)
					{
						error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				error = e.GetBaseException().Message;
			}
			progress = 1;
			isDone = true;
		}

		public byte[] bytes
		{
			get { return _bytes ?? new byte[0]; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		public override bool keepWaiting
		{
			get { return !isDone; }
		}

		public void Dispose()
		{
			_bytes = null;
		}
	}
}
