/*
 * Keeps one loader per external resource and drives their downloads. Resources are registered when
 * ExternalResource.Add raises OnAdded, and at Start for every resource in the saved users' games.
 * Each one gets a child GameObject with a loader and is queued in downloading. Update starts
 * queued loaders that have no local file and drops those that do, and each resource's RAM, remove
 * and erase events are routed to its loader.
 */
using System.Collections.Generic;
using UnityEngine;
using Data.Remote;

public class ExternalResourcesManager : MonoBehaviour {

	public enum EResourceType {
		IMAGE,
		VIDEO,
		AUDIO
	}

	public RequestQueue queue;

	public List<ExternalResourceLoader> loaders = new List<ExternalResourceLoader>();

	public List<ExternalResource> resources = new List<ExternalResource>();

	// Loaders to download: started by Update, dropped when they end.
	public List<ExternalResourceLoader> downloading = new List<ExternalResourceLoader>();

	public List<ExternalResourcesManager> loading = new List<ExternalResourcesManager>();

	/// <summary>
	/// Raises the resource added event.
	/// Se llama cuando ya notifico que se añadio un recurso
	/// </summary>
	/// <param name="targetResource">Target resource.</param>
	protected void OnResourceAdded(ExternalResource targetResource) {
		// Registering the same id twice creates two loaders, and lookups by id find only the
		// first.
		resources.Add(targetResource);
		targetResource.OnCleanRAMMemory += OnResourceCleanRAMMemory;
		targetResource.OnRemove += OnRemoveResource;
		targetResource.OnEraseLocalFile += OnResourceEraseLocalFile;

		// The holder is named after the resource id and parented to this manager, so destroying
		// the manager's object also destroys its loaders.
		GameObject holder = new GameObject(targetResource.id);
		holder.transform.SetParent(transform);
		ExternalResourceLoader loader = holder.AddComponent<ExternalResourceLoader>();
		loader.infoTarget = targetResource;
		// Success and error both go to OnDownloadEnded, so a failed loader also leaves the
		// download list and Update does not retry it.
		loader.OnDownloadComplete += OnDownloadEnded;
		loader.OnDownloadError += OnDownloadEnded;
		loaders.Add(loader);
		downloading.Add(loader);
	}

	protected void Awake() {
		// The event is static, so it is subscribed here and removed in OnDestroy to keep it from
		// calling a destroyed manager.
		ExternalResource.OnAdded += OnResourceAdded;
	}

	// The saved users' resources (loaded before this Awake) are followed too, so a sync that drops or changes one
	// reaches its file.
	protected void Start() {
		ExpoUserManager users = ExpoUserManager.GetCastedInstance<ExpoUserManager>();
		if (users == null) {
			return;
		}
		foreach (User user in users.getCurrentData().users) {
			// Only resources inside these five games are registered at start.
			BasicGame[] games = { user.memoryGame, user.catsGame, user.letterSoupGame, user.triviaGame, user.hangGame };
			foreach (BasicGame game in games) {
				if (game != null && game.externalResources != null) {
					foreach (ExternalResource resource in game.externalResources) {
						OnResourceAdded(resource);
					}
				}
			}
		}
	}

	protected void OnDestroy() {
		ExternalResource.OnAdded -= OnResourceAdded;
	}

	protected void Update() {
		// The loop runs over a copy because entries are removed from downloading inside it.
		ExternalResourceLoader[] pending = downloading.ToArray();
		for (int i = 0; i < pending.Length; i++) {
			if (pending[i].existResourceInLocal()) {
				// A loader whose file exists is dropped without downloading, and the isDownloading
				// check keeps a second coroutine from starting while one runs.
				downloading.Remove(pending[i]);
			} else if (!pending[i].isDownloading) {
				pending[i].Download();
			}
		}
	}

	// The saved users' data keeps a downloaded file's local URI, so the next start finds it on disk.
	protected void OnDownloadEnded(string id) {
		downloading.Remove(getLoaderById(id));
		ExpoUserManager users = ExpoUserManager.GetCastedInstance<ExpoUserManager>();
		if (users != null) {
			users.saveLocalData(false);
		}
	}

	protected void OnResourceCleanRAMMemory(string id) {
		ExternalResourceLoader loader = getLoaderById(id);
		if (loader != null) {
			loader.cancelDownload();
			loader.releaseRAM();
		}
	}

	protected void OnRemoveResource(string id) {
		ExternalResourceLoader loader = getLoaderById(id);
		ExternalResource resource = getResourceById(id);
		if (resource != null) {
			// Unsubscribing first stops later events from this resource from reaching the manager.
			resource.OnCleanRAMMemory -= OnResourceCleanRAMMemory;
			resource.OnRemove -= OnRemoveResource;
			resource.OnEraseLocalFile -= OnResourceEraseLocalFile;
			resources.Remove(resource);
		}
		if (loader != null) {
			loader.cancelDownload();
			loader.releaseRAM();
			loader.eraseLocalFile();
			loaders.Remove(loader);
			downloading.Remove(loader);
			GameObject.Destroy(loader.gameObject);
		}
	}

	protected void OnResourceEraseLocalFile(string id) {
		ExternalResourceLoader loader = getLoaderById(id);
		if (loader != null) {
			loader.cancelDownload();
			loader.releaseRAM();
			loader.eraseLocalFile();
			// Fetched again by Update, once the resource has taken its new URI.
			if (!downloading.Contains(loader)) {
				downloading.Add(loader);
			}
		}
	}

	public ExternalResource getResourceById(string id) {
		return resources.Find(item => item.id == id);
	}

	public ExternalResourceLoader getLoaderById(string id) {
		return loaders.Find(item => item._id == id);
	}
}
