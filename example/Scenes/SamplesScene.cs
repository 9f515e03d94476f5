/*
 * Builds the UI samples scene in code and hooks it into the host. Register adds the builder under
 * the name Samples, a friendpicture text command, a report part for show, and the sample methods
 * the host counts as wired. Build creates the services, then each screen and pop-up under a
 * canvas, all inactive. It then adds the UIManager and PopUpsManager with the lists it collected,
 * and the two testers stepping through the screen and pop-up ids. The ScreenIds and PopUpIds
 * arrays are shared by the builder and the testers, so their order decides what each arrow or key
 * shows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The UI samples scene, "Samples": what a Unity scene file would hold for the UI framework's sample and test
// scripts (UITester, PopUpsTester, the sample screens and pop-ups, the Facebook demo panels) and for two
// service jobs (a MultilanguageTextLabel and the AudioButtonController).
public static class SamplesScene
{
	/// <summary>
	/// The scene's registered name; Show compares it with the active scene's name.
	/// </summary>
	public const string Name = "Samples";

	// UITester steps through these with the arrows; the first is shown at start.
	public static readonly string[] ScreenIds = { "Services", "OtherScreen", "OtherScreenOnUpdate", "UpdatedDateScreen", "ScreenWithComponent", "Facebook" };

	// PopUpsTester's keys Z X C V B N: PopUpTestScreen_1..5, and the sixth a second PopUpTestScreen_1.
	public static readonly string[] PopUpIds = { "PopUp1", "PopUp2", "PopUp3", "PopUp4", "PopUp5", "PopUp6" };

	public static void Register()
	{
		// EngineHost calls Build when the scene named Samples is loaded.
		EngineHost.RegisterScene(Name, Build);
		Host.Commands["friendpicture"] = FriendPicture;
		// Show joins the host's report parts for every scene, which is why it first checks the
		// active scene.
		Host.ShowParts.Add(Show);
		// The samples' buttons and the language switch.
		Host.Wired.UnionWith(new[] { "AudioButtonController.UpdateButton", "AudioButtonController.ChangeToNextState", "OtherScreen.AddLives",
			"OtherScreen.RemoveLives", "FaceBSceneManager.showConnectToFacebook", "FaceBSceneManager.showShareSection",
			"FaceBSceneManager.showRequestSection", "FaceBSceneManager.showDisconnect", "GameTextManager.ChangeLanguage" });
	}

	public static void Build()
	{
		// The services the audio button and the label call.
		GameObject services = new GameObject("Managers");
		services.AddComponent<PlayerPreferences>();
		services.AddComponent<AnalyticsManager>();
		services.AddComponent<GameTextManager>();
		AudioManager audio = services.AddComponent<AudioManager>();
		// Two sounds: the menu music, looping, at 60 and the button effect at 0.2, in the music
		// and effects categories.
		audio.audioItems = new AudioItem[] { Sound("MainMenu", AudioManager.musicCategory, 60f, true), Sound("boton", AudioManager.sfxCategory, 0.2f, false) };
		// With no intro managers set, MetaGameManager boots nothing here: it only plays the menu music.
		services.AddComponent<MetaGameManager>();

		// The screens and pop-ups, inactive until their managers show them.
		Transform canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
		canvas.gameObject.AddComponent<Canvas>();
		List<UIScreenManager> screens = new List<UIScreenManager>();

		// ScreenIds[0] is Services, the starting screen: a translated title and the audio button.
		UIScreen servicesScreen = AddScreen<UIScreen>(canvas, ScreenIds[0], screens);
		Text title = AddText(servicesScreen.transform, "Title", "");
		MultilanguageTextLabel label = title.gameObject.AddComponent<MultilanguageTextLabel>();
		label.id = "wellDone";
		label.label = title;
		// With registerToLanguageChange set, the label is told of a language change, which
		// GameTextManager.ChangeLanguage, listed as wired, brings about.
		label.registerToLanguageChange = true;
		GameObject audioButton = new GameObject("AudioButton", typeof(RectTransform));
		audioButton.transform.SetParent(servicesScreen.transform);
		AudioButtonController audioButtonController = audioButton.AddComponent<AudioButtonController>();
		audioButtonController.musicImage = AddImage(audioButton.transform, "MusicIcon");
		audioButtonController.sfxImage = AddImage(audioButton.transform, "SfxIcon");
		audioButtonController.noAudioImage = AddImage(audioButton.transform, "NoAudioIcon");

		OtherScreen other = AddScreen<OtherScreen>(canvas, ScreenIds[1], screens);
		// The two OtherScreen screens differ only in _updateOnChange, which is set on OtherScreen
		// and left as is on OtherScreenOnUpdate.
		other._updateOnChange = true;
		other._remainingLivesText = AddText(other.transform, "Lives", "");
		OtherScreen otherOnUpdate = AddScreen<OtherScreen>(canvas, ScreenIds[2], screens);
		otherOnUpdate._remainingLivesText = AddText(otherOnUpdate.transform, "Lives", "");

		UpdatedDateScreen date = AddScreen<UpdatedDateScreen>(canvas, ScreenIds[3], screens);
		date._dateText = AddText(date.transform, "Clock", "");

		MovingElementsScreen moving = AddScreen<MovingElementsScreen>(canvas, ScreenIds[4], screens);
		GameObject element = new GameObject("MovingElement", typeof(RectTransform));
		element.transform.SetParent(moving.transform);
		// The element gets its screen's id, ScreenWithComponent, the one it is placed under.
		element.AddComponent<MovingElements>()._screenId = ScreenIds[4];

		UIScreen facebook = AddScreen<UIScreen>(canvas, ScreenIds[5], screens);
		GameObject panels = new GameObject("FaceBSceneManager", typeof(RectTransform));
		panels.transform.SetParent(facebook.transform);
		FaceBSceneManager faceB = panels.AddComponent<FaceBSceneManager>();
		faceB.connectSection = AddText(panels.transform, "Connect", "Connect to Facebook").gameObject;
		faceB.shareSection = AddText(panels.transform, "Share", "Share your score").gameObject;
		faceB.requestSection = AddText(panels.transform, "Request", "Ask your friends for lives").gameObject;
		faceB.disconnectSection = AddText(panels.transform, "Disconnect", "Disconnect from Facebook").gameObject;
		GameObject friend = new GameObject("FriendImage", typeof(RectTransform));
		friend.transform.SetParent(facebook.transform);
		// The friend image is the node friendpicture hands a texture to.
		friend.AddComponent<FriendImage>().friendImage = AddImage(friend.transform, "Picture");

		List<UIScreenManager> popUps = new List<UIScreenManager>();
		AddPopUp<PopUpTestScreen_1>(canvas, 0, popUps);
		AddPopUp<PopUpTestScreen_2>(canvas, 1, popUps);
		AddPopUp<PopUpTestScreen_3>(canvas, 2, popUps);
		AddPopUp<PopUpTestScreen_4>(canvas, 3, popUps);
		AddPopUp<PopUpTestScreen_5>(canvas, 4, popUps);
		// The sixth pop-up reuses PopUpTestScreen_1 under its own id, PopUp6.
		AddPopUp<PopUpTestScreen_1>(canvas, 5, popUps);

		// After the screens: the starting screen is shown in UIManager's Awake.
		UIManager ui = new GameObject("UIManager").AddComponent<UIManager>();
		ui._screens = screens.ToArray();
		ui._startingScreenId = ScreenIds[0];
		new GameObject("PopUpsManager").AddComponent<PopUpsManager>()._popUps = popUps.ToArray();

		new GameObject("UITester").AddComponent<UITester>()._screenIds = ScreenIds;
		new GameObject("PopUpsTester").AddComponent<PopUpsTester>()._popUpsIds = PopUpIds;
	}

	private static AudioItem Sound(string id, string category, float seconds, bool loop)
	{
		AudioSubItem clip = new AudioSubItem();
		// A silent clip of seconds times 44100 mono samples at 44100 Hz: 0.2 gives 8820 samples
		// and 60 gives 2,646,000.
		clip.clip = AudioClip.Create(id, (int)(seconds * 44100), 1, 44100, false);
		AudioItem item = new AudioItem();
		item.id = id;
		item.category = category;
		item.subItems = new AudioSubItem[] { clip };
		item.loop = loop;
		return item;
	}

	private static T AddScreen<T>(Transform parent, string id, List<UIScreenManager> list) where T : UIScreen
	{
		GameObject screen = new GameObject(id, typeof(RectTransform));
		screen.transform.SetParent(parent);
		// The screen is deactivated before its components are added, so Unity does not run their
		// Awake until a manager shows the screen.
		screen.SetActive(false);
		UIScreenManager manager = screen.AddComponent<UIScreenManager>();
		manager._uniqueScreenId = id;
		list.Add(manager);
		return screen.AddComponent<T>();
	}

	private static void AddPopUp<T>(Transform parent, int index, List<UIScreenManager> list) where T : UIScreen
	{
		// The title reads "Pop-up" followed by index plus one, so index 5 is "Pop-up 6".
		AddText(AddScreen<T>(parent, PopUpIds[index], list).transform, "Title", "Pop-up " + (index + 1));
	}

	private static Text AddText(Transform parent, string name, string text)
	{
		GameObject holder = new GameObject(name, typeof(RectTransform));
		holder.transform.SetParent(parent);
		Text label = holder.AddComponent<Text>();
		label.text = text;
		return label;
	}

	private static Image AddImage(Transform parent, string name)
	{
		GameObject holder = new GameObject(name, typeof(RectTransform));
		holder.transform.SetParent(parent);
		return holder.AddComponent<Image>();
	}

	// friendpicture W H: the sign-in SDK's answer, a friend's W x H picture, handed to the active FriendImage.
	private static void FriendPicture(string[] words, TextWriter output)
	{
		// Only the first active FriendImage gets the picture; with none active, the command writes
		// a note and returns.
		List<FriendImage> found = Host.FindAllActive<FriendImage>();
		if (found.Count == 0)
		{
			output.WriteLine("no active FriendImage");
			return;
		}
		// words[1] and words[2] are parsed as the width and height; a missing or non-numeric word
		// makes int.Parse or the index throw.
		found[0].setFriendImage(new Texture2D(int.Parse(words[1]), int.Parse(words[2])));
		// One frame of Host.FrameTime is run after the texture is handed over, so the next show
		// sees the result.
		EngineHost.RunFrame(Host.FrameTime);
	}

	// What the samples show without text: the moving element, the audio icons and sounds, the friend's picture.
	private static void Show(TextWriter output)
	{
		// Show is called in every scene, so outside the samples scene it writes nothing.
		if (SceneManager.GetActiveScene().name != Name)
		{
			return;
		}
		foreach (MovingElements element in Host.FindAllActive<MovingElements>())
		{
			Vector3 position = element.transform.localPosition;
			// Positions use two decimals in the invariant culture, so 1.5 prints as 1.50 whatever
			// the machine's locale.
			output.WriteLine("moving element at (" + position.x.ToString("0.00", CultureInfo.InvariantCulture) + ", " + position.y.ToString("0.00", CultureInfo.InvariantCulture) + ")");
		}
		foreach (AudioButtonController button in Host.FindAllActive<AudioButtonController>())
		{
			string icons = "";
			foreach (Image icon in button.GetComponentsInChildren<Image>())
			{
				// Only the names of active icons are listed, so the line shows which of music,
				// effects or muted is on.
				icons += icon.gameObject.activeInHierarchy ? " " + icon.name : "";
			}
			output.WriteLine("audio button:" + icons);
		}
		string playing = "";
		foreach (AudioObject sound in Host.FindAllActive<AudioObject>())
		{
			playing += sound.IsPlaying() ? " " + sound.currentItem.id : "";
		}
		// Example: with only the menu music playing, the line reads "playing: MainMenu"; with
		// nothing playing, "playing: nothing".
		output.WriteLine("playing:" + (playing.Length > 0 ? playing : " nothing"));
		foreach (FriendImage friend in Host.FindAllActive<FriendImage>())
		{
			Sprite picture = friend.friendImage.sprite;
			// The size comes from the sprite's rect, so a 64 by 64 picture from friendpicture
			// prints as 64x64.
			output.WriteLine("friend picture: " + (picture != null ? picture.rect.width + "x" + picture.rect.height : "none"));
		}
	}
}
