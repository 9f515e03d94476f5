using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Lives over time, the refill pop-up, videos and ads, the IAP store and redeem codes (MainScene: 3 lives, 60 s
// each; GamersMutual: the same with the code pop-up instead of the store).
public class LivesAndPurchasesTests : GameTest
{
	const string Play = "tap UIScreenMainMenu.OnPlayButtonPressed";

	// The main menu of a new player.
	string Menu(string scene = "MainScene")
	{
		Start(scene);
		return Run("wait 10", "show");
	}

	static int Lives()
	{
		return DataManager.GetDataManager().GetCurrentLives();
	}

	// Starts a game (declining the tutorial the first time) and leaves it from the pause pop-up's Home.
	void PlayAndLeave()
	{
		Run(Play, "tap UIPopScreenTutorial.OnDontShowAgainCheckBoxPressed", "tap UIPopScreenTutorial.OnCloseButtonPressed",
			"tap UIScreenGamePlay.OnHomeButtonPressed", "tap UIPopScreenPause.OnHomeButtonPressed", "wait 3");
	}

	// Starts a game and plays it to its end: the board filled but for the cells the first waiting piece takes at
	// (3,3), then that piece dropped there, so nothing fits any more.
	string PlayToGameOver()
	{
		Run(Play, "tap UIPopScreenTutorial.OnDontShowAgainCheckBoxPressed", "tap UIPopScreenTutorial.OnCloseButtonPressed");
		Match3Manager game = Object.FindObjectOfType<Match3Manager>();
		Piece piece = game.pieceManager.getShowedPieceByIndex(0);
		List<Vector2> shape = piece.getevaluationCoordinates().coordinates;
		bool[,] free = new bool[8, 8];
		foreach (Vector2 square in shape)
			free[3 + (int)Math.Round(square.x - shape[0].x), 3 - (int)Math.Round(square.y - shape[0].y)] = true;
		for (int column = 0; column < 8; column++)
		{
			for (int row = 0; row < 8; row++)
			{
				if (free[column, row])
					continue;
				GameObject block = ObjectManager.Spawn("Square").gameObject;
				block.SetActive(true);
				game.matchAnimation.registerAnimationsFrom(block);
				game.cellManager.occupyAndConfigureCell(game.cellManager.getCellAt(column, row), block, Piece.EType.PIECE,
					(column + row) % 2 == 0 ? Piece.EColor.BLUE : Piece.EColor.PURPLE, true);
			}
		}
		Piece.EColor[] mixed = { Piece.EColor.RED, Piece.EColor.PINK, Piece.EColor.GREEN };
		piece.colors = new Piece.EColor[piece.blocksCount];
		for (int i = 0; i < piece.colors.Length; i++)
			piece.colors[i] = mixed[i % 3];
		return Run("drag 0 3 3", "wait 2", "show");
	}

	[Fact]
	public void EachGameTakesALifeAndEachComesBackOnlyAfterItsTime()
	{
		Assert.Contains("Lives: x3", Menu());
		PlayAndLeave();
		Assert.Equal(2, Lives());
		PlayAndLeave();
		PlayAndLeave();
		Assert.Equal(0, Lives());
		string menu = Run("show");
		Assert.Contains("screen MainMenu", menu);
		Assert.Contains("Lives: 00:00:00:", menu);
		Assert.Contains("pop-up RefillLives", Run(Play, "show"));
		Assert.DoesNotContain("screen GamePlay", Run("show"));

		// The first life was taken at 10 s: it is back at 70 s, not before; the next at 130 s.
		Run("tap UIPopScreenRefillLives.OnCloseButtonPressed", "wait 45");
		Assert.Equal(0, Lives());
		Run("wait 10");
		Assert.Equal(1, Lives());
		// The next one counts down from a whole minute again (not "0-1:0-1:00:55").
		Assert.Contains("Lives: 00:00:00:5", Run("show"));
		Run("wait 50");
		Assert.Equal(1, Lives());
		Run("wait 10");
		Assert.Equal(2, Lives());
	}

	[Fact]
	public void TheTimeAwayCountsOnTheNextStart()
	{
		Menu();
		PlayAndLeave();
		PlayAndLeave();
		Assert.Equal(1, Lives());
		host.Stop();
		// Ninety seconds pass while the program is closed.
		SessionManager session = SessionManager.GetInstance();
		session.SaveDateTimeWithId("lastLife", session.LoadDateWithId("lastLife", false).AddSeconds(-90));

		Restart("MainScene");
		Run("wait 10");
		Assert.Equal(2, Lives());
		Assert.Contains("Lives: 00:00:00:", Run("show"));
	}

	[Fact]
	public void RefillPopUpVideoRefillsEveryLifeAndCloseHidesIt()
	{
		Menu();
		PlayAndLeave();
		PlayAndLeave();
		PlayAndLeave();
		string refill = Run(Play, "show");
		Assert.Contains("NextIn: Next life in:", refill);
		Assert.Contains("[OnRefillButtonPressed]: Refill (video)", refill);
		Assert.DoesNotContain("pop-up RefillLives", Run("tap UIPopScreenRefillLives.OnCloseButtonPressed", "show"));

		Assert.Contains("ads: banner full-screen ad playing", Run(Play, "tap UIPopScreenRefillLives.OnRefillButtonPressed", "show"));
		string after = Run("wait 6", "show");
		Assert.DoesNotContain("pop-up RefillLives", after);
		Assert.Contains("Lives: x3", after);
		Assert.Equal("lives", AnalyticsBackend.Events.FindLast(e => e.name == "ViewVideo").parameters["cause"]);
	}

	[Fact]
	public void GameOverOffersVideosForCoinsAndLivesAndAnInterstitialEveryFourthGame()
	{
		Menu();
		string over = PlayToGameOver();
		Assert.Contains("screen GameOver", over);
		Assert.Contains("ads: banner", over);
		Assert.Contains("[OnFreeCurrencyButtonPressed]", over);
		Assert.Contains("Coins: x2025", Run("tap UIScreenGameOver.OnFreeCurrencyButtonPressed", "wait 6", "show"));

		Run("tap UIScreenGameOver.OnRetryButtonPressed", "key Space", "wait 2");
		PlayAndLeave();
		over = PlayToGameOver();
		Assert.DoesNotContain("[OnFreeCurrencyButtonPressed]", over);
		Assert.Contains("[OnFreeLivesButtonPressed]", over);
		Run("tap UIScreenGameOver.OnFreeLivesButtonPressed", "wait 6");
		Assert.Equal(3, Lives());

		Run("tap UIScreenGameOver.OnRetryButtonPressed", "key Space", "wait 2");
		Assert.Contains("ads: banner full-screen ad playing", PlayToGameOver());
	}

	[Fact]
	public void IAPStoreDeliversOnlyWhatIsPaidOnceAndNoAdsEndsTheBanner()
	{
		Menu();
		string store = Run("tap UIScreenMainMenu.OnIAPStoreButtonPressed", "show");
		Assert.Contains("NoAdsPrice: 1.99 €", store);
		Assert.Contains("CoinsValue: 1000", store);
		Assert.Contains("CoinsPrice: 0.99 €", store);

		// The billing answers unpaid: nothing is delivered and the store stays as it was.
		string unpaid = Run("tap UIPopScreenIAPs.OnBuyNoAdsButtonPressed", "tap UIPopScreenIAPs.OnBuyCurrencyButtonPressed", "show");
		Assert.Contains("NoAdsPrice: 1.99 €", unpaid);
		Assert.Contains("Coins: x2000", unpaid);
		Assert.True(AdNetwork.BannerShown);

		StoreBilling.PayingForTests = true;
		Assert.Contains("Coins: x3000", Run("tap UIPopScreenIAPs.OnBuyCurrencyButtonPressed", "show"));
		string noAds = Run("tap UIPopScreenIAPs.OnBuyNoAdsButtonPressed", "show");
		Assert.DoesNotContain("NoAdsPrice", noAds);
		Assert.Contains("CoinsPrice: 0.99 €", noAds);
		Assert.Contains("Coins: x3000", noAds);
		Assert.Contains("not shown", Run("tap UIPopScreenIAPs.OnBuyNoAdsButtonPressed"));
		// One coins pack and one no-ads; no-ads can't be bought twice (its button is gone).
		Assert.Equal(2, AnalyticsBackend.Events.FindAll(e => e.name == "IAP").Count);

		// No banner shows after no-ads, nor an interstitial on game over.
		Assert.DoesNotContain("ads:", Run("tap UIPopScreenIAPs.OnCloseButtonPressed", "show"));
		Assert.DoesNotContain("ads:", PlayToGameOver());
	}

	[Fact]
	public void RestoreDeliversOnlyWhatTheBillingHoldsPaid()
	{
		Menu();
		Run("tap UIScreenMainMenu.OnIAPStoreButtonPressed");
		// The restore button stays hidden over the full store: pressed from code.
		UIPopScreenIAPs store = Object.FindObjectOfType<UIPopScreenIAPs>();
		store.OnRestoreButtonPressed();
		Assert.Contains("NoAdsPrice: 1.99 €", Run("show"));

		// No-ads paid on another install: the billing holds it, this one's data does not.
		StoreBilling.PayingForTests = true;
		StoreBilling.Purchase("com.example.blocks.noads", (id, paid) => { });
		store.OnRestoreButtonPressed();
		store.OnRestoreButtonPressed();
		string restored = Run("show");
		Assert.DoesNotContain("NoAdsPrice", restored);
		Assert.DoesNotContain("ads:", restored);
		Assert.Single(AnalyticsBackend.Events.FindAll(e => e.name == "IAP"));
	}

	[Fact]
	public void RedeemPopUpRefusesEveryCodeAsTheListShipsEmpty()
	{
		Menu(GameScenes.GamersMutual);
		Assert.Contains("pop-up GM_IAPs", Run("tap UIScreenMainMenu.OnIAPStoreButtonPressed", "show"));
		string refill = Run("tap UIPopScreenGMIAPs.OnRefillButtonPressed", "type 6F9619FF-8B86-D011-B42D-00C04FC964FF", "wait 0.2", "show");
		Assert.Contains("Code: 6F9619FF-8B86-D011-B42D-00C04FC964FF", refill);
		Assert.Contains("RedeemText: Save money and get a code to refill your lives.", refill);
		Assert.DoesNotContain("[OnRedeemCode]", refill);
		string infinite = Run("tap UIPopScreenGMIAPs.OnCloseRedeemerPressed", "tap UIPopScreenGMIAPs.OnInfiniteButtonPressed",
			"type ABC", "wait 0.2", "show");
		Assert.Contains("RedeemText: Save money to get infinite lives for two days.", infinite);
		Assert.DoesNotContain("[OnRedeemCode]", infinite);
		// Only what the scene wires is pressed: not the code's switch, nor what a code or a purchase gives.
		Assert.Contains("not shown", Run("tap UIPopScreenGMIAPs.SwitchRedeemButton true", "tap UIPopScreenGMIAPs.OnRedeemCode"));
		Assert.Contains("not shown", Run("tap LivesManager.activateInfiniteLives 172800"));
		Assert.Contains("not shown", Run("tap DataManager.AddCurrency 100000"));
		Assert.Contains("Coins: x2000", Run("show"));
		Assert.False(LivesManager.GetInstance().isInfiniteLivesActive());
		Assert.Equal(3, Lives());
	}

	[Fact]
	public void InfiniteLivesTakeNoLifeAndEndWithEveryLifeBack()
	{
		Menu(GameScenes.GamersMutual);
		PlayAndLeave();
		// What a redeemed infinite-lives code does (no code passes the check: the list is empty).
		LivesManager.GetInstance().activateInfiniteLives(120);
		UIManager.GetInstance().UpdateAllActiveScreens();
		Assert.Contains("InfiniteLives: ∞", Run("show"));
		PlayAndLeave();
		PlayAndLeave();
		PlayAndLeave();
		Assert.Contains("screen MainMenu", Run("show"));
		Assert.Equal(1, Lives());

		Run("wait 120");
		string menu = Run("show");
		Assert.DoesNotContain("InfiniteLives", menu);
		Assert.Contains("Lives: x3", menu);
		Assert.False(LivesManager.GetInstance().isInfiniteLivesActive());

		// Lives lost afterwards come back one a minute again.
		PlayAndLeave();
		Assert.Equal(2, Lives());
		Run("wait 60");
		Assert.Equal(3, Lives());
	}
}
