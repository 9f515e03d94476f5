/*
 * Applies the current theme's font to a UI Text, subscribing only to theme changes whatever
 * resourceRelation holds; specialId appears only in debug output.
 */
using UnityEngine;

using UnityEngine.UI;

public class TextDTC : DynamicTextureController
{
	public UnityEngine.UI.Text text;

	void Awake()
	{
		if(text == null){	text = GetComponent<UnityEngine.UI.Text>();	}
	}

	void Start ()
	{
		if(_mustShowDebugInfo){	Debug.Log("TEXT DTC Started...["+resourceId+"] is empty["+(resourceId == string.Empty)+"]");	}

		TexturesManager.OnThemeChanged += OnThemeChanged;

		if(resourceId == string.Empty)
		{
			UpdateController();
		}
	}

	public override void UpdateController ()
	{
		if(_mustShowDebugInfo){Debug.Log("UpdatingController["+CachedGameObject.name+"] -> Text["+(text != null)+"] Id["+specialId+"]");}

		if(text != null)
		{
			// The font comes from the TexturesManager instance, and its out value becomes
			// resourceId for the theme-change comparison.
			Font font = Manager<TexturesManager>.GetInstance().GetCurrentThemeFont(out resourceId);

			if(_mustShowDebugInfo){Debug.Log("THEME FONT["+(font != null?font.name:"NOT")+"] obtained.");}
			if(font != null)
			{
				text.font = font;
				text.SetAllDirty();

				if(_mustShowDebugInfo){Debug.Log("THEME Font Assigned.");}
			}
		}
	}

	void OnThemeChanged (string themeId, bool isActive)
	{
		if(_mustShowDebugInfo){	Debug.Log("OnThemeChanged["+themeId+"], current Id["+resourceId+"]");	}
		// Ignored when inactive or when themeId matches the theme whose font is already applied.
		if(resourceId != themeId && isActive)
		{
			UpdateController();
		}
	}

	void OnDestroy ()
	{
		TexturesManager.OnThemeChanged -= OnThemeChanged;
	}
}
