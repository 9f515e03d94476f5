/*
 * Builds the memory game's scene from code: a 1080x1920 canvas, an event system, a four-column
 * grid holding FlipContainer and its inactive card template, a MemorialManager given the grid, the
 * event system and blank 256x256 textures, and a log viewer. Register hooks Build under the scene
 * name and adds ShowCards to the host's status output. ShowCards reads back what MemorialManager
 * and FlipContainer hold during play: the clock, whether the event system is active, and each
 * card's visible face, worked out from the two face canvases' sorting orders.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The memory card game's scene: MemorialManager, the card grid, a card template, the UI input and the log viewer.
public static class MemoryScene
{
	public const string Name = "Memory";

	// Blank placeholder art: the logo on the cards' backs and the faces dealt in pairs.
	private static readonly string[] FaceNames = { "Sun", "Moon", "Star", "Tree", "Fish", "Bird" };

	public static void Register()
	{
		EngineHost.RegisterScene(Name, Build);
		Host.ShowParts.Add(ShowCards);
		// Each card's EventTrigger.
		Host.Wired.Add("Flip.pointerUp");
	}

	public static void Build()
	{
		GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
		canvas.AddComponent<Canvas>();
		((RectTransform)canvas.transform).sizeDelta = new Vector2(1080, 1920);

		GameObject eventSystem = new GameObject("EventSystem");
		eventSystem.AddComponent<EventSystem>();

		GameObject grid = new GameObject("FlipContainer", typeof(RectTransform));
		grid.transform.SetParent(canvas.transform, false);
		((RectTransform)grid.transform).sizeDelta = new Vector2(1000, 1400);
		GridLayoutGroup layout = grid.AddComponent<GridLayoutGroup>();
		layout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
		layout.spacing = new Vector2(20, 20);
		FlipContainer container = grid.AddComponent<FlipContainer>();
		container.columns = 4;
		container.container = layout;
		// The template is parented to the canvas, not the grid, and left inactive, so it is never
		// laid out as a cell of the grid itself.
		container.flipObject = BuildCardTemplate(canvas.transform);

		GameObject memorial = new GameObject("MemorialManager");
		MemorialManager manager = memorial.AddComponent<MemorialManager>();
		manager.flipContainer = container;
		// Passed as a GameObject; ShowCards reports "input off" whenever this object is inactive.
		manager.eventSystem = eventSystem;
		manager._logo = Placeholder("Logo");
		manager._images = new List<Texture2D>();
		foreach (string face in FaceNames)
		{
			manager._images.Add(Placeholder(face));
		}

		GameObject reporter = new GameObject("Reporter");
		reporter.AddComponent<Reporter>();
		reporter.AddComponent<ReporterGUI>();
	}

	// The card FlipContainer clones: a root, the Flip (the button its event trigger points at) and two faces.
	private static RectTransform BuildCardTemplate(Transform parent)
	{
		GameObject root = new GameObject("Card", typeof(RectTransform));
		root.transform.SetParent(parent, false);
		((RectTransform)root.transform).sizeDelta = new Vector2(200, 300);
		GameObject button = new GameObject("Flip", typeof(RectTransform));
		button.transform.SetParent(root.transform, false);
		Flip flip = button.AddComponent<Flip>();
		flip.flipTime = 1.8f;
		flip.button = (RectTransform)button.transform;
		// Back and Front each get their own Canvas; Face(Flip) compares these canvases'
		// sortingOrder to tell which side is on top.
		flip.rectT_1 = Face(button.transform, "Back", out flip.canvas_1, out flip.backgroundImage);
		flip.rectT_2 = Face(button.transform, "Front", out flip.canvas_2, out flip.contentImage);
		// Deactivated so the template itself neither shows nor takes taps.
		root.SetActive(false);
		return (RectTransform)root.transform;
	}

	private static RectTransform Face(Transform parent, string name, out Canvas canvas, out Image image)
	{
		GameObject face = new GameObject(name, typeof(RectTransform));
		face.transform.SetParent(parent, false);
		canvas = face.AddComponent<Canvas>();
		image = face.AddComponent<Image>();
		return (RectTransform)face.transform;
	}

	private static Texture2D Placeholder(string name)
	{
		// ShowCards prints a face by its texture's name, so the name, not the pixels, identifies a
		// card.
		Texture2D texture = new Texture2D(256, 256);
		texture.name = name;
		return texture;
	}

	// What the player sees: the clock and the grid, each card by its tap index (tap Flip.pointerUp #N), its face on
	// top, or a gap where a found pair was.
	private static void ShowCards(TextWriter output)
	{
		MemorialManager manager = UnityEngine.Object.FindObjectOfType<MemorialManager>();
		if (manager == null)
		{
			return;
		}
		// Invariant culture with one decimal, so a clock of 12.345 prints "12.3" whatever the
		// machine's locale.
		output.WriteLine("memory: clock " + manager.playingTime.ToString("0.0", CultureInfo.InvariantCulture) + "s" + (manager.eventSystem.activeSelf ? "" : ", input off"));
		// A card's tap index is its position in the host's list of active Flips; a card missing
		// from that list prints as #-1, since IndexOf returns -1.
		List<MonoBehaviour> tappable = Host.FindActive("Flip");
		List<Flip> cards = manager.flipContainer.elements;
		StringBuilder row = new StringBuilder();
		for (int i = 0; i < cards.Count; i++)
		{
			// With 4 columns and 6 cards, i = 0 and 4 start a row with two spaces and the others
			// get " | "; a line is written at i = 3 (3 % 4 == 3) and at i = 5 (the last card),
			// giving a row of 4 then a row of 2.
			row.Append(i % manager.flipContainer.columns == 0 ? "  " : " | ");
			row.Append(cards[i] == null ? "--" : "#" + tappable.IndexOf(cards[i]) + " " + Face(cards[i]));
			if (i % manager.flipContainer.columns == manager.flipContainer.columns - 1 || i == cards.Count - 1)
			{
				output.WriteLine(row.ToString());
				// Empties the builder for the next row.
				row.Length = 0;
			}
		}
	}

	private static string Face(Flip card)
	{
		// The front counts as on top only when its canvas sorts strictly higher than the back's;
		// equal orders read as the back.
		bool contentOnTop = card.contentImage.GetComponent<Canvas>().sortingOrder > card.backgroundImage.GetComponent<Canvas>().sortingOrder;
		// With the front on top but no sprite set yet, the card still reads "logo".
		string face = contentOnTop && card.contentImage.sprite != null ? card.contentImage.sprite.texture.name : "logo";
		// A card whose canFlip is false is read as one mid-turn.
		return card.canFlip ? face : face + " (turning)";
	}
}
