using System;
using UnityEngine;

namespace Data.Remote
{
	/// <summary>
	/// A request whose JSON answer is read into data (JsonUtility). Sent by a RequestQueue, which raises
	/// OnComplete(id) or OnFailed(id).
	/// </summary>
	public class RemoteRequest<T> : BaseRemoteRequest where T : class
	{
		[HideInInspector]
		public T data;

		public override bool hasError()
		{
			// An answer with a body must read as T; "no content" is a success without data.
			return !answeredWithSuccess() || (answer.Length > 0 && data == null);
		}

		protected override void readData(string text)
		{
			data = null;
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			try
			{
				data = JsonUtility.FromJson<T>(text);
			}
			catch (Exception e)
			{
				Debug.LogWarning("Request " + id + " answered with unreadable data: " + e.Message);
			}
		}
	}
}
