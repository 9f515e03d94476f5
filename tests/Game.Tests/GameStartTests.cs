/*
 * Boots the game in its test host and checks what a player reaches. Start or Restart opens a named
 * scene, and Run feeds text commands in order: wait seconds, key, tap Class.Method, net and show.
 * Each assertion looks for a substring of the text Run returns. Within a test, every Run goes on
 * from the state the previous one left, so each pop-up is closed with its close tap before the
 * next menu button is tapped.
 */
using Xunit;

// The game starts: boot to the main menu, the menu's buttons and pop-ups, the audio button, the example game.
public class GameStartTests : GameTest
{
	[Fact]
	public void BootPlaysTheJingleThenLoadsTheScenesToTheMainMenu()
	{
		Start("BootstrapScene");
		// One second in, the bootstrap scene is still up and playing the jingle; nine more seconds
		// carry loading through to the main menu with 2000 coins.
		string jingle = Run("wait 1", "show");
		Assert.Contains("sounds: VV_Jingle", jingle);
		Assert.Contains("screen BootstrapScene", jingle);
		string menu = Run("wait 9", "show");
		Assert.Contains("screen MainMenu", menu);
		Assert.Contains("Coins: x2000", menu);
		Assert.Contains("sounds: MainMenu", menu);

		Restart("MainScene");
		Assert.Contains("screen MainMenu", Run("wait 4", "show"));
	}

	[Fact]
	public void IntroEndsAfterItsDurationOrAtAKey()
	{
		Start("MainScene");
		Assert.Contains("screen Intro", Run("wait 1", "show"));
		Assert.Contains("screen MainMenu", Run("key Space", "show"));

		Restart("MainScene");
		// With no key pressed, the intro is still up at 2 seconds and gone by 3, so it lasts
		// between the two.
		Assert.Contains("screen Intro", Run("wait 2", "show"));
		Assert.Contains("screen MainMenu", Run("wait 1", "show"));
	}

	[Fact]
	public void MainMenuShowsThePlayerAndEachButtonOpensItsPart()
	{
		string menu = StartAtMenu();
		Assert.Contains("Coins: x2000", menu);
		Assert.Contains("Lives: x3", menu);
		Assert.Contains("GiftTimer: Ready!", menu);
		Assert.Contains("MissionAdvance: 0/", menu);

		Assert.Contains("pop-up Gift", Run("tap UIScreenMainMenu.OnPrizeButtonPressed", "show"));
		// Closing the Gift pop-up brings up a Notifications pop-up, which is closed too before the
		// Life button is tapped; that button opens the same IAPs pop-up as the IAP store button.
		Assert.Contains("pop-up IAPs", Run("tap UIPopScreenGift.OnCloseButtonPressed", "tap UIPopScreenNotifications.OnCloseButtonPressed",
			"tap UIScreenMainMenu.OnLifeButtonPressed", "show"));
		Assert.Contains("pop-up IAPs", Run("tap UIPopScreenIAPs.OnCloseButtonPressed", "tap UIScreenMainMenu.OnIAPStoreButtonPressed", "show"));
		Assert.Contains("pop-up Quests", Run("tap UIPopScreenIAPs.OnCloseButtonPressed", "tap UIScreenMainMenu.OnMissionsButtonPressed", "show"));
		// The tutorial shortcut shows only once the player has turned the tutorial off.
		Assert.Contains("not shown", Run("tap UIPopScreenQuest.OnCloseButtonPressed", "tap UIScreenMainMenu.OnTutorialButtonPressed"));
		Assert.Contains("pop-up Leaderboard", Run("tap UIScreenMainMenu.OnLeaderboardButtonPressed", "show"));
		// The in-game store is a screen rather than a pop-up, so no pop-up is listed once it
		// opens.
		string store = Run("tap UIPopScreenLeaderboard.OnCloseButtonPressed", "tap UIScreenMainMenu.OnInGameStoreButtonPressed", "show");
		Assert.Contains("screen InGameStore", store);
		Assert.DoesNotContain("pop-up", store);
		Assert.Contains("screen GamePlay", Run("tap UIScreenInGameStore.OnHomeButtonPressed", "tap UIScreenMainMenu.OnPlayButtonPressed", "show"));
	}

	[Fact]
	public void LeaderboardGoesFromTheChoiceToEachBoardAndCloseStepsBack()
	{
		StartAtMenu();
		string choice = Run("tap UIScreenMainMenu.OnLeaderboardButtonPressed", "show");
		Assert.Contains("[OnShowScoresButtonPressed]: Classic", choice);
		string classic = Run("tap UIPopScreenLeaderboard.OnShowScoresButtonPressed", "show");
		Assert.Contains("ClassicBoard: Best scores", classic);
		Assert.DoesNotContain("[OnShowScoresButtonPressed]", classic);
		Assert.Contains("[OnShowWavesButtonPressed]: Waves", Run("tap UIPopScreenLeaderboard.OnCloseButtonPressed", "show"));
		Assert.Contains("WavesBoard: Most waves", Run("tap UIPopScreenLeaderboard.OnShowWavesButtonPressed", "show"));
		// Close steps back one level: from a board to the choice of boards, then from the choice
		// out of the pop-up.
		Assert.Contains("pop-up Leaderboard", Run("tap UIPopScreenLeaderboard.OnCloseButtonPressed", "show"));
		Assert.DoesNotContain("pop-up Leaderboard", Run("tap UIPopScreenLeaderboard.OnCloseButtonPressed", "show"));
	}

	[Fact]
	public void GiftButtonWithoutInternetShowsTheNoInternetNotice()
	{
		// The network is off before the scene starts, so the menu, reached by skipping the intro,
		// is still searching for the internet.
		Run("net off");
		Start("MainScene");
		string menu = Run("wait 1", "key Space", "wait 2", "show");
		Assert.Contains("SearchingInternet", menu);
		string notice = Run("tap UIScreenMainMenu.OnPrizeButtonPressed", "show");
		Assert.Contains("pop-up NoInternet", notice);
		Assert.DoesNotContain("pop-up Gift", notice);
		Assert.DoesNotContain("pop-up", Run("tap UIPopScreenNoInternet.OnCloseButtonPressed", "show"));
	}

	[Fact]
	public void ExampleGamePlaysARoundToGameOverAndKeepsTheBest()
	{
		Start("GameManagerExample");
		Run("wait 2", "key Space", "wait 1", "tap UIPopScreenTutorial.OnCloseButtonPressed");
		Assert.Contains("example game: score 2", Run("tap GameManagerUIExample.OnScorePressed", "tap GameManagerUIExample.OnScorePressed", "show"));
		string over = Run("wait 10", "show");
		Assert.Contains("screen GameOver", over);
		Assert.Contains("Score: 2", over);
		Assert.Contains("Best: 2", over);

		Run("tap UIScreenGameOver.OnRetryButtonPressed", "key Space", "wait 1", "tap UIPopScreenTutorial.OnCloseButtonPressed",
			"tap GameManagerUIExample.OnScorePressed");
		over = Run("wait 10", "show");
		// The second round scores only 1, yet Best stays at 2, so the best score is kept rather
		// than replaced by the last one.
		Assert.Contains("Score: 1", over);
		Assert.Contains("Best: 2", over);
	}
}
