/*
 * Drives the main scene through scripted Run commands and checks the text from "show" together
 * with manager state. The tests cover the daily gift's box, its coin flight and cooldown, the
 * connectivity retry, mission progress and skipping, wave rewards and their cooldown, and the
 * notifications offer and scheduling. Each test starts at the menu or in a named scene with 2000
 * coins. Every balance asserted is that start plus the rewards paid along the way. Time passes
 * only through "wait", so the cooldowns are measured in the host's seconds.
 */
using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The daily gift, missions and waves, and local notifications.
public class GiftAndMissionsTests : GameTest
{
	/// <summary>
	/// Splitting on part gives one piece more than the number of times part occurs, so exactly two
	/// pieces means it occurs once. For example, "a X b" split on "X" gives two pieces, text
	/// without X gives one, and two X give three.
	/// </summary>
	private static void AssertOnce(string text, string part)
	{
		Assert.Equal(2, text.Split(new[] { part }, StringSplitOptions.None).Length);
	}

	[Fact]
	public void GiftOpensTheBoxFliesTheCoinsInAndCoolsDown()
	{
		Assert.Contains("GiftTimer: Ready!", StartAtMenu());
		Assert.Contains("pop-up Gift", Run("tap UIScreenMainMenu.OnPrizeButtonPressed", "show"));
		// The box opens (1 s clip) before any coin flies.
		Assert.Contains("Coins: x2000", Run("tap UIPopScreenGift.OnGetRewardButtonPressed", "wait 0.9", "show"));
		// Polls in 0.1 s steps, at most 20 times (two seconds), for the counter pulse that a
		// landed coin causes, so the test does not depend on the exact moment the first coin
		// arrives.
		bool pulsed = false;
		for (int i = 0; i < 20 && !pulsed; i++)
		{
			pulsed = Run("wait 0.1", "show").Contains("coin counter pulsing");
		}
		Assert.True(pulsed);
		// After the flight the balance is 2100, so this gift pays 100 over the 2000 start, and the
		// offer pop-up follows it.
		string paid = Run("wait 15", "show");
		Assert.Contains("Coins: x2100", paid);
		Assert.Contains("pop-up Notifications", paid);

		// After 260 s of waiting the timer still counts down with its leading fields at zero. The
		// next 30 s make it ready, so the cooldown ends within that window.
		string cooling = Run("tap UIPopScreenNotifications.OnCloseButtonPressed", "wait 260", "show");
		Assert.Contains("GiftTimer: 00:00:00:", cooling);
		Assert.Contains("NextGiftIn: 00:00:00:", Run("tap UIScreenMainMenu.OnPrizeButtonPressed", "show"));
		string ready = Run("wait 30", "show");
		Assert.Contains("GiftTimer: Ready!", ready);
		// The gift pop-up opened during the cooldown offers its reward button again once the gift
		// is ready.
		Assert.Contains("[OnGetRewardButtonPressed]", ready);
	}

	[Fact]
	public void AfterNoConnectionTheRetryTestsAfreshAndFindsItBack()
	{
		// The network is turned off before the menu starts, so the first check fails and the menu
		// shows the search state.
		Run("net off");
		Assert.Contains("SearchingInternet", StartAtMenu());
		Run("net on");
		// A 62 s wait gives the retry time to test the connection again and find it back, after
		// which the gift is ready.
		Assert.Contains("GiftTimer: Ready!", Run("wait 62", "show"));
		Assert.Contains("pop-up Gift", Run("tap UIScreenMainMenu.OnPrizeButtonPressed", "show"));
	}

	[Fact]
	public void AGameAdvancesTheCurrentMissionShownInTheQuestsPopUp()
	{
		StartAtMenu();
		Run("tap UIScreenMainMenu.OnPlayButtonPressed", "tap UIPopScreenTutorial.OnCloseButtonPressed");
		Match3Manager game = Object.FindObjectOfType<Match3Manager>();
		// The mission is read before any move so that the recoloured pieces count towards it.
		string mission = MissionsManager.GetMissionManager().GetCurrentMissionId();
		// A group of three in the mission's colour (red for score and matches, which any group advances).
		Piece.EColor color = mission == "blue" ? Piece.EColor.BLUE : mission == "green" ? Piece.EColor.GREEN : Piece.EColor.RED;
		// Both shown pieces get two cells of the chosen colour before they are dropped next to
		// each other.
		game.pieceManager.getShowedPieceByIndex(0).colors = new[] { color, color };
		game.pieceManager.getShowedPieceByIndex(1).colors = new[] { color, color };
		Run("drag 0 3 3", "drag 1 4 4");
		string quests = Run("tap UIScreenGamePlay.OnMissionsButtonPressed", "show");
		Assert.Contains("current mission: " + mission, quests);
		// Any value other than "0/" shows that the group counted towards the current mission.
		Assert.DoesNotContain("MissionProgress: 0/", quests);
		Assert.True(MissionsManager.GetMissionManager().GetCurrentMissionAdvance() > 0);
	}

	[Fact]
	public void SkippedMissionsAreCollectedThenTheWaveRewardAndANewHarderWave()
	{
		StartAtMenu();
		Run("tap UIScreenMainMenu.OnMissionsButtonPressed");
		// Each skip completes the current mission after a 6 s animation, and collecting it moves
		// on. Three rounds complete the whole wave.
		for (int i = 1; i <= 3; i++)
		{
			string done = Run("tap UIPopScreenQuest.OnSkipMissionButtonPressed", "wait 6", "show");
			Assert.Contains("MissionProgress: Mission completed!", done);
			Assert.Contains("MissionAdvance: Missions done!", done);
			Run("tap UIPopScreenQuest.OnCollectButtonPressed", "wait 3");
		}
		string wave = Run("show");
		// Three missions at 5 coins each take the balance from 2000 to 2015. The wave reward of 50
		// is offered but not yet paid.
		Assert.Contains("Coins: x2015", wave);
		Assert.Contains("WaveReward: 50", wave);
		// Collecting the wave pays its 50 (2015 + 50 = 2065) and starts the wait before the next
		// wave.
		string cooldown = Run("tap UIPopScreenQuest.OnCollectButtonPressed", "wait 15", "show");
		Assert.Contains("Coins: x2065", cooldown);
		Assert.Contains("NextWaveIn: 00:00:04:", cooldown);
		// Wave 1: objectives grow (score 30 + 20, matches 2 + 1, a colour 1 + 1) and rewards 5 + 5.
		string next = Run("wait 300", "show");
		Assert.Contains("WaveProgress: Wave 0/3", next);
		Assert.Contains("MissionReward: 10", next);
		// The new mission's objective is one of the grown values, depending on its type, so the
		// pattern accepts each of them.
		Assert.Matches("MissionProgress: 0/(50|3|2)\n", next);
	}

	[Fact]
	public void NotificationsOfferFollowsTheFirstGiftAndPausingSchedulesWhatIsDue()
	{
		StartAtMenu();
		Run("tap UIScreenMainMenu.OnPrizeButtonPressed", "tap UIPopScreenGift.OnGetRewardButtonPressed", "wait 15",
			"tap UIPopScreenNotifications.OnActivateNotificationsButtonPressed");
		// The first gift's payout brings up the offer, and activating it turns the setting on.
		Assert.True(PlayerPreferences.GetSettingStatus(PlayerPreferences.SETTINGS_TYPE.NOTIFICATIONS));
		// Pausing schedules what is due: exactly one gift notification while the gift cools down,
		// and none for the wave.
		string paused = Run("pause", "show");
		AssertOnce(paused, "notification GIFT_READY at ");
		Assert.DoesNotContain("notification WAVE_READY", paused);
		// After resuming, the dump lists no scheduled notification.
		Assert.DoesNotContain("notification ", Run("resume", "show"));

		// Shown once: the next gift pays out without the offer.
		Run("wait 300", "tap UIScreenMainMenu.OnPrizeButtonPressed", "tap UIPopScreenGift.OnGetRewardButtonPressed");
		string second = Run("wait 15", "show");
		// Two gifts of 100 each bring the balance to 2200.
		Assert.Contains("Coins: x2200", second);
		Assert.DoesNotContain("pop-up Notifications", second);

		// With the setting off, pausing schedules nothing.
		PlayerPreferences.ChangeSettingStatus(PlayerPreferences.SETTINGS_TYPE.NOTIFICATIONS);
		Run("pause");
		Assert.Empty(DeviceNotifications.Scheduled);
	}

	[Fact]
	public void AGiftIsNotReadyBeforeItsCooldownEndsEvenAfterARestart()
	{
		StartAtMenu();
		Run("tap UIScreenMainMenu.OnPrizeButtonPressed", "tap UIPopScreenGift.OnGetRewardButtonPressed", "wait 15");
		Restart("MainScene");
		string menu = Run("wait 1", "key Space", "wait 2", "show");
		Assert.DoesNotContain("GiftTimer: Ready!", menu);
		// The restart reloads the saved collection time, so the timer keeps counting down instead
		// of reading ready.
		Assert.Contains("GiftTimer: 00:00:0", menu);
		// A reward tap during the cooldown pays nothing, and the balance stays at the 2100 from
		// the single gift.
		Assert.Contains("Coins: x2100", Run("tap UIScreenMainMenu.OnPrizeButtonPressed", "tap UIPopScreenGift.OnGetRewardButtonPressed", "wait 15", "show"));
	}

	[Fact]
	public void ACollectedRewardIsNotCollectedTwiceAndClosingEarlyStillPaysIt()
	{
		StartAtMenu();
		// Two quick reward taps, then closing early, then reopening and tapping again: the counter
		// stays at 1.
		Run("tap UIScreenMainMenu.OnPrizeButtonPressed", "tap UIPopScreenGift.OnGetRewardButtonPressed", "tap UIPopScreenGift.OnGetRewardButtonPressed",
			"wait 0.5", "tap UIPopScreenGift.OnCloseButtonPressed", "tap UIPopScreenNotifications.OnCloseButtonPressed",
			"tap UIScreenMainMenu.OnPrizeButtonPressed", "tap UIPopScreenGift.OnGetRewardButtonPressed", "wait 15");
		Assert.Equal(1u, GiftManager.GetGiftManager().GetGiftsCollectedCounter());
		// Closing before the coins land still pays the full 100.
		Assert.Contains("Coins: x2100", Run("tap UIPopScreenGift.OnCloseButtonPressed", "show"));

		// Two collect taps and an early close after 0.2 s still pay the mission's 5 once, which
		// gives 2105.
		Run("tap UIScreenMainMenu.OnMissionsButtonPressed", "tap UIPopScreenQuest.OnSkipMissionButtonPressed", "wait 6",
			"tap UIPopScreenQuest.OnCollectButtonPressed", "tap UIPopScreenQuest.OnCollectButtonPressed", "wait 0.2",
			"tap UIPopScreenQuest.OnCloseButtonPressed");
		Assert.Contains("Coins: x2105", Run("wait 3", "show"));
	}

	[Fact]
	public void AMissionAdvancesOnlyWhenCurrentAndStopsAtItsObjective()
	{
		Start("GameManagerExample");
		Run("wait 2", "key Space", "wait 1", "tap UIPopScreenTutorial.OnCloseButtonPressed");
		MissionsManager missions = MissionsManager.GetMissionManager();
		string current = missions.GetCurrentMissionId();
		KeyCode[] keys = { KeyCode.Q, KeyCode.W, KeyCode.E, KeyCode.R, KeyCode.T };
		// The id's second character is read as a digit counted from '1' to choose the mission's
		// key. For example, '3' gives index 2, which is key E.
		int index = current[1] - '1';
		// The next two keys, wrapping at 5, belong to other missions and must leave the current
		// mission at 0.
		Run("key " + keys[(index + 1) % 5], "key " + keys[(index + 2) % 5]);
		Assert.Equal(0u, missions.GetCurrentMissionAdvance());
		Assert.Contains("MissionAdvance: 1/3", Run("key " + keys[index], "show"));
		// Three more presses would make 4, but the advance stops at the objective of 3 and the
		// mission stays current.
		Run("key " + keys[index], "key " + keys[index], "key " + keys[index]);
		Assert.Equal(3u, missions.GetCurrentMissionAdvance());
		Assert.Equal(current, missions.GetCurrentMissionId());
		Assert.Contains("MissionAdvance: Missions done!", Run("show"));
	}
}
