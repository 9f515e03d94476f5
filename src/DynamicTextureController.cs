/*
 * In play mode, a component set to AUTOMATIC looks for an Image, then a SpriteRenderer, then a
 * Text on its object. It adds the matching ImageDTC, SpriteDTC or TextDTC and copies its settings
 * into it. Later id changes and refresh requests are forwarded to that spawned controller.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class that controll the way a DynamicResource must be show or retrived.
/// </summary>
[ExecuteInEditMode]
public class DynamicTextureController : CachedMonoBehaviour
{
	public bool _mustShowDebugInfo;

	public bool useRandomSkin;
	public DYNAMIC_RESOURCE_TYPE resourceType;
	public RESOURCE_RELATION resourceRelation;

	private DynamicTextureController spawnedController;

	protected string resourceId = string.Empty;
	public string specialId = string.Empty;

	private void Awake()
	{
		// The guard keeps ExecuteInEditMode from adding components while a scene is being edited.
		if (Application.isPlaying)
		{
			resourceId = string.Empty;

			if (resourceType == DYNAMIC_RESOURCE_TYPE.AUTOMATIC)
			{
				Image controllerImage = GetComponent<Image>();
				if (controllerImage != null)
				{
					resourceType = DYNAMIC_RESOURCE_TYPE.IMAGE;
					spawnedController = CachedGameObject.AddComponent<ImageDTC>();
				}
				else
				{
					SpriteRenderer controllerSpriteRenderer = GetComponent<SpriteRenderer>();
					if (controllerSpriteRenderer != null)
					{
						resourceType = DYNAMIC_RESOURCE_TYPE.SPRITE;
						spawnedController = CachedGameObject.AddComponent<SpriteDTC>();
					}
					else
					{
						Text controllerText = GetComponent<Text>();
						if (controllerText != null)
						{
							resourceType = DYNAMIC_RESOURCE_TYPE.TEXT;
							spawnedController = CachedGameObject.AddComponent<TextDTC>();
						}
					}
				}
				// This stays null when none of the three components is present, so nothing is
				// copied and every forwarding method does nothing.
				if (spawnedController != null)
				{
					spawnedController._mustShowDebugInfo = _mustShowDebugInfo;
					spawnedController.useRandomSkin = useRandomSkin;
					spawnedController.resourceType = resourceType;
					spawnedController.resourceRelation = resourceRelation;
					spawnedController.specialId = specialId;
					spawnedController.resourceId = resourceId;
				}
			}
		}
	}

	/// <summary>
	/// UpdateSpawnedController calls this on the spawned controller, so an override there decides
	/// what a refresh does.
	/// </summary>
	public virtual void UpdateController() { }

	public void SetNewId(string newSpecialId)
	{
		specialId = newSpecialId;
		if (spawnedController != null)
		{
			spawnedController.specialId = specialId;
		}
	}

	public void UpdateSpawnedController()
	{
		if (spawnedController != null)
		{
			spawnedController.UpdateController();
		}
	}
}
