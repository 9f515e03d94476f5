using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps floating texts cloned from textPrefab under textsHolder (this object when unset). A text
/// is free until getFreeText hands it out, and free again when it ends or the pool is reset.
/// </summary>
public class FloatingTextPool : MonoBehaviour
{
	public FloatingTextBase textPrefab;
	public Transform textsHolder;
	// Texts made ahead, in Awake.
	public int initialAmount = 0;

	protected List<FloatingTextBase> freeTexts = new List<FloatingTextBase>();
	protected List<FloatingTextBase> usedTexts = new List<FloatingTextBase>();
	protected int textsMade = 0;

	void Awake()
	{
		for (int i = 0; i < initialAmount; ++i)
		{
			FloatingTextBase text = createText();
			if (text == null)
			{
				break;
			}
			freeTexts.Add(text);
		}
	}

	/// <summary>
	/// A free text, made when none is left (null without a prefab).
	/// </summary>
	public FloatingTextBase getFreeText()
	{
		FloatingTextBase text = null;
		while (text == null && freeTexts.Count > 0)
		{
			// Texts destroyed with their scene are dropped.
			text = freeTexts[0];
			freeTexts.RemoveAt(0);
		}
		if (text == null)
		{
			text = createText();
			if (text == null)
			{
				return null;
			}
		}
		usedTexts.Add(text);
		return text;
	}

	public void releaseText(FloatingTextBase text)
	{
		if (text == null)
		{
			return;
		}
		usedTexts.Remove(text);
		if (!freeTexts.Contains(text))
		{
			freeTexts.Add(text);
		}
	}

	/// <summary>
	/// Ends every text in use and takes them all back.
	/// </summary>
	public void resetTextPool()
	{
		List<FloatingTextBase> texts = new List<FloatingTextBase>(usedTexts);
		for (int i = 0; i < texts.Count; ++i)
		{
			if (texts[i] != null)
			{
				texts[i].stopAnim();
				texts[i].gameObject.SetActive(false);
			}
			releaseText(texts[i]);
		}
		usedTexts.Clear();
	}

	protected FloatingTextBase createText()
	{
		if (textPrefab == null)
		{
			Debug.LogWarning("FloatingTextPool " + name + " has no text prefab.");
			return null;
		}
		FloatingTextBase text = Instantiate(textPrefab);
		text.transform.SetParent(textsHolder != null ? textsHolder : transform, false);
		text.name = textPrefab.name + "_" + textsMade;
		textsMade++;
		text.gameObject.SetActive(false);

		FloatingTextForPool pooledText = text as FloatingTextForPool;
		if (pooledText != null)
		{
			pooledText.setPool(this);
		}
		return text;
	}
}
