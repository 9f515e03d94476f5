/*
 * Downloads one external resource's file to persistent storage and keeps its state on the shared
 * ExternalResource. Download starts a coroutine only when no local file exists. The coroutine
 * polls the request each frame and gives up if progress stalls. It either writes the bytes under
 * the resource id, marks the resource loaded and raises the completion event, or raises the error
 * event with the id.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;

public class ExternalResourceLoader : MonoBehaviour {

	public Action<string> OnDownloadComplete;
	public Action<string> OnDownloadError;
    public ExternalResource infoTarget;

	[HideInInspector]
	public bool isDownloading = false;

	[HideInInspector]
	public bool downloadError = false;

	/// <summary>
	/// The flag lives on infoTarget rather than here, so the resource's own CleanRAMMemory and
	/// NotifyForEraseLocalFile reset it too.
	/// </summary>
	public bool isDownloaded {
		get { return infoTarget.loaded; }
		set { infoTarget.loaded = value; }
	}

	private WWW remoteRequest;

	/// <summary>
	/// Cancels the download.
	/// </summary>
	public void cancelDownload()
	{
		if (isDownloading)
		{
			// Stopping by method name works only because Download started the coroutine with the
			// same string.
			StopCoroutine("downloadCoroutine");
			if (remoteRequest != null)
			{
                remoteRequest.Dispose();
			}
		}
		isDownloading = false;
	}

	public void Download() {
		if (!existResourceInLocal()) {
			isDownloading = true;
			StartCoroutine("downloadCoroutine");
		}
	}

	private IEnumerator downloadCoroutine()
	{
		string uri = infoTarget.URI;

		bool downloadFailed = false;
		int sameProgressCount = 0;
		float progressRead = 0;
		bool forceError = false;

		Debug.Log("<color=#ff00ffff>Downloading from[" + uri + "]</color>");

		if (!string.IsNullOrEmpty(uri))
		{
			// Paso la uri al WWW
			remoteRequest = new WWW(uri);

			// espero a que finalice la request
			while (!remoteRequest.isDone)
			{
				// Progress that stays equal for more than 200 consecutive frames counts as
				// stalled; any change resets the count.
				if (progressRead == remoteRequest.progress)
				{
					sameProgressCount++;
					if (sameProgressCount > 200)
					{
						forceError = true;
						remoteRequest.Dispose();
						break;
					}
				}
				else
				{
					progressRead = remoteRequest.progress;
					sameProgressCount = 0;
				}
				yield return 0;
			}
			if (!forceError)
			{
				// analiza si esta el error
				if (!string.IsNullOrEmpty(remoteRequest.error))
				{
					downloadFailed = true;

					Debug.LogWarning("Request is not valid with error[" + remoteRequest.error + "]");
					remoteRequest.Dispose();
				}
			}
			else
			{
				downloadFailed = true;

				Debug.Log("<color=#FFFF00FF>Request invalidado porque se ciclo</color>");
			}
		}
		else
		{
			downloadFailed = true;

			Debug.Log("<color=#ff00ffff>Invalid URI["+uri+"]");
		}

		// Failure covers an empty URI, a stall and an error reported by the request; in each case
		// no file is written.
		isDownloading = false;
		downloadError = downloadFailed;
		if (downloadFailed)
		{
			if (OnDownloadError != null)
				OnDownloadError(_id);
			yield break;
		}

		// Saved as persistentDataPath/ExternalResources/<id><the URI's extension>
		string folder = Path.Combine(Application.persistentDataPath, "ExternalResources");
		Directory.CreateDirectory(folder);
		// The extension comes from the URI path without its query; for example, id "a1" and a URI
		// ending in "/img/logo.png" give ".../ExternalResources/a1.png". A path with no extension
		// gives a file with none.
		infoTarget.localURI = Path.Combine(folder, _id + Path.GetExtension(new Uri(uri).AbsolutePath));
		File.WriteAllBytes(infoTarget.localURI, remoteRequest.bytes);
		remoteRequest.Dispose();
		// loadInRAM marks the resource loaded before the completion listeners run.
		loadInRAM();
		if (OnDownloadComplete != null)
			OnDownloadComplete(_id);
	}

	public void loadInRAM() {
		switch (resourceType) {
		case ExternalResourcesManager.EResourceType.AUDIO:
			break;
		case ExternalResourcesManager.EResourceType.IMAGE:
			break;
		case ExternalResourcesManager.EResourceType.VIDEO:
			break;
		}

		isDownloaded = true;
	}

	/// <summary>
	/// Releases the RAM.
	/// Libera de la RAM lo que esta cargado en el recurso.
	/// Cambia el estado de isDownloaded a falso
	/// </summary>
	public void releaseRAM() {
		switch (resourceType) {
		case ExternalResourcesManager.EResourceType.AUDIO:
			break;
		case ExternalResourcesManager.EResourceType.IMAGE:
			break;
		case ExternalResourcesManager.EResourceType.VIDEO:
			break;
		}

		isDownloaded = false;
	}

	/// <summary>
	/// Erases the local file.
	/// </summary>
	public void eraseLocalFile()
	{
        if (existResourceInLocal())
        {
            File.Delete(infoTarget.localURI);
        }
		// The path is cleared even when the file was already gone, so existResourceInLocal reports
		// false and a later Download fetches it again.
		infoTarget.localURI = string.Empty;
	}

	/// <summary>
	/// Existses the resource in local.
	/// </summary>
	/// <returns><c>true</c>, if resource in local was existsed, <c>false</c> otherwise.</returns>
	public bool existResourceInLocal() {
		// Both checks are needed because a path kept in saved data can point at a file that no
		// longer exists.
		return !string.IsNullOrEmpty(infoTarget.localURI) && File.Exists(infoTarget.localURI);
	}

    public string _id {
		get { return infoTarget.id; }
	}

	public ExternalResourcesManager.EResourceType resourceType {
		get { return (ExternalResourcesManager.EResourceType) infoTarget.type; }
	}

}
