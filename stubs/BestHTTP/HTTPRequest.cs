// Stand-in for the BestHTTP plug-in (Asset Store): a request, sent over .NET's HttpClient through
// HTTPManager.Proxy when it is set.
// The plug-in sends on its own threads and its callers see the end in a later frame; here the exchange
// is done during Send() (waiting at most ConnectTimeout/Timeout), and callers see the end when they
// next look at State/Response, so a run does not depend on how fast frames go by.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using BestHTTP.Forms;

namespace BestHTTP
{
	public class HTTPRequest
	{
		public Uri Uri { get; private set; }
		public HTTPMethods MethodType { get; private set; }
		public TimeSpan ConnectTimeout = TimeSpan.FromSeconds(20);
		public TimeSpan Timeout = TimeSpan.FromSeconds(60);
		public HTTPFormUsage FormUsage = HTTPFormUsage.Automatic;

		public HTTPRequestStates State { get; private set; }
		public HTTPResponse Response { get; private set; }
		public Exception Exception { get; private set; }

		private List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public HTTPRequest(Uri uri, HTTPMethods methodType)
		{
			Uri = uri;
			MethodType = methodType;
			State = HTTPRequestStates.Initial;
		}

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		// Sends (again, if it was sent before) and waits for the answer.
		public HTTPRequest Send()
		{
			Response = null;
			Exception = null;
			State = HTTPRequestStates.Processing;
			try
			{
				using (HttpClient client = HTTPManager.CreateClient(ConnectTimeout, Timeout))
				using (HttpRequestMessage message = buildMessage())
				using (HttpResponseMessage answer = client.Send(message))
				{
					MemoryStream body = new MemoryStream();
					answer.Content.ReadAsStream().CopyTo(body);
					Response = new HTTPResponse((int)answer.StatusCode, answer.ReasonPhrase, body.ToArray());
					State = HTTPRequestStates.Finished;
				}
			}
			catch (Exception e)
			{
				Exception = e;
				State = isTimeout(e) ? HTTPRequestStates.TimedOut : HTTPRequestStates.Error;
			}
			return this;
		}

		public void Abort()
		{
			if (State < HTTPRequestStates.Finished)
			{
				State = HTTPRequestStates.Aborted;
			}
		}

		private HttpRequestMessage buildMessage()
		{
			HttpMethod method = new HttpMethod(MethodType.ToString().ToUpperInvariant());
			Uri target = Uri;
			HttpRequestMessage message;
			if (MethodType == HTTPMethods.Get || MethodType == HTTPMethods.Head || fields.Count == 0)
			{
				// No body: the fields go in the query string.
				if (fields.Count > 0)
				{
					UriBuilder builder = new UriBuilder(Uri);
					string query = builder.Query.TrimStart('?');
					for (int i = 0; i < fields.Count; i++)
					{
						query += (query.Length > 0 ? "&" : "") + Uri.EscapeDataString(fields[i].Key) + "=" + Uri.EscapeDataString(fields[i].Value ?? "");
					}
					builder.Query = query;
					target = builder.Uri;
				}
				message = new HttpRequestMessage(method, target);
			}
			else
			{
				message = new HttpRequestMessage(method, target);
				if (FormUsage == HTTPFormUsage.Multipart)
				{
					MultipartFormDataContent form = new MultipartFormDataContent();
					for (int i = 0; i < fields.Count; i++)
					{
						form.Add(new StringContent(fields[i].Value ?? ""), fields[i].Key);
					}
					message.Content = form;
				}
				else
				{
					message.Content = new FormUrlEncodedContent(fields);
				}
			}
			return message;
		}

		private static bool isTimeout(Exception e)
		{
			for (Exception inner = e; inner != null; inner = inner.InnerException)
			{
				if (inner is TimeoutException || inner is OperationCanceledException)
				{
					return true;
				}
			}
			return false;
		}
	}
}
