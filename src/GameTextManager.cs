using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Game texts by id, read from the language's XML file in Resources (each entry a TextXML:
/// &lt;text id="..." text="..."/&gt; under &lt;texts&gt;). OnLanguagechanged is raised when the
/// language changes, so labels show their text again.
/// </summary>
public class GameTextManager : Manager<GameTextManager>
{
	public delegate void LanguageChanged();
	public static LanguageChanged OnLanguagechanged;

	public string textsFolder = "Texts";
	public string language = "es";

	private Dictionary<string, string> texts;

	public override void StartManager()
	{
		if (alreadystarted)
		{
			return;
		}
		base.StartManager();
		LoadTexts();
	}

	/// <summary>
	/// The text of id, or an empty string when there is none.
	/// </summary>
	public static string GetTextByID(string id)
	{
		GameTextManager manager = Manager<GameTextManager>.GetInstance();
		if (manager == null)
		{
			Debug.LogWarning("GameTextManager: no manager to give the text [" + id + "]");
			return string.Empty;
		}
		if (manager.texts == null)
		{
			manager.LoadTexts();
		}
		string text;
		if (id != null && manager.texts.TryGetValue(id, out text))
		{
			return text;
		}
		Debug.LogWarning("GameTextManager: no text with id [" + id + "] in [" + manager.language + "]");
		return string.Empty;
	}

	/// <summary>
	/// Loads the texts of another language and tells the labels.
	/// </summary>
	public void ChangeLanguage(string newLanguage)
	{
		language = newLanguage;
		LoadTexts();
		if (OnLanguagechanged != null)
		{
			OnLanguagechanged();
		}
	}

	public string multipleReplace(string text, string[] keys, string[] values)
	{
		if (text == null)
		{
			return string.Empty;
		}
		for (int i = 0; i < keys.Length && i < values.Length; i++)
		{
			text = text.Replace(keys[i], values[i]);
		}
		return text;
	}

	private void LoadTexts()
	{
		texts = new Dictionary<string, string>();
		TextAsset asset = Resources.Load<TextAsset>(textsFolder + "/" + language);
		if (asset == null)
		{
			Debug.LogWarning("GameTextManager: no texts file [" + textsFolder + "/" + language + "]");
			return;
		}
		// Each entry is a TextXML, written as a <text> element.
		XmlAttributeOverrides overrides = new XmlAttributeOverrides();
		XmlAttributes entryAttributes = new XmlAttributes();
		entryAttributes.XmlType = new XmlTypeAttribute("text");
		overrides.Add(typeof(TextXML), entryAttributes);
		XmlSerializer serializer = new XmlSerializer(typeof(TextXML[]), overrides, null, new XmlRootAttribute("texts"), null);
		TextXML[] entries;
		using (StringReader reader = new StringReader(asset.text))
		{
			entries = (TextXML[])serializer.Deserialize(reader);
		}
		for (int i = 0; i < entries.Length; i++)
		{
			texts[entries[i].id] = entries[i].text;
		}
		if (_mustShowDebugInfo)
		{
			Debug.Log("GameTextManager: " + texts.Count + " texts in [" + language + "]");
		}
	}
}
