/*
 * Keeps a SpriteRenderer's sprite in step with the current theme or skin, looked up by specialId
 * through TexturesManager. Start subscribes to the change event that resourceRelation selects.
 * Each lookup writes its id into resourceId, which the handlers compare with announced ids to
 * decide whether to reload. Unlike the Image variant, no redraw call follows the assignment.
 */
using UnityEngine;

public class SpriteDTC : DynamicTextureController
{
	public SpriteRenderer	spriteRenderer;

	void Awake()
	{
		if(spriteRenderer == null){	spriteRenderer = GetComponent<SpriteRenderer>();	}
	}

	void Start ()
	{
		if(_mustShowDebugInfo){	Debug.Log("SPRITE DTC Started...["+resourceId+"] is empty["+(resourceId == string.Empty)+"]");	}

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
		if(_mustShowDebugInfo){Debug.Log("UpdatingController["+CachedGameObject.name+"] -> SpriteRenderer["+(spriteRenderer != null)+"] Id["+specialId+"]");}

		// Without a renderer or a specialId, no lookup happens and the current sprite stays.
		if(spriteRenderer != null && specialId != string.Empty)
		{
			switch(resourceRelation)
			{
			case RESOURCE_RELATION.THEME:
			{
				Sprite spr = TexturesManager.GetCurrentThemeSpriteWithName(specialId, out resourceId);

				if(_mustShowDebugInfo){Debug.Log("THEME Sprite["+(spr != null?spr.name:"NOT")+"] obtained."+"Theme["+resourceId+"]");}
				if(spr != null)
				{
					spriteRenderer.sprite = spr;

					if(_mustShowDebugInfo){Debug.Log("THEME Sprite Assigned.");}
				}
				break;
			}
			case RESOURCE_RELATION.SKIN:
			{
				Sprite spr = null;
				// useRandomSkin picks a random sprite for the gameplay id instead of the current
				// skin's sprite, and both calls write an id into resourceId.
				if(useRandomSkin){	spr = TexturesManager.GetRandomSpriteForGameplayId(specialId, out resourceId);	}
				else{	spr = TexturesManager.GetSpriteForCurrentSkinWithGameplayId(specialId, out resourceId);	}

				if(_mustShowDebugInfo){Debug.Log("Sprite["+(spr != null?spr.name:"NOT")+"] obtained.");}
				if(spr != null)
				{
					spriteRenderer.sprite = spr;

					if(_mustShowDebugInfo){Debug.Log("SKIN Sprite Assigned.");}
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
		// Inactive changes, or a change to the id already shown, leave the sprite untouched.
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
		// Both removals run whichever event was subscribed; removing a handler that was never
		// added leaves the event unchanged.
		TexturesManager.OnThemeChanged -= OnThemeChanged;
		TexturesManager.OnSkinChanged -= OnSkinChanged;
	}
}
