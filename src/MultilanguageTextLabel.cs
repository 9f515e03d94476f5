/*
 * Fills a UI Text with the string GameTextManager returns for id. This happens once at Start, and
 * again on each OnLanguagechanged event if registerToLanguageChange is set. OnDestroy unsubscribes
 * from that event.
 */
using UnityEngine;


[RequireComponent(typeof(UnityEngine.UI.Text))]
public class MultilanguageTextLabel : MonoBehaviour
{	
	public string id = string.Empty;	//ID that will be used for retrieving the text	
	public UnityEngine.UI.Text label;	//Text component
	public bool registerToLanguageChange = false;

    private string processedText;

	private void Start()
	{
        if (Application.isPlaying)
        {
            OnLanguageChanged();
            if (registerToLanguageChange)
            {
                GameTextManager.OnLanguagechanged += OnLanguageChanged;
            }
        }
	}
	
	private void OnLanguageChanged()
	{
        if(!string.IsNullOrEmpty(id))
        {
		    processedText = GameTextManager.GetTextByID(id);
		}
        // If id is empty or the lookup returns an empty string, the label keeps its previous text.
        if (!string.IsNullOrEmpty(processedText))
        {
            label.text = processedText;
        }
	}	

	private void OnDestroy()
	{
		GameTextManager.OnLanguagechanged -= OnLanguageChanged;
	}
}
