/*
 * Builds the main game scene in code: the persistent managers, the board, and a canvas whose
 * UIManager holds five screens plus the loading screen and whose PopUpsManager holds ten pop-ups.
 * Build runs its steps in a fixed order. The screens come first so the board can put its rotate
 * buttons on the GamePlay screen, then the board, then the extra pools and the board skins on that
 * board. Each screen or pop-up builder makes a UIScreenManager object through Screen or PopUp and
 * fills the screen's fields with labels, icons and buttons from the small helpers at the end. The
 * static coinCounter is written by the main menu builder and read by the gift and quests pop-ups,
 * so the menu must be built before them. ShowStore and ShowLooks write text reports of the store
 * slots and of the themed sprites and fonts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

// MainScene as its scene file holds it: the persistent managers (GameScenes.BuildManagers), the board
// (BoardScene.Build) and the UI canvas: a UIManager with the screens and a PopUpsManager with the pop-ups.
// Every field a screen dereferences is set. Buttons are not wired (the typed `tap CLASS.METHOD` presses them); each
// button's caption is a Text named [METHOD], so `show` tells which method a button calls.
public static class MainScene
{
	public const string IntroId = "Intro";
	/// <summary>
	/// The loading screen's id, used by both BuildLoadingOnly and BuildScreens, so either kind of
	/// scene has a screen under the same id.
	/// </summary>
	public const string LoadingId = "BootstrapScene";

	// The main menu's coin counter: the gift's and the missions' coins fly into it.
	static RectTransform coinCounter;

	/// <summary>
	/// Builds the whole scene. Each step needs the one before it: the UI must exist before the
	/// board looks up GamePlay, and the board must exist before its pools are extended and its
	/// squares skinned.
	/// </summary>
	public static void Build()
	{
		// The MetaGameManager returned here gets its gameManager only after the board exists, a
		// few lines below.
		MetaGameManager meta = GameScenes.BuildManagers(true);
		UIManager ui = BuildScreens();
		// Array.Find returns null when no screen has the id GamePlay; BuildScreens always includes
		// that screen, so the rotate buttons land under it.
		BoardScene.BuildRotateButtons(Array.Find(ui._screens, screen => screen._uniqueScreenId == "GamePlay").transform);
		Match3Manager game = BoardScene.Build(null);
		meta.gameManager = game;
		// The pools are extended only after the board has filled objectsPools, so the new pools
		// are appended to the board's own array.
		AddMetaPools(game);
		// SkinBoard looks only for the Square pool, which AddMetaPools keeps in the same place, so
		// running it after the new pools are added changes nothing for it.
		SkinBoard(game);
	}

	// The board's looks: a themed board background, and over each square's colour the block skin's sprite.
	static void SkinBoard(Match3Manager game)
	{
		GameObject background = new GameObject("BoardBackground");
		// Passing false keeps the background's local position, so it sits at the cell manager's
		// origin and moves with the board.
		background.transform.SetParent(game.cellManager.transform, false);
		Themed(background.AddComponent<SpriteRenderer>().gameObject, RESOURCE_RELATION.THEME, "board");
		// Every pool is scanned. A board with no Square pool gets no block skin, and each pool
		// with that id would get one.
		for (int i = 0; i < game.objectsPools.Length; i++)
		{
			if (game.objectsPools[i].poolId == "Square")
			{
				GameObject skin = new GameObject("Skin");
				// The skin is added under the pool's prefab, so every square later spawned from
				// the pool carries the skinned sprite child.
				skin.transform.SetParent(game.objectsPools[i].prefab.transform, false);
				Themed(skin.AddComponent<SpriteRenderer>().gameObject, RESOURCE_RELATION.SKIN, "block");
			}
		}
	}

	// A DynamicTextureController left on automatic: it adds the ImageDTC, SpriteDTC or TextDTC the object needs.
	static DynamicTextureController Themed(GameObject target, RESOURCE_RELATION relation, string specialId)
	{
		// The controller is added first and its fields are set afterwards. The caller's component
		// must already be on the object so the automatic choice has something to skin.
		DynamicTextureController controller = target.AddComponent<DynamicTextureController>();
		controller.resourceRelation = relation;
		controller.specialId = specialId;
		return controller;
	}

	// BootstrapScene and ConfigurationScene: a UIManager showing the loading screen (MetaGameManager switches the
	// id "BootstrapScene" there before each scene change).
	public static void BuildLoadingOnly()
	{
		// Unlike BuildScreens, no Canvas component is added and there is no background or pop-up
		// manager; the loading screen is the only screen.
		GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
		// The loading screen uses the plain UIScreen type; it only shows a caption.
		UIScreenManager loading = Screen<UIScreen>(LoadingId, canvas.transform);
		Label("Loading", loading.transform, "Loading...");
		UIManager ui = canvas.AddComponent<UIManager>();
		ui._screens = new UIScreenManager[] { loading };
		// Setting the starting id to the loading screen makes it visible as soon as the manager
		// starts.
		ui._startingScreenId = LoadingId;
	}

	// The UI of a game scene. Screens: Intro, MainMenu, GamePlay, GameOver, InGameStore, BootstrapScene (loading).
	// Pop-ups: IAPs, GM_IAPs, RefillLives, Gift, NoInternet, Leaderboard, Quests, Notifications, Pause, Tutorial.
	public static UIManager BuildScreens()
	{
		GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
		// The background node is the canvas's first child. Unity UI draws children in order, so
		// the background sits behind every screen and pop-up.
		canvas.AddComponent<Canvas>();
		Transform root = canvas.transform;
		Themed(Node("Background", root).AddComponent<Image>().gameObject, RESOURCE_RELATION.THEME, "background");
		// The loading screen is built before the others but placed last in _screens. Screens are
		// looked up by their id, so their order here only decides their order under the canvas.
		UIScreenManager loading = Screen<UIScreen>(LoadingId, root);
		Label("Loading", loading.transform, "Loading...");
		UIManager ui = canvas.AddComponent<UIManager>();
		// BuildMainMenu runs inside this array, before any pop-up builder, which is what sets
		// coinCounter before BuildGift and BuildQuests read it.
		ui._screens = new UIScreenManager[]
		{
			BuildIntro(root), BuildMainMenu(root), BuildGamePlay(root), BuildGameOver(root), BuildStore(root), loading
		};
		// The pop-up manager lives on the same canvas object as the UIManager, so both share the
		// one root and its background.
		PopUpsManager popUps = canvas.AddComponent<PopUpsManager>();
		popUps._popUps = new UIScreenManager[]
		{
			BuildIAPs(root), BuildGMIAPs(root), BuildRefillLives(root), BuildGift(root), BuildNoInternet(root),
			BuildLeaderboard(root), BuildQuests(root), BuildNotifications(root), BuildPause(root), BuildTutorial(root)
		};
		return ui;
	}

	// The pools MetaGameManager's screens spawn from: "Currency" (coins flying to a label) and "SkinSlot" (a bought
	// skin flying to the themes tab), added to the game manager's pools unless it has them already.
	public static void AddMetaPools(GameManager game)
	{
		// A game manager with no pool array is treated as one with an empty array.
		ObjectPool[] pools = game.objectsPools ?? new ObjectPool[0];
		bool hasCurrency = false;
		for (int i = 0; i < pools.Length; i++)
		{
			// With |= a single match is enough; later pools cannot clear the flag.
			hasCurrency |= pools[i].poolId == "Currency";
		}
		// Example: five pools, none with the id Currency, gives extra = 2 and an array of 7, with
		// SkinSlot at index 5 and Currency at index 6. If Currency is already there, the array has
		// 6 entries.
		int extra = hasCurrency ? 1 : 2;
		ObjectPool[] all = new ObjectPool[pools.Length + extra];
		Array.Copy(pools, all, pools.Length);
		// Only the Currency pool is checked before adding. SkinSlot goes in at index pools.Length
		// on every call.
		all[pools.Length] = new ObjectPool("SkinSlot", SkinSlotPrefab(), 3);
		if (!hasCurrency)
		{
			all[pools.Length + 1] = new ObjectPool("Currency", CurrencyPrefab(), 10);
		}
		// The game manager's array reference is replaced; the old array is left as it was.
		game.objectsPools = all;
	}

	// GameManagerExample's round and its UI (GameManagerUIExample): a score button, the time left, skinned blocks.
	public static GameManagerExample BuildExampleGame()
	{
		GameObject holder = new GameObject("GameManagerExample");
		GameManagerExample game = holder.AddComponent<GameManagerExample>();
		// Empty arrays rather than null, so code that walks these lists finds nothing to do.
		game.gameplayManagers = new Manager[0];
		game.audioItemsToRegister = new AudioItemsForRegistration[0];
		game.emulatedGameDuration = 10f;
		GameObject canvas = new GameObject("ExampleCanvas", typeof(RectTransform));
		GameObject uiObject = Node("ExampleUI", canvas.transform);
		GameManagerUIExample ui = uiObject.AddComponent<GameManagerUIExample>();
		// The UI and the game point at each other: the UI through gameManager here, the game
		// through ui just before the return.
		ui.gameManager = game;
		ui.scoreButton = Button("OnScorePressed", uiObject.transform, "+1 point");
		ui.otherText = Label("Hint", uiObject.transform, "Press the button to score").gameObject;
		ui.timer = Label("TimeLeft", uiObject.transform, "");
		ui.blocks = new Image[] { Node("Block1", uiObject.transform).AddComponent<Image>(), Node("Block2", uiObject.transform).AddComponent<Image>() };
		// Two ids for the two block images made on the line above.
		ui.skinIds = new string[] { "block", "block" };
		game.ui = ui;
		return game;
	}

	static UIScreenManager BuildIntro(Transform root)
	{
		UIScreenManager screen = Screen<UIScreenIntro>(IntroId, root);
		UIScreenIntro intro = (UIScreenIntro)screen._screen;
		// With autoControl set, the intro moves on to MainMenu by itself after introDuration (2)
		// instead of waiting for the player.
		intro.autoControl = true;
		intro.introDuration = 2f;
		intro.screenToChangeTo = "MainMenu";
		Label("Title", screen.transform, "BLOCK PUZZLE");
		Label("Hint", screen.transform, "Press any key");
		return screen;
	}

	static UIScreenManager BuildMainMenu(Transform root)
	{
		UIScreenManager screen = Screen<UIScreenMainMenu>("MainMenu", root);
		UIScreenMainMenu menu = (UIScreenMainMenu)screen._screen;
		Transform t = screen.transform;
		menu.playButton = Button("OnPlayButtonPressed", t, "Play");
		menu.audioButtonController = AudioButton(t);
		// The coin button shows the currency label as its child and opens the IAP store. Its
		// RectTransform also becomes the shared coinCounter.
		GameObject coins = Button("OnIAPStoreButtonPressed", t, "+");
		menu.currencyLabel = Label("Coins", coins.transform, "");
		coinCounter = coins.GetComponent<RectTransform>();
		// A fixed position, so the gift and quests pop-ups that use coinCounter as the coins'
		// target have a known place to fly to.
		coinCounter.position = new Vector3(0, 800, 0);
		CurrencyButtonAnimator pulse = coins.AddComponent<CurrencyButtonAnimator>();
		// The pulse scales the same coinCounter up to 1.2 on x and y, with z left at 1.
		pulse.holder = coinCounter;
		pulse.finalScale = new Vector3(1.2f, 1.2f, 1f);
		// The lives count is a child of the lives button, so pressing the count calls
		// OnLifeButtonPressed.
		menu.currentLivesText = Label("Lives", Button("OnLifeButtonPressed", t, "Lives").transform, "");
		menu.infiniteLives = Icon("InfiniteLives", t, "∞");
		GameObject gift = Button("OnPrizeButtonPressed", t, "Gift");
		// The gift's cooldown node and timer sit under the gift button, so the screen can hide the
		// timer by deactivating one node.
		menu.giftCooldown = Node("GiftCooldown", gift.transform);
		menu.giftTimer = Label("GiftTimer", menu.giftCooldown.transform, "");
		menu.giftSearchingInternet = Icon("SearchingInternet", gift.transform, "searching internet...");
		GameObject missions = Button("OnMissionsButtonPressed", t, "Missions");
		// The missions button is stored as a RectTransform, unlike the other buttons, which are
		// kept as GameObjects.
		menu.missionsButton = missions.GetComponent<RectTransform>();
		menu.missionAdvance = Label("MissionAdvance", missions.transform, "");
		menu.missionIcon = Node("MissionIcon", missions.transform).AddComponent<Image>();
		// The score and match mission icons are text-only nodes under the missions button;
		// missionIcon is the separate Image.
		menu.scoreMissionIcon = Icon("ScoreMissionIcon", missions.transform, "score");
		menu.matchMissionIcon = Icon("MatchMissionIcon", missions.transform, "matches");
		menu.tutorialShortCut = Button("OnTutorialButtonPressed", t, "How to play");
		Button("OnInGameStoreButtonPressed", t, "Store");
		Button("OnLeaderboardButtonPressed", t, "Leaderboard");
		return screen;
	}

	static UIScreenManager BuildGamePlay(Transform root)
	{
		UIScreenManager screen = Screen<UIScreenGamePlay>("GamePlay", root);
		UIScreenGamePlay play = (UIScreenGamePlay)screen._screen;
		Transform t = screen.transform;
		play.audioButtonController = AudioButton(t);
		play.homeButton = Button("OnHomeButtonPressed", t, "Pause");
		play.scoreLabel = Label("Score", t, "");
		// The score label carries its own scale controller, which grows it to 1.3 over 0.3 for
		// each score change the screen animates.
		play.scaleUpScore = play.scoreLabel.gameObject.AddComponent<ElementScaleAC>();
		play.scaleUpScore.duration = 0.3f;
		play.scaleUpScore.targetScale = new Vector3(1.3f, 1.3f, 1f);
		play.currencyLabel = Label("Coins", Button("OnIAPStoreButtonPressed", t, "+").transform, "");
		// GamePlay calls OnLivesButtonPressed, while the main menu's lives button calls
		// OnLifeButtonPressed; each caption names the method its screen has.
		play.currentLivesText = Label("Lives", Button("OnLivesButtonPressed", t, "Lives").transform, "");
		play.infiniteLives = Icon("InfiniteLives", t, "∞");
		GameObject missions = Button("OnMissionsButtonPressed", t, "Missions");
		play.missionAdvance = Label("MissionAdvance", missions.transform, "");
		play.missionIcon = Node("MissionIcon", missions.transform).AddComponent<Image>();
		play.scoreMissionIcon = Icon("ScoreMissionIcon", missions.transform, "score");
		play.matchMissionIcon = Icon("MatchMissionIcon", missions.transform, "matches");
		return screen;
	}

	static UIScreenManager BuildGameOver(Transform root)
	{
		UIScreenManager screen = Screen<UIScreenGameOver>("GameOver", root);
		UIScreenGameOver over = (UIScreenGameOver)screen._screen;
		Transform t = screen.transform;
		// The score and best labels are arrays of one, so the screen can write the same value into
		// several labels.
		over.lastScoreLabels = new Text[] { Label("Score", t, "") };
		over.maxScoreLabels = new Text[] { Label("Best", t, "") };
		over.newRecordHolder = Icon("NewRecord", t, "New record!");
		// These holders are empty nodes the screen only shows or hides; the four top/record ones
		// cover each pairing of top-player and new-record.
		over.notNewRecordHolder = Node("NoNewRecord", t);
		over.fbAvailableHolder = Node("FacebookAvailable", t);
		over.fbUnavailableHolder = Node("FacebookUnavailable", t);
		over.playerIsTopNewRecordHolder = Node("TopNewRecord", t);
		over.playerIsTopNoNewRecordHolder = Node("TopNoNewRecord", t);
		over.playerIsNoTopNewRecordHolder = Node("NotTopNewRecord", t);
		over.playerIsNoTopNoNewRecordHolder = Node("NotTopNoNewRecord", t);
		// The particle system is on the new-record holder, so it is hidden whenever that holder
		// is.
		over.newRecordParticles = over.newRecordHolder.AddComponent<ParticleSystem>();
		over.currencyLabel = Label("Coins", Button("OnIAPsButtonPressed", t, "+").transform, "");
		GameObject missions = Button("OnMissionsButtonPressed", t, "Missions");
		over.missionAdvance = Label("MissionAdvance", missions.transform, "");
		over.missionIcon = Node("MissionIcon", missions.transform).AddComponent<Image>();
		over.scoreMissionIcon = Icon("ScoreMissionIcon", missions.transform, "score");
		over.matchMissionIcon = Icon("MatchMissionIcon", missions.transform, "matches");
		over.androidShare = Button("OnShareButtonPressed", t, "Share");
		// Only the other share option is a button; this one is a bare node.
		over.iosShare = Node("iOSShare", t);
		GameObject lives = Button("OnLivesButtonPressed", t, "Lives");
		over.currentLivesText = Label("Lives", lives.transform, "");
		over.livesTextTimer = Label("NextLifeIn", lives.transform, "");
		over.infiniteLives = Icon("InfiniteLives", lives.transform, "∞");
		over.videoLivesButton = Button("OnFreeLivesButtonPressed", t, "Free lives (video)");
		// Both video buttons beat with HeartBeatingUIElement, added straight onto the button
		// objects.
		over.videoLivesButton.AddComponent<HeartBeatingUIElement>();
		over.livesVideoAdAvailableHolder = Node("LivesVideoAvailable", over.videoLivesButton.transform);
		// The available and unavailable holders are children of the video button, so the screen
		// switches between them inside it.
		over.livesVideoAdUnavailableHolder = Icon("LivesVideoUnavailable", over.videoLivesButton.transform, "no video now");
		over.videoCurrencyButton = Button("OnFreeCurrencyButtonPressed", t, "Free coins (video)");
		over.videoCurrencyButton.AddComponent<HeartBeatingUIElement>();
		over.buyCurrencyHolder = Button("OnBuyCurrencyButtonPressed", t, "Buy coins");
		// The coin amount is a child of the buy button, so it is shown and hidden with
		// buyCurrencyHolder.
		over.currencyValue = Label("CoinsValue", over.buyCurrencyHolder.transform, "");
		over.buyNoAdsHolder = Button("OnBuyNoAdsButtonPressed", t, "No ads");
		over.buyNoAdsPromoHolder = Icon("NoAdsPromo", over.buyNoAdsHolder.transform, "Promo!");
		over.promoTimer = Label("PromoTimer", over.buyNoAdsPromoHolder.transform, "");
		// The button calls OnRetryButtonPressed although its caption reads Menu; the caption name
		// records the method, not the label text.
		Button("OnRetryButtonPressed", t, "Menu");
		Button("OnLeaderboardButtonPressed", t, "Leaderboard");
		return screen;
	}

	static UIScreenManager BuildStore(Transform root)
	{
		UIScreenManager screen = Screen<UIScreenInGameStore>("InGameStore", root);
		UIScreenInGameStore store = (UIScreenInGameStore)screen._screen;
		Transform t = screen.transform;
		store.audioButtonController = AudioButton(t);
		// The title text gets a themed controller; going by the Themed comment, the automatic
		// controller adds a TextDTC for a Text, which is what ShowLooks counts as a font.
		Themed(Label("Title", t, "STORE").gameObject, RESOURCE_RELATION.THEME, "");
		GameObject buyCoins = Button("OnIAPsButtonPressed", t, "+");
		Themed(Node("CoinIcon", buyCoins.transform).AddComponent<Image>().gameObject, RESOURCE_RELATION.SKIN, "coin");
		store.currencyLabel = Label("Coins", buyCoins.transform, "");
		Button("OnHomeButtonPressed", t, "Home");
		// Each tab is a pair, a plain icon shown when the tab is active and a button shown when it
		// is not.
		store.skinsStoreActiveButton = Icon("SkinsTab", t, "[Skins]");
		store.skinsStoreUnactiveButton = Button("OnSkinsStoreButtonPressed", t, "Skins");
		store.themesStoreActiveButton = Icon("ThemesTab", t, "[Themes]");
		store.themesStoreUnactiveButton = Button("OnThemesStoreButtonPressed", t, "Themes");
		// The inactive themes tab is placed at a fixed position, the point the flying skin tiles
		// in the store move towards.
		store.themesStoreUnactiveButton.transform.position = new Vector3(800, 1750, 0);
		// The tab pulses from the first tile that lands on it until the themes are opened.
		store.themesUnactiveButton = store.themesStoreUnactiveButton.AddComponent<ElementScaleAC>();
		store.themesUnactiveButton.targetScale = new Vector3(1.2f, 1.2f, 1f);
		store.themesUnactiveButton.duration = 0.25f;
		// PING_PONG scales the tab up to 1.2 and back over and over, which ShowStore reports
		// through IsAnimating.
		store.themesUnactiveButton.animationType = AnimatedElementController.ELEMENT_ANIMATION_TYPE.PING_PONG;
		store.skinsMainHolder = Node("Skins", t);
		store.skinsCanvasGroup = store.skinsMainHolder.AddComponent<CanvasGroup>();
		store.skinsHolder = Node("SkinSlots", store.skinsMainHolder.transform).GetComponent<RectTransform>();
		// The skins are laid out in a grid of three columns of 250 by 250 cells; a fourth slot
		// starts a second row.
		GridLayoutGroup grid = store.skinsHolder.gameObject.AddComponent<GridLayoutGroup>();
		grid.cellSize = new Vector2(250, 250);
		grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
		grid.constraintCount = 3;
		store.themesMainHolder = Node("Themes", t);
		store.themesCanvasGroup = store.themesMainHolder.AddComponent<CanvasGroup>();
		store.themesScrollRect = store.themesMainHolder.AddComponent<ScrollRect>();
		store.themesHolder = Node("ThemeSlots", store.themesMainHolder.transform).GetComponent<RectTransform>();
		// The theme slots scroll inside the themes holder, which is the ScrollRect's content.
		store.themesScrollRect.content = store.themesHolder;
		// The moving skins get a holder of their own under the store screen, outside the grid.
		store.movingSkinsHolder = Node("MovingSkins", t).transform;
		store.skinSlotPrefab = SkinSlotPrefabForStore();
		store.themeSlotPrefab = ThemeSlotPrefab();
		return screen;
	}

	// A skin in the store: its image, the price (locked), "equipped".
	static UISkinStoreSlot SkinSlotPrefabForStore()
	{
		// EngineHost.CreatePrefab makes the template; RectTransform is added by hand here because
		// the prefab is not made through Node.
		GameObject prefab = EngineHost.CreatePrefab("SkinSlot");
		prefab.AddComponent<RectTransform>();
		UISkinStoreSlot slot = prefab.AddComponent<UISkinStoreSlot>();
		slot.skinImage = Node("Skin", prefab.transform).AddComponent<Image>();
		slot.blockedHolder = Node("Locked", prefab.transform);
		// The lock image, the price and the locked node are one group: the price is a child of
		// blockedHolder and is hidden along with it.
		slot.blockedImage = slot.blockedHolder.AddComponent<Image>();
		slot.priceText = Label("Price", slot.blockedHolder.transform, "");
		slot.unblockedHolder = Icon("Owned", prefab.transform, "owned");
		slot.equippedHolder = Icon("Equipped", prefab.transform, "equipped");
		slot.skinEquippedImage = slot.equippedHolder.AddComponent<Image>();
		return slot;
	}

	// A theme in the store: its picture, the pieces won (a block each), the "pieces left" text, "equipped".
	static UIThemeStoreSlot ThemeSlotPrefab()
	{
		// Built the same way as the skin slot, but the slot's own object carries the background
		// image.
		GameObject prefab = EngineHost.CreatePrefab("ThemeSlot");
		prefab.AddComponent<RectTransform>();
		UIThemeStoreSlot slot = prefab.AddComponent<UIThemeStoreSlot>();
		slot.themeBackground = prefab.AddComponent<Image>();
		slot.themeImage = Node("Theme", prefab.transform).AddComponent<Image>();
		slot.blockedHolder = Node("Locked", prefab.transform);
		GameObject grid = Node("Pieces", slot.blockedHolder.transform);
		grid.AddComponent<Image>();
		// The pieces grid carries both an Image and a colour animator, which changes that image's
		// colour over 0.3.
		slot.grid = grid.AddComponent<ElementImageColorChangeAC>();
		slot.grid.duration = 0.3f;
		// The number of lock blocks comes from GameScenes.ThemePieces, so each slot has one block
		// per piece a theme needs.
		slot.blocks = new ElementScaleAC[GameScenes.ThemePieces];
		for (int i = 0; i < slot.blocks.Length; i++)
		{
			// A lock block opens by shrinking away.
			slot.blocks[i] = Node("Piece" + i, grid.transform).AddComponent<ElementScaleAC>();
			slot.blocks[i].targetScale = Vector3.zero;
			slot.blocks[i].duration = 0.3f;
		}
		// The pieces-left text sits under blockedHolder, so it disappears once the slot is no
		// longer locked.
		slot.unlockTextHolder = Node("Unlock", slot.blockedHolder.transform);
		slot.unlockText = Label("PiecesLeft", slot.unlockTextHolder.transform, "");
		slot.equippedHolder = Icon("Equipped", prefab.transform, "equipped");
		slot.equippedImage = slot.equippedHolder.AddComponent<Image>();
		// Each theme slot has its own Equip button, reached in the text commands as
		// UIThemeStoreSlot.OnEquipPressed with the slot's number.
		Button("OnEquipPressed", prefab.transform, "Equip");
		return slot;
	}

	/// <summary>
	/// The template for the SkinSlot pool AddMetaPools adds: a tile whose move controller carries
	/// it over 0.5.
	/// </summary>
	static GameObject SkinSlotPrefab()
	{
		GameObject prefab = EngineHost.CreatePrefab("MovingSkinSlot");
		prefab.AddComponent<RectTransform>();
		MovingSkinSlot slot = prefab.AddComponent<MovingSkinSlot>();
		slot.mover = prefab.AddComponent<ElementMoveAC>();
		slot.mover.duration = 0.5f;
		slot.targetImage = prefab.AddComponent<Image>();
		return prefab;
	}

	/// <summary>
	/// The template for the Currency pool. It is public so other scenes can add the same pool.
	/// </summary>
	public static GameObject CurrencyPrefab()
	{
		GameObject prefab = EngineHost.CreatePrefab("Currency");
		prefab.AddComponent<RectTransform>();
		prefab.AddComponent<Image>();
		UICurrencyObject coin = prefab.AddComponent<UICurrencyObject>();
		// The coin object keeps a reference to its own controller, which CoinSkin then sets to the
		// coin skin.
		coin.currentDTC = prefab.AddComponent<DynamicTextureController>();
		CoinSkin(coin.currentDTC);
		return prefab;
	}

	// A flying coin shows the equipped coin skin (its automatic controller adds the ImageDTC that UpdateSpawnedController
	// refreshes).
	static void CoinSkin(DynamicTextureController controller)
	{
		// Unlike Themed, this sets the resource type to AUTOMATIC explicitly rather than relying
		// on the component's default.
		controller.resourceType = DYNAMIC_RESOURCE_TYPE.AUTOMATIC;
		controller.resourceRelation = RESOURCE_RELATION.SKIN;
		controller.specialId = "coin";
	}

	static UIScreenManager BuildIAPs(Transform root)
	{
		// Every pop-up builder hands the pop-up its own UIScreenManager through manager, so the
		// pop-up can close itself.
		UIScreenManager popUp = PopUp<UIPopScreenIAPs>("IAPs", root, "Shop");
		UIPopScreenIAPs iaps = (UIPopScreenIAPs)popUp._screen;
		Transform t = popUp.transform;
		iaps.manager = popUp;
		// The IAPs pop-up has three alternative holders: no-ads with coins, a no-ads promo, and
		// coins only. Each has its own buy buttons, and the no-ads and coin methods repeat across
		// holders.
		iaps.noAdsAndCurrencyHolder = Node("NoAdsAndCoins", t);
		iaps.noAdsPrice = Label("NoAdsPrice", Button("OnBuyNoAdsButtonPressed", iaps.noAdsAndCurrencyHolder.transform, "No ads").transform, "");
		GameObject coins = Button("OnBuyCurrencyButtonPressed", iaps.noAdsAndCurrencyHolder.transform, "Coins");
		iaps.currencyValue = Label("CoinsValue", coins.transform, "");
		iaps.currencyPrice = Label("CoinsPrice", coins.transform, "");
		iaps.noAdsPromoHolder = Node("NoAdsPromo", t);
		GameObject promo = Button("OnBuyNoAdsButtonPressed", iaps.noAdsPromoHolder.transform, "No ads, promo");
		iaps.noAdsPromoPrice = Label("PromoPrice", promo.transform, "");
		iaps.promoTimer = Label("PromoTimer", promo.transform, "");
		iaps.onlyCurrencyHolder = Node("OnlyCoins", t);
		GameObject only = Button("OnBuyCurrencyButtonPressed", iaps.onlyCurrencyHolder.transform, "Coins");
		iaps.onlyCurrencyValue = Label("CoinsValue", only.transform, "");
		iaps.onlyCurrencyPrice = Label("CoinsPrice", only.transform, "");
		iaps.restorePurchasesButton = Button("OnRestoreButtonPressed", t, "Restore");
		return popUp;
	}

	static UIScreenManager BuildGMIAPs(Transform root)
	{
		UIScreenManager popUp = PopUp<UIPopScreenGMIAPs>("GM_IAPs", root, "Gamers Mutual codes");
		UIPopScreenGMIAPs gm = (UIPopScreenGMIAPs)popUp._screen;
		Transform t = popUp.transform;
		gm.manager = popUp;
		Button("OnRefillButtonPressed", t, "Refill lives");
		Button("OnInfiniteButtonPressed", t, "Infinite lives");
		gm.redeemerSubPopUp = Node("Redeemer", t);
		Transform redeemer = gm.redeemerSubPopUp.transform;
		gm.redeemText = Label("RedeemText", redeemer, "");
		// The code input is an InputField node whose text is drawn by the currentCode label,
		// linked through textComponent on the next lines.
		gm.codeInput = Node("CodeInput", redeemer).AddComponent<InputField>();
		gm.currentCode = Label("Code", gm.codeInput.transform, "");
		gm.codeInput.textComponent = gm.currentCode;
		// Unlike the buttons, this listener is wired here, so OnCodeChanged runs on every edit of
		// the code.
		gm.codeInput.onValueChanged.AddListener(delegate { gm.OnCodeChanged(); });
		gm.redeemCodeButton = Button("OnRedeemCode", redeemer, "Redeem");
		// The Back button sits inside the redeemer node, so it is only reachable while that
		// sub-pop-up is shown.
		Button("OnCloseRedeemerPressed", redeemer, "Back");
		return popUp;
	}

	static UIScreenManager BuildRefillLives(Transform root)
	{
		UIScreenManager popUp = PopUp<UIPopScreenRefillLives>("RefillLives", root, "Out of lives");
		UIPopScreenRefillLives refill = (UIPopScreenRefillLives)popUp._screen;
		Transform t = popUp.transform;
		refill.manager = popUp;
		// The two caption nodes are icons the pop-up can hide separately from the lives count.
		refill.currentText = Icon("CurrentLives", t, "Lives:");
		refill.nextInText = Icon("NextIn", t, "Next life in:");
		refill.currentLivesText = Label("Lives", t, "");
		refill.livesButton = Button("OnRefillButtonPressed", t, "Refill (video)");
		return popUp;
	}

	static UIScreenManager BuildGift(Transform root)
	{
		UIScreenManager popUp = PopUp<UIPopScreenGift>("Gift", root, "Gift");
		UIPopScreenGift gift = (UIPopScreenGift)popUp._screen;
		Transform t = popUp.transform;
		gift.manager = popUp;
		gift.cooldownHolder = Node("Cooldown", t);
		gift.timer = Label("NextGiftIn", gift.cooldownHolder.transform, "");
		gift.giftReadyHolder = Button("OnGetRewardButtonPressed", t, "Open the chest");
		// The coins spawned by the gift are held under this node and fly from CoinsFrom to the
		// main menu's coinCounter.
		gift.spawnedCurrencyHolder = Node("Coins", t).GetComponent<RectTransform>();
		gift.spawnCurrencyOrigin = Node("CoinsFrom", t).GetComponent<RectTransform>();
		// Reads the static field that BuildMainMenu wrote; built earlier in BuildScreens, it is
		// never null here.
		gift.spawnCurrencyTarget = coinCounter;
		Animator box = Node("TreasureBox", t).AddComponent<Animator>();
		// Four states. WaitForOpen and Opened are created with true and have no way out but the
		// triggers; Open and Close are created with false and each has an exit transition.
		box.AddState("WaitForOpen", "Treasure@Idle", 1f, true);
		box.AddState("Open", "Treasure@Open", 1f, false);
		box.AddState("Opened", "Treasure@Opened", 1f, true);
		box.AddState("Close", "Treasure@Close", 0.5f, false);
		// The triggers mustOpen and mustClose enter Open and Close. The exit transitions then
		// chain Open into Opened and Close back into WaitForOpen, a full cycle of the chest.
		box.AddTransition("mustOpen", "Open");
		box.AddTransition("mustClose", "Close");
		box.AddExitTransition("Open", "Opened");
		box.AddExitTransition("Close", "WaitForOpen");
		gift.treasureBox = box;
		return popUp;
	}

	static UIScreenManager BuildNoInternet(Transform root)
	{
		UIScreenManager popUp = PopUp<UIPopScreenNoInternet>("NoInternet", root, "No internet");
		((UIPopScreenNoInternet)popUp._screen).manager = popUp;
		Label("Message", popUp.transform, "Connect to the internet to get your gift");
		return popUp;
	}

	static UIScreenManager BuildLeaderboard(Transform root)
	{
		UIScreenManager popUp = PopUp<UIPopScreenLeaderboard>("Leaderboard", root, "Leaderboard");
		UIPopScreenLeaderboard board = (UIPopScreenLeaderboard)popUp._screen;
		Transform t = popUp.transform;
		board.manager = popUp;
		board.connectHolder = Button("OnConnectButtonPressed", t, "Connect");
		board.chooseLdbHolder = Node("Choose", t);
		GameObject classic = Button("OnShowScoresButtonPressed", board.chooseLdbHolder.transform, "Classic");
		GameObject waves = Button("OnShowWavesButtonPressed", board.chooseLdbHolder.transform, "Waves");
		board.classicLdbHolder = Icon("ClassicBoard", t, "Best scores");
		board.wavesLdbHolder = Icon("WavesBoard", t, "Most waves");
		// Both board-choice buttons carry a scale controller, kept in the order classic then
		// waves.
		board.scaleElements = new ElementScaleAC[] { classic.AddComponent<ElementScaleAC>(), waves.AddComponent<ElementScaleAC>() };
		return popUp;
	}

	static UIScreenManager BuildQuests(Transform root)
	{
		UIScreenManager popUp = PopUp<UIPopScreenQuest>("Quests", root, "Missions");
		UIPopScreenQuest quest = (UIPopScreenQuest)popUp._screen;
		Transform t = popUp.transform;
		quest.manager = popUp;
		quest.waveProgress = Label("WaveProgress", t, "");
		quest.missionHolder = Node("Mission", t);
		Transform mission = quest.missionHolder.transform;
		quest.missionProgress = Label("MissionProgress", mission, "");
		quest.missionIcon = Node("MissionIcon", mission).AddComponent<Image>();
		quest.scoreMissionIcon = Icon("ScoreMissionIcon", mission, "score");
		quest.matchMissionIcon = Icon("MatchMissionIcon", mission, "matches");
		quest.missionReward = Label("MissionReward", mission, "");
		// The mission and wave rewards each beat with their own HeartBeatingUIElement.
		quest.missionRewardAnimation = quest.missionReward.gameObject.AddComponent<HeartBeatingUIElement>();
		quest.skipButton = Button("OnSkipMissionButtonPressed", mission, "Skip (video)");
		quest.waveHolder = Node("Wave", t);
		Transform wave = quest.waveHolder.transform;
		quest.waveReward = Label("WaveReward", wave, "");
		quest.waveRewardAnimation = quest.waveReward.gameObject.AddComponent<HeartBeatingUIElement>();
		quest.waveCooldown = Label("NextWaveIn", wave, "");
		quest.claimRewardGameObject = Button("OnCollectButtonPressed", t, "Collect");
		// The wave's pending and cooldown objects are arrays of one node each, so the pop-up
		// toggles them as groups.
		quest.waveRewardPendingObjects = new GameObject[] { Icon("WaveDone", wave, "Wave completed!") };
		quest.waveCooldownObjects = new GameObject[] { quest.waveCooldown.gameObject };
		quest.spawnedCurrencyHolder = Node("Coins", t).GetComponent<RectTransform>();
		quest.spawnCurrencyOrigin = Node("CoinsFrom", t).GetComponent<RectTransform>();
		// Coins collected from missions fly to the same main-menu counter as the gift's.
		quest.spawnCurrencyTarget = coinCounter;
		return popUp;
	}

	static UIScreenManager BuildNotifications(Transform root)
	{
		UIScreenManager popUp = PopUp<UIPopScreenNotifications>("Notifications", root, "Notifications");
		((UIPopScreenNotifications)popUp._screen).manager = popUp;
		Label("Message", popUp.transform, "Be told when your gift is ready?");
		// One Yes button only; the pop-up's own Close button, added by PopUp, serves as the
		// refusal.
		Button("OnActivateNotificationsButtonPressed", popUp.transform, "Yes");
		return popUp;
	}

	static UIScreenManager BuildPause(Transform root)
	{
		UIScreenManager popUp = PopUp<UIPopScreenPause>("Pause", root, "Pause");
		((UIPopScreenPause)popUp._screen).manager = popUp;
		// Resume calls OnPlayButtonPressed, the same method name the main menu's Play button uses,
		// but on the pause pop-up.
		Button("OnPlayButtonPressed", popUp.transform, "Resume");
		Button("OnRestartButtonPressed", popUp.transform, "Restart");
		Button("OnHomeButtonPressed", popUp.transform, "Home");
		return popUp;
	}

	// The tutorial pop-up; its board part (UIMatch3Tutorial as `controller`) is the board's (BoardScene).
	static UIScreenManager BuildTutorial(Transform root)
	{
		UIScreenManager popUp = PopUp<UIPopScreenTutorial>("Tutorial", root, "How to play");
		UIPopScreenTutorial tutorial = (UIPopScreenTutorial)popUp._screen;
		tutorial.manager = popUp;
		GameObject dontShow = Button("OnDontShowAgainCheckBoxPressed", popUp.transform, "Don't show again");
		// The [x] mark is a child of the check-box button, shown or hidden to show the setting.
		tutorial.checkBoxSelected = Icon("Checked", dontShow.transform, "[x]");
		// BoardScene fills in the tutorial's board part on the finished pop-up object.
		BoardScene.BuildTutorial(tutorial);
		return popUp;
	}

	// The store's slots by their #N for `tap UISkinStoreSlot.OnSlotPressed #N` and `tap UIThemeStoreSlot.OnEquipPressed #N`,
	// the tiles flying to the themes tab and the tab's pulse.
	public static void ShowStore(TextWriter output)
	{
		// Slots are numbered in the order FindAllActive returns them, and that number is the #N
		// the text command uses.
		List<UISkinStoreSlot> skins = Host.FindAllActive<UISkinStoreSlot>();
		for (int i = 0; i < skins.Count; i++)
		{
			// Each slot is checked against every skin in the store data; a line is written for
			// each skin the slot reports as related.
			foreach (SkinStoreData data in StoreManager.GetStoreManager().allSkinDatas)
			{
				if (skins[i].IsSkinRelated(data.skinId))
				{
					// The state is chosen in order: equipped, then owned, then locked with its
					// price. For example an unbought skin costing 100 prints "locked, 100 coins";
					// only bought skins also name the sprite's sheet.
					output.WriteLine("skin #" + i + " " + data.skinId + ": " + (data.isEquipped ? "equipped" : data.isPurchased ? "owned" : "locked, " + data.price + " coins") + (data.isPurchased ? ", sprite from " + Sheet(skins[i].skinImage.sprite) : ""));
				}
			}
		}
		List<UIThemeStoreSlot> themes = Host.FindAllActive<UIThemeStoreSlot>();
		for (int i = 0; i < themes.Count; i++)
		{
			ThemeStoreData data = themes[i].GetThemeData();
			bool unlocking = data.themeId == StoreManager.GetStoreManager().GetCurrentUnlockingThemeId();
			// Example: a locked theme with 2 of 5 pieces, being unlocked, with 1 piece pending,
			// prints "locked, pieces 2/5, being unlocked, 1 opening".
			output.WriteLine("theme #" + i + " " + data.themeId + ": " + (data.isEquipped ? "equipped" : data.isPurchased ? "owned" : "locked") + ", pieces " + data.unlockedPieces + "/" + data.neededPieces + (unlocking ? ", being unlocked" : "") + (data.pendingPieces > 0 ? ", " + data.pendingPieces + " opening" : ""));
		}
		// Tiles still flying are active MovingSkinSlot objects from the SkinSlot pool; with none,
		// no line is written.
		int flying = Host.FindAllActive<MovingSkinSlot>().Count;
		if (flying > 0)
		{
			output.WriteLine(flying + " tile(s) flying to the themes tab");
		}
		foreach (UIScreenInGameStore store in Host.FindAllActive<UIScreenInGameStore>())
		{
			// Both checks are needed: the tab can hold an animating controller while the tab
			// itself is hidden.
			if (store.themesUnactiveButton.gameObject.activeInHierarchy && store.themesUnactiveButton.IsAnimating)
			{
				output.WriteLine("the themes tab pulses");
			}
		}
	}

	// Which sheet (theme or skin) each themed or skinned sprite comes from, and the themed texts' font, with counts.
	public static void ShowLooks(TextWriter output)
	{
		// A sorted dictionary, so the report lists the looks in key order whatever order the
		// components are found in.
		SortedDictionary<string, int> looks = new SortedDictionary<string, int>();
		foreach (SpriteDTC sprite in Host.FindAllActive<SpriteDTC>())
		{
			// The key joins the controller's specialId and the sheet name, so equal looks from
			// different objects add up under one key.
			Count(looks, sprite.specialId + " " + Sheet(sprite.spriteRenderer.sprite));
		}
		foreach (ImageDTC image in Host.FindAllActive<ImageDTC>())
		{
			Count(looks, image.specialId + " " + Sheet(image.image.sprite));
		}
		foreach (TextDTC text in Host.FindAllActive<TextDTC>())
		{
			// A text with no font is counted under "font none".
			Count(looks, "font " + (text.text.font != null ? text.text.font.name : "none"));
		}
		if (looks.Count > 0)
		{
			string line = "looks:";
			foreach (KeyValuePair<string, int> look in looks)
			{
				// A count of 1 is left out. Two block sprites from the same sheet read "block
				// sheet x2;".
				line += " " + look.Key + (look.Value > 1 ? " x" + look.Value : "") + ";";
			}
			output.WriteLine(line);
		}
	}

	static void Count(SortedDictionary<string, int> counts, string key)
	{
		int count;
		// TryGetValue sets count to 0 for a new key, so its first use stores 1.
		counts.TryGetValue(key, out count);
		counts[key] = count + 1;
	}

	// The texture (the theme's or skin's sheet) a sprite was cut from.
	static string Sheet(Sprite sprite)
	{
		// A missing sprite reads "none", and a sprite whose texture is gone reads "unloaded", so
		// the report never dereferences null.
		if (sprite == null)
		{
			return "none";
		}
		return sprite.texture != null ? sprite.texture.name : "unloaded";
	}

	// The audio button: its icons say which of music and effects are on.
	static AudioButtonController AudioButton(Transform parent)
	{
		// The audio button calls ChangeToNextState. Its three icons are nodes with a text and an
		// Image, one each for music, effects and muted.
		GameObject button = Button("ChangeToNextState", parent, "Audio");
		AudioButtonController audio = button.AddComponent<AudioButtonController>();
		audio.musicImage = Icon("MusicOn", button.transform, "music").AddComponent<Image>();
		audio.sfxImage = Icon("SoundOn", button.transform, "sound").AddComponent<Image>();
		audio.noAudioImage = Icon("Muted", button.transform, "muted").AddComponent<Image>();
		return audio;
	}

	// A screen or pop-up object (inactive until its manager shows it) with its UIScreenManager id.
	static UIScreenManager Screen<T>(string id, Transform parent) where T : UIScreen
	{
		// The manager and the screen component sit on the same object, the one named by the id.
		GameObject screenObject = Node(id, parent);
		UIScreenManager manager = screenObject.AddComponent<UIScreenManager>();
		manager._uniqueScreenId = id;
		manager._screen = screenObject.AddComponent<T>();
		return manager;
	}

	static UIScreenManager PopUp<T>(string id, Transform parent, string title) where T : UIScreen
	{
		// Every pop-up gets a title and a Close button calling OnCloseButtonPressed on top of the
		// screen Screen builds.
		UIScreenManager popUp = Screen<T>(id, parent);
		Label("Title", popUp.transform, title);
		Button("OnCloseButtonPressed", popUp.transform, "Close");
		return popUp;
	}

	static GameObject Node(string name, Transform parent)
	{
		GameObject node = new GameObject(name, typeof(RectTransform));
		// Passing false keeps the node's local layout values instead of keeping its world position
		// under the new parent.
		node.transform.SetParent(parent, false);
		return node;
	}

	public static Text Label(string name, Transform parent, string text)
	{
		Text label = Node(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	// A button; its caption is a Text named after the method it calls.
	static GameObject Button(string method, Transform parent, string caption)
	{
		// The object's name drops "On", "ButtonPressed" and "Pressed" from the method and adds
		// "Button": OnPlayButtonPressed becomes PlayButton. Replace removes every "On", anywhere
		// in the name.
		GameObject button = Node(method.Replace("On", "").Replace("ButtonPressed", "").Replace("Pressed", "") + "Button", parent);
		button.AddComponent<Image>();
		button.AddComponent<Button>();
		// The caption's object name is the full method in brackets, for example
		// [OnPlayButtonPressed], which is how show tells which method a button calls.
		Label("[" + method + "]", button.transform, caption);
		return button;
	}

	// An object shown or hidden by the screen, with a text saying what it is.
	static GameObject Icon(string name, Transform parent, string text)
	{
		GameObject icon = Node(name, parent);
		// The icon's text label has the same name as the icon node itself.
		Label(name, icon.transform, text);
		return icon;
	}
}
