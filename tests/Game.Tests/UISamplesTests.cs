/*
 * Starts the Samples scene and records every screen and pop-up status change as "id enabled" in
 * changes. Keys and taps then drive the sample scripts. Find looks up an id among both the screens
 * and the pop-ups, and AssertOnlyShown requires that the given ids are shown and that nothing else
 * is. The tests cover screen switching and its limits, showing and hiding pop-ups with their
 * listeners, listeners left after a reload, and the timing of lives, the clock and a moving
 * element.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The UI framework through its sample scripts in the Samples scene.
public class UISamplesTests : GameTest
{
	private readonly List<string> changes = new List<string>();

	public UISamplesTests()
	{
		Start(SamplesScene.Name);
		// The handlers are added after Start, so the scene's initial screen is not recorded.
		UIManager.OnScreenStatusChanged += (id, enabled) => changes.Add(id + " " + enabled);
		PopUpsManager.OnPopUpStatusChanged += (id, enabled) => changes.Add(id + " " + enabled);
	}

	private static UIScreenManager Find(string id)
	{
		List<UIScreenManager> all = new List<UIScreenManager>(UIManager.GetInstance()._screens);
		all.AddRange(PopUpsManager.GetInstance()._popUps);
		return all.Find(screen => screen._uniqueScreenId == id);
	}

	private static void AssertOnlyShown(params string[] ids)
	{
		// Every active screen must be among the ids, and every id must be active both as a
		// GameObject and through IsActive.
		foreach (UIScreenManager screen in Host.FindAllActive<UIScreenManager>())
		{
			Assert.Contains(screen._uniqueScreenId, ids);
		}
		foreach (string id in ids)
		{
			Assert.True(Find(id).gameObject.activeSelf && Find(id).IsActive, id);
		}
	}

	[Fact]
	public void ArrowsSwitchScreensStoppingAtTheEndsEachChangeReportedOnce()
	{
		Run("key LeftArrow");
		AssertOnlyShown("Services");
		// LeftArrow on the first screen stays put and reports nothing.
		Assert.Empty(changes);

		Run("key RightArrow", "key RightArrow");
		AssertOnlyShown("OtherScreenOnUpdate");
		// Each switch reports the hidden screen and then the shown one, once each.
		Assert.Equal(new[] { "Services False", "OtherScreen True", "OtherScreen False", "OtherScreenOnUpdate True" }, changes);

		Run("key RightArrow", "key RightArrow", "key RightArrow", "key RightArrow", "key RightArrow");
		AssertOnlyShown("Facebook");
		// Two earlier switches made 4 events, and 4 + 2 × 3 = 10, so only three of the five
		// presses moved and the last two stopped at the end.
		Assert.Equal(10, changes.Count);
		Run("key LeftArrow");
		AssertOnlyShown("ScreenWithComponent");
	}

	[Fact]
	public void PopUpsKeysShowOverTheScreenThenHideAndUnregister()
	{
		Run("key Z", "key Z", "key N");
		// Pressing Z twice shows PopUp1 only once, with one event.
		AssertOnlyShown("Services", "PopUp1", "PopUp6");
		Assert.Equal(new[] { "PopUp1 True", "PopUp6 True" }, changes);
		// The tester's listener is registered once, however often its pop-up is shown.
		Assert.Single(Find("PopUp1").OnStatusChanged.GetInvocationList());
		Assert.IsType<PopUpInterestedClass>(Find("PopUp1").OnUpdated.Target);

		Run("key Space", "key Z");
		AssertOnlyShown("Services", "PopUp6");
		// After hiding, both of PopUp1's delegates are null, so its listeners were unregistered.
		Assert.Null(Find("PopUp1").OnStatusChanged);
		Assert.Null(Find("PopUp1").OnUpdated);

		// Hiding a pop-up that is not shown changes nothing and tells no one.
		Run("key Z", "key X");
		AssertOnlyShown("Services", "PopUp6");
		Assert.Equal(new[] { "PopUp1 True", "PopUp6 True", "PopUp1 False" }, changes);

		// Shown again, it registers its listener again.
		Run("key Space", "key Z");
		Assert.Single(Find("PopUp1").OnStatusChanged.GetInvocationList());
	}

	[Fact]
	public void TheSceneLoadedAgainLeavesNoListenerOfTheOldOne()
	{
		EngineHost.LoadScene(SamplesScene.Name);
		Run("wait 0.1");
		AssertNoDestroyedListener(UIManager.OnScreenStatusChanged, PopUpsManager.OnPopUpStatusChanged, GameTextManager.OnLanguagechanged);
	}

	[Fact]
	public void OtherScreenShowsLivesAtOnceOrAtTheNextUpdate()
	{
		Run("key RightArrow");
		// OtherScreen shows the count right after each tap: 2 after two adds, then 1.
		Assert.Contains("Lives: 2", Run("tap OtherScreen.AddLives", "tap OtherScreen.AddLives", "show"));
		Assert.Contains("Lives: 1", Run("tap OtherScreen.RemoveLives", "show"));

		Run("key RightArrow");
		Assert.Contains("Lives: 0", Run("tap OtherScreen.AddLives", "show"));
		// The next screen keeps 0 after an add until key Space triggers its update.
		Assert.Contains("Lives: 1", Run("key Space", "show"));
	}

	[Fact]
	public void ClockIsUpdatedEverySecondOnlyWhileShown()
	{
		UnityEngine.UI.Text clock = UIManager.GetInstance().GetUIScreenForId<UpdatedDateScreen>("UpdatedDateScreen")._dateText;
		Run("key RightArrow", "key RightArrow", "key RightArrow");
		// The text is cleared, so any value seen afterwards was written by the screen.
		clock.text = "";
		Run("wait 1.1");
		// The time shown is the clock's, within the second it was written.
		Assert.True(Math.Abs((DateTime.Parse(clock.text) - DateTime.Now).TotalSeconds) < 2, clock.text);

		Run("key RightArrow");
		clock.text = "";
		Run("wait 2");
		// After the screen is left, nothing is written to the clock.
		Assert.Equal("", clock.text);
	}

	[Fact]
	public void MovingElementCirclesOnlyWhileItsScreenIsShown()
	{
		List<string> logs = new List<string>();
		// The log handler is removed in finally, so it never outlives this test.
		Application.LogCallback capture = (text, stack, type) => logs.Add(text);
		Application.logMessageReceived += capture;
		try
		{
			Run("key RightArrow", "key RightArrow", "key RightArrow", "key RightArrow");
			Assert.Contains("Doing something because a moving element was activated", logs);
			Transform element = Host.FindAllActive<MovingElements>()[0].transform;
			Run("wait 1");
			Vector3 before = element.localPosition;
			Run("wait 1");
			// The element stays 5 units from its centre, to three decimals, and moves more than
			// 0.4 in one second.
			Assert.Equal(5f, element.localPosition.magnitude, 3);
			Assert.True(Vector3.Distance(before, element.localPosition) > 0.4f);

			// Hidden for 3 s, it starts again about where it stopped.
			before = element.localPosition;
			Run("key RightArrow", "wait 3", "key LeftArrow");
			// After 3 s hidden it is within 0.2 of where it stopped, so it did not move while
			// hidden.
			Assert.True(Vector3.Distance(before, element.localPosition) < 0.2f);
		}
		finally
		{
			Application.logMessageReceived -= capture;
		}
	}

	[Fact]
	public void FacebookPanelsStartHiddenEachShowsItsOwnAndFriendPictureBecomesSprite()
	{
		Run("key RightArrow", "key RightArrow", "key RightArrow", "key RightArrow", "key RightArrow");
		FaceBSceneManager faceB = Host.FindAllActive<FaceBSceneManager>()[0];
		// All four sections start hidden.
		Assert.False(faceB.connectSection.activeSelf || faceB.shareSection.activeSelf || faceB.requestSection.activeSelf || faceB.disconnectSection.activeSelf);
		string shown = Run("tap FaceBSceneManager.showConnectToFacebook", "tap FaceBSceneManager.showShareSection", "show");
		Assert.Contains("Share: Share your score", shown);
		Assert.DoesNotContain("Connect:", shown);

		Run("friendpicture 128 64");
		FriendImage friend = Host.FindAllActive<FriendImage>()[0];
		Sprite picture = friend.friendImage.sprite;
		// A 128 by 64 picture becomes a sprite covering the whole texture, with its pivot at zero.
		Assert.Equal(new Rect(0, 0, 128, 64), picture.rect);
		Assert.Equal(Vector2.zero, picture.pivot);
		friend.setFriendImage(null);
		// Passing null keeps the sprite that was set before.
		Assert.Same(picture, friend.friendImage.sprite);
	}
}
