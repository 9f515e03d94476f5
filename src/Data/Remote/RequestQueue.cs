using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Data.Remote
{
	/// <summary>
	/// Sends its requests one at a time, the priority ones first. A request is answered in the frame after
	/// it is sent. One that got no answer and has persistAfterFailed is sent again after retryDelay, and
	/// reports only its first failure in a row.
	/// </summary>
	public class RequestQueue : MonoBehaviour
	{
		public float retryDelay = 2;

		protected List<BaseRemoteRequest> priorityRequests = new List<BaseRemoteRequest>();
		protected List<BaseRemoteRequest> requests = new List<BaseRemoteRequest>();
		protected List<BaseRemoteRequest> waitingRetry = new List<BaseRemoteRequest>();
		protected BaseRemoteRequest current = null;

		/// <summary>
		/// The T on the child named gameObjectName, both made if missing. A request found there starts
		/// over: out of the queue and without its last listeners.
		/// </summary>
		public T getComponentAttachedToGameObject<T>(string gameObjectName) where T : Component
		{
			Transform child = transform.Find(gameObjectName);
			if (child == null)
			{
				GameObject holder = new GameObject(gameObjectName);
				holder.transform.SetParent(transform);
				child = holder.transform;
			}
			T component = child.GetComponent<T>();
			if (component == null)
			{
				component = child.gameObject.AddComponent<T>();
			}

			BaseRemoteRequest request = component as BaseRemoteRequest;
			if (request != null)
			{
				removeRequest(request);
				request.OnComplete = null;
				request.OnFailed = null;
				request.failCount = 0;
			}
			return component;
		}

		public void addPriorityRequest(BaseRemoteRequest request)
		{
			removeRequest(request);
			priorityRequests.Add(request);
		}

		public void addRequest(BaseRemoteRequest request)
		{
			removeRequest(request);
			requests.Add(request);
		}

		public void removeRequest(BaseRemoteRequest request)
		{
			if (current == request)
			{
				current.abort();
				current = null;
			}
			priorityRequests.Remove(request);
			requests.Remove(request);
			waitingRetry.Remove(request);
		}

		protected void Update()
		{
			if (current == null)
			{
				sendNext();
				return;
			}
			if (!current.isDone())
			{
				return;
			}

			BaseRemoteRequest done = current;
			current = null;
			if (done.readAnswer())
			{
				if (done.OnComplete != null)
				{
					done.OnComplete(done.id);
				}
				return;
			}

			bool retry = done.persistAfterFailed && done.serverOutOfReach;
			if (retry)
			{
				waitingRetry.Add(done);
				StartCoroutine(sendAgain(done));
			}
			if ((!retry || done.failCount == 1) && done.OnFailed != null)
			{
				done.OnFailed(done.id);
			}
		}

		protected void sendNext()
		{
			List<BaseRemoteRequest> from = priorityRequests.Count > 0 ? priorityRequests : requests;
			if (from.Count == 0)
			{
				return;
			}
			current = from[0];
			from.RemoveAt(0);
			current.send();
		}

		protected IEnumerator sendAgain(BaseRemoteRequest request)
		{
			yield return new WaitForSeconds(retryDelay);
			// Not sent again if it was removed (or taken again) meanwhile.
			if (waitingRetry.Remove(request))
			{
				priorityRequests.Add(request);
			}
		}
	}
}
