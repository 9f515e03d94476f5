using System;
using UnityEngine;
using BestHTTP;

namespace Data.Remote
{
	/// <summary>
	/// What RequestQueue needs of a request, whatever its answer type (see RemoteRequest&lt;T&gt;).
	/// </summary>
	public abstract class BaseRemoteRequest : MonoBehaviour
	{
		public string id;

		// Sent again, until answered, when the server could not be reached.
		public bool persistAfterFailed = false;

		public float timeBeforeTimeout = 5;

		public Action<string> OnComplete;
		public Action<string> OnFailed;

		// The raw text of the last answer ("" when none came).
		[HideInInspector]
		public string answer = string.Empty;

		// True when the last send got no answer (no connection, timed out).
		[HideInInspector]
		public bool serverOutOfReach = false;

		[HideInInspector]
		public int failCount = 0;

		protected HTTPRequest request;

		public virtual string getCompletePath(string path)
		{
			return path;
		}

		/// <summary>
		/// Creates the request (a GET of getCompletePath(path)); subclasses add what they send.
		/// </summary>
		public virtual void initialize(string path)
		{
			request = new HTTPRequest(new Uri(getCompletePath(path)), HTTPMethods.Get);
			request.ConnectTimeout = TimeSpan.FromSeconds(timeBeforeTimeout);
			request.Timeout = TimeSpan.FromSeconds(timeBeforeTimeout * 3);
		}

		public abstract bool hasError();

		protected abstract void readData(string text);

		public void send()
		{
			answer = string.Empty;
			serverOutOfReach = false;
			request.Send();
		}

		public bool isDone()
		{
			return request.State >= HTTPRequestStates.Finished;
		}

		public void abort()
		{
			if (request != null)
			{
				request.Abort();
			}
		}

		/// <summary>
		/// Reads the finished request's answer; true when it succeeded.
		/// </summary>
		public bool readAnswer()
		{
			HTTPResponse response = request.Response;
			serverOutOfReach = response == null;
			answer = response == null ? string.Empty : response.DataAsText;
			readData(answer);
			if (hasError())
			{
				failCount++;
				return false;
			}
			failCount = 0;
			return true;
		}

		protected bool answeredWithSuccess()
		{
			return request.Response != null && request.Response.IsSuccess;
		}
	}
}
