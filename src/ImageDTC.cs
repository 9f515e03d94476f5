/*
 * Keeps a UI Image's sprite in step with the current theme or skin, looked up by specialId through
 * TexturesManager. Start subscribes to the change event that resourceRelation selects.
 * UpdateController writes the id returned by the lookup into resourceId. The change handlers
 * compare that stored id with each announced id to skip reloading the same sprite.
 */
using UnityEngine;

using UnityEngine.UI;

public class ImageDTC : DynamicTextureController
{
	public Image 	image;

	void Awake()
	{
		if(image == null){	image = GetComponent<Image>();	}
	}

	void Start ()
	{
		if(_mustShowDebugInfo){	Debug.Log("IMAGE DTC Started...["+resourceId+"] is empty["+(resourceId == string.Empty)+"]");	}

		switch(resourceRelation)
		{
		case RESOURCE_RELATION.THEME:
			TexturesManager.OnThemeChanged += OnThemeChanged;
			break;
		case RESOURCE_RELATION.SKIN:
			TexturesManager.OnSkinChanged += OnSkinChanged;
			break;
		default:break;
		}

		// The initial load runs only when no id has been recorded yet.
		if(resourceId == string.Empty)
		{
			UpdateController();
		}
	}

	public override void UpdateController ()
	{
		if(_mustShowDebugInfo){Debug.Log("UpdatingController["+CachedGameObject.name+"] -> Image["+(image != null)+"] Id["+specialId+"]");}

		// Without an Image or a specialId there is nothing to look up, so the call does nothing.
		if(image != null && specialId != string.Empty)
		{
			switch(resourceRelation)
			{
			case RESOURCE_RELATION.THEME:
			{
				// The out argument overwrites resourceId even when spr comes back null.
				Sprite spr = TexturesManager.GetCurrentThemeSpriteWithName(specialId, out resourceId);

				if(_mustShowDebugInfo){Debug.Log("THEME Sprite["+(spr != null?spr.name:"NOT")+"] obtained. Theme["+resourceId+"]");}
				if(spr != null)
				{
					image.sprite = spr;

					if(_mustShowDebugInfo){Debug.Log("THEME Sprite Assigned.");}
					// Marks the Image's layout, vertices and material dirty so the UI redraws with
					// the new sprite.
					image.SetAllDirty();
				}
				break;
			}
			case RESOURCE_RELATION.SKIN:
			{
				Sprite spr = null;
				if(useRandomSkin){	spr = TexturesManager.GetRandomSpriteForGameplayId(specialId, out resourceId);	}
				else{	spr = TexturesManager.GetSpriteForCurrentSkinWithGameplayId(specialId, out resourceId);	}

				if(_mustShowDebugInfo){Debug.Log("Sprite["+(spr != null?spr.name:"NOT")+"] obtained.");}
				if(spr != null)
				{
					image.sprite = spr;

					if(_mustShowDebugInfo){Debug.Log("SKIN Sprite Assigned.");}
					image.SetAllDirty();
				}
				break;
			}
				
			default:break;
			}
		}
	}

	void OnSkinChanged (string skinId, bool isActive)
	{
		if(_mustShowDebugInfo){	Debug.Log("OnSkinChangedTo["+skinId+"], current Id["+resourceId+"]");	}

		// Reloads only for an active change to a different id; with resourceId "a", the event
		// ("a", true) is ignored.
		if(resourceId != skinId && isActive)
		{
			UpdateController();
		}
	}

	void OnThemeChanged (string themeId, bool isActive)
	{
		if(_mustShowDebugInfo){	Debug.Log("OnThemeChanged["+themeId+"], current Id["+resourceId+"]");	}
		if(resourceId != themeId && isActive)
		{
			UpdateController();
		}
	}

	void OnDestroy ()
	{
		TexturesManager.OnThemeChanged -= OnThemeChanged;
		TexturesManager.OnSkinChanged -= OnSkinChanged;
	}
}
