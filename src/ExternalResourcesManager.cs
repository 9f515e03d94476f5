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

	public List<ExternalResourcesManager> downloading = new List<ExternalResourcesManager>();

	public List<ExternalResourcesManager> loading = new List<ExternalResourcesManager>();

	/// <summary>
	/// Raises the resource added event.
	/// Se llama cuando ya notifico que se añadio un recurso
	/// </summary>
	/// <param name="targetResource">Target resource.</param>
	protected void OnResourceAdded(ExternalResource targetResource) {
	}

	protected void OnResourceCleanRAMMemory(string id) {
		ExternalResourceLoader request = getLoaderById(id);
		if (request != null) {
			request.cancelDownload();
			request.releaseRAM();
		}
	}

	protected void OnRemoveResource(string id) {
		ExternalResourceLoader request = getLoaderById(id);
		ExternalResource resource = getResourceById(id);
		if (resource != null) {
			resource.OnCleanRAMMemory -= OnResourceCleanRAMMemory;
			resource.OnRemove -= OnRemoveResource;
			resource.OnEraseLocalFile -= OnResourceEraseLocalFile;
			resources.Remove(resource);
		}
		if (request != null) {
			request.cancelDownload();
			request.releaseRAM();
			request.eraseLocalFile();
			loaders.Remove(request);
			GameObject.Destroy(request.gameObject);
		}
	}

	protected void OnResourceEraseLocalFile(string id) {
		ExternalResourceLoader request = getLoaderById(id);
		if (request != null) {
			request.cancelDownload();
			request.releaseRAM();
			request.eraseLocalFile();
		}
	}

	public ExternalResource getResourceById(string id) {
		return resources.Find(item => item.id == id);
	}

	public ExternalResourceLoader getLoaderById(string id) {
		return loaders.Find(item => item._id == id);
	}
}
