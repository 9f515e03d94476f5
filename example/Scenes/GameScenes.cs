using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.EventSystems;

// The game's scenes as Unity's build settings list them: BootstrapScene -> ConfigurationScene -> MainScene, and
// GameManagerExample. Each scene holds the persistent managers (a ManagersHolder, as the prefab dropped in every
// scene: the copies in a later scene remove themselves) and its own UIManager and PopUpsManager.
// The parts of the managers' inspector data are kept apart (BuildAudio, BuildTextures, BuildStore, BuildMissions,
// BuildLives, BuildGift, BuildIAP) so that each can be extended on its own.
public static class GameScenes
{
	public const string Bootstrap = "BootstrapScene";
	public const string Configuration = "ConfigurationScene";
	public const string Main = "MainScene";
	public const string Example = "GameManagerExample";
	public const string GamersMutual = "GamersMutual";

	// The loopback listener the connection test reaches (the "internet"); `net off` closes it.
	static TcpListener connectionTester;
	static int connectionTesterPort;

	public static void Register()
	{
		EngineHost.RegisterScene(Bootstrap, BuildBootstrap);
		EngineHost.RegisterScene(Configuration, BuildConfiguration);
		EngineHost.RegisterScene(Main, MainScene.Build);
		EngineHost.RegisterScene(Example, BuildGameManagerExample);
		EngineHost.RegisterScene(GamersMutual, BuildGamersMutual);
		SetInternet(true);
		Host.Commands["net"] = delegate (string[] words, TextWriter output)
		{
			SetInternet(words.Length < 2 || words[1] != "off");
			output.WriteLine("net " + (connectionTester != null ? "on" : "off"));
		};
		Host.ShowParts.Add(ShowSounds);
		Host.ShowParts.Add(ShowExampleGame);
		Host.ShowParts.Add(ShowNotifications);
		Host.ShowParts.Add(ShowCoinPulse);
		Host.ShowParts.Add(ShowMission);
		Host.ShowParts.Add(MainScene.ShowStore);
		Host.ShowParts.Add(MainScene.ShowLooks);
		Host.ShowParts.Add(ShowAds);
	}

	// The jingle: the splash waits for it, then the loading screen shows until the main scene is up.
	static void BuildBootstrap()
	{
		BuildManagers(true);
		MainScene.BuildLoadingOnly();
	}

	static void BuildConfiguration()
	{
		MainScene.BuildLoadingOnly();
	}

	// The example game of the UI kit instead of the board: a key or touch starts a round of emulatedGameDuration.
	static void BuildGameManagerExample()
	{
		MetaGameManager meta = BuildManagers(false);
		meta.mainSceneId = Example;
		meta.mainMenuScreenId = "MainMenu";
		MainScene.BuildScreens();
		for (int i = 0; i < meta.introManagers.Length; i++)
		{
			if (meta.introManagers[i] is MissionsManager)
			{
				BuildExampleMissions((MissionsManager)meta.introManagers[i]);
			}
		}
		GameManagerExample game = MainScene.BuildExampleGame();
		meta.gameManager = game;
		MainScene.AddMetaPools(game);
	}

	// MainScene as built for Gamers Mutual (isGamersMutualTestEnabled): the code pop-up "GM_IAPs" replaces the store.
	static void BuildGamersMutual()
	{
		MainScene.Build();
		MetaGameManager meta = UnityEngine.Object.FindObjectOfType<MetaGameManager>();
		meta.mainSceneId = GamersMutual;
		meta.isGamersMutualTestEnabled = true;
	}

	// The persistent managers, in the order their callers need: what the main menu touches starts with the intro
	// managers (the menu shows before the secondary ones start).
	public static MetaGameManager BuildManagers(bool gameplayStartByMenu)
	{
		GameObject holder = new GameObject("ManagersHolder");
		holder.AddComponent<ManagersHolder>();
		SessionManager session = Add<SessionManager>(holder);
		PlayerPreferences preferences = Add<PlayerPreferences>(holder);
		AudioManager audio = Add<AudioManager>(holder);
		BuildAudio(audio);
		GameTextManager texts = Add<GameTextManager>(holder);
		texts.language = "en";
		DataManager data = Add<DataManager>(holder);
		TexturesManager textures = Add<TexturesManager>(holder);
		BuildTextures(textures);
		StoreManager store = Add<StoreManager>(holder);
		BuildStore(store);
		LivesManager lives = Add<LivesManager>(holder);
		BuildLives(lives);
		GiftManager gift = Add<GiftManager>(holder);
		BuildGift(gift);
		MissionsManager missions = Add<MissionsManager>(holder);
		BuildMissions(missions);
		AdsManager ads = Add<AdsManager>(holder);
		IAPManager iap = Add<IAPManager>(holder);
		BuildIAP(iap);
		AnalyticsManager analytics = Add<AnalyticsManager>(holder);
		FacebookManager facebook = Add<FacebookManager>(holder);
		GUIDDataManager guids = Add<GUIDDataManager>(holder);
		// Resources/GUID/guids.txt (empty: codes stand for a purchase, none is given here).
		guids.GUIDFileName = "guids";

		MetaGameManager meta = Add<MetaGameManager>(holder);
		meta.isGameplayStartControlledByMetaGameManager = gameplayStartByMenu;
		// The intro screen comes first and ends in the main menu (UIScreenIntro.screenToChangeTo).
		meta.mainMenuScreenId = MainScene.IntroId;
		meta.introManagers = new Manager[] { session, preferences, audio, texts, data, textures, store, lives, gift, missions, ads };
		meta.secundaryManagers = new Manager[] { iap, analytics, facebook, guids };

		new GameObject("EventSystem").AddComponent<EventSystem>();
		return meta;
	}

	// A persistent manager that MetaGameManager starts.
	static T Add<T>(GameObject holder) where T : Manager
	{
		GameObject child = new GameObject(typeof(T).Name);
		child.transform.SetParent(holder.transform, false);
		T manager = child.AddComponent<T>();
		manager._mustAutoStart = false;
		manager._mustPersistSceneChange = true;
		return manager;
	}

	// Every sound id the code plays; the board adds its own through Match3Manager.audioItemsToRegister.
	public static void BuildAudio(AudioManager audio)
	{
		audio.audioItems = new AudioItem[]
		{
			Sound("VV_Jingle", AudioManager.sfxCategory, 2f, false),
			Sound("MainMenu", AudioManager.musicCategory, 60f, true),
			Sound("boton", AudioManager.sfxCategory, 0.2f, false),
			Sound("abrirPopUp", AudioManager.sfxCategory, 0.3f, false),
			Sound("cerrarPopUp", AudioManager.sfxCategory, 0.3f, false),
			Sound("accionInvalida", AudioManager.sfxCategory, 0.3f, false),
			Sound("gemaAdquirida", AudioManager.sfxCategory, 0.2f, false),
			Sound("gift", AudioManager.sfxCategory, 1f, false),
			Sound("quest", AudioManager.sfxCategory, 1f, false),
			Sound("newBest", AudioManager.sfxCategory, 1f, false),
			Sound("scaleUpPieza", AudioManager.sfxCategory, 0.2f, false),
			Sound("girarPieza", AudioManager.sfxCategory, 0.2f, false),
			Sound("piezaColocada", AudioManager.sfxCategory, 0.2f, false),
			Sound("explosionBomba", AudioManager.sfxCategory, 0.5f, false),
			Sound("match3", AudioManager.sfxCategory, 0.5f, false),
			Sound("match4", AudioManager.sfxCategory, 0.5f, false),
			Sound("match5", AudioManager.sfxCategory, 0.5f, false)
		};
	}

	public static AudioItem Sound(string id, string category, float seconds, bool loop)
	{
		AudioItem item = new AudioItem();
		item.id = id;
		item.category = category;
		item.loop = loop;
		AudioSubItem sub = new AudioSubItem();
		sub.clip = AudioClip.Create(id, (int)(seconds * 1000), 1, 1000, false);
		item.subItems = new AudioSubItem[] { sub };
		return item;
	}

	// Themes and skins as sprite sheets under Resources/Textures (texture + JSON); the first of each group is owned.
	// Block skins (gameplay id "block") replace each other; coin skins ("coin") allow multiple: equipped beside the
	// block skin, they never become the current skin. A theme's specialId names its font.
	public static void BuildTextures(TexturesManager textures)
	{
		textures.allThemes = new DynamicResource[]
		{
			Resource("day", "background", "regular", true, false),
			Resource("night", "background", "rounded", false, false),
			Resource("forest", "background", "regular", false, false)
		};
		textures.allSkins = new DynamicResource[]
		{
			Resource("classic", "block", "block", true, false),
			Resource("candy", "block", "block", false, false),
			Resource("stone", "block", "block", false, false),
			Resource("neon", "block", "block", false, false),
			Resource("gold", "coin", "coin", true, true),
			Resource("ruby", "coin", "coin", false, true)
		};
		textures.allFonts = new DynamicResource[]
		{
			Resource("regular", "", "", true, false), Resource("rounded", "", "", false, false)
		};
		textures.allFonts[0].textureName = "Regular";
		textures.allFonts[1].textureName = "Rounded";
	}

	// A sheet named after the resource: texture <id>, sprite data <id>_data.
	static DynamicResource Resource(string id, string sprite, string specialId, bool owned, bool allowMultiple)
	{
		DynamicResource resource = new DynamicResource();
		resource.resourceId = id;
		resource.textureName = id;
		resource.textAssetName = id + "_data";
		resource.spriteName = sprite;
		resource.specialId = specialId;
		resource.allowMultiple = allowMultiple;
		resource.isUnlocked = owned;
		resource.isActive = owned;
		return resource;
	}

	// Skins sold for coins (ids as TexturesManager's), themes won by pieces (one a skin bought; the store's theme
	// slot has a lock block a piece), the soft currency.
	public const int ThemePieces = 3;

	public static void BuildStore(StoreManager store)
	{
		store.allSkinDatas = new SkinStoreData[]
		{
			Skin("classic", 0, Color.white), Skin("candy", 300, new Color(1f, 0.5f, 0.8f)), Skin("stone", 500, Color.grey),
			Skin("neon", 800, new Color(0.2f, 1f, 1f)), Skin("gold", 0, Color.yellow), Skin("ruby", 200, Color.red)
		};
		store.allThemeDatas = new ThemeStoreData[] { Theme("day"), Theme("night"), Theme("forest") };
		store.themeSprites = new Sprite[] { NamedSprite("day"), NamedSprite("night"), NamedSprite("forest") };
		CurrencyData coins = new CurrencyData();
		coins.uniqueId = "SOFT_CURRENCY";
		coins.associatedSprite = NamedSprite("coin");
		coins.associatedColor = Color.yellow;
		store.currencyDatas = new CurrencyData[] { coins };
		store.themeUnlockingTextId = "unlockTheme";
	}

	static SkinStoreData Skin(string id, uint price, Color color)
	{
		SkinStoreData skin = new SkinStoreData();
		skin.skinId = id;
		skin.price = price;
		skin.relatedColor = color;
		return skin;
	}

	static ThemeStoreData Theme(string id)
	{
		ThemeStoreData theme = new ThemeStoreData();
		theme.themeId = id;
		theme.spriteName = id;
		theme.neededPieces = ThemePieces;
		theme.relatedColor = Color.white;
		return theme;
	}

	// The missions the board reports (colours, matches, score); colour missions show the current skin's block.
	public static void BuildMissions(MissionsManager missions)
	{
		missions.allMissions = new Mission[]
		{
			Mission("score", 30, 20, MISSION_SPRITE_TYPE.UNIVERSAL, "SCORE"),
			Mission("matches", 2, 1, MISSION_SPRITE_TYPE.UNIVERSAL, "MATCH"),
			Mission("red", 1, 1, MISSION_SPRITE_TYPE.SKIN, "block"),
			Mission("blue", 1, 1, MISSION_SPRITE_TYPE.SKIN, "block"),
			Mission("green", 1, 1, MISSION_SPRITE_TYPE.SKIN, "block")
		};
		missions.universalSprites = new Sprite[] { NamedSprite("SCORE"), NamedSprite("MATCH"), NamedSprite("WAVE") };
		missions.waveCompleteSpriteUniversalName = "WAVE";
		// A wave of 3 of them; its reward is waveReward + waveExtraReward x wave, then 5 minutes until the next.
		missions.missionsInWave = 3;
		missions.waveReward = 50;
		missions.waveExtraReward = 5;
		missions.cooldownBetweenWavesInMinutes = 5;
	}

	// GameManagerExample's keys Q, W, E, R, T advance "m1" to "m5" (3 presses each in the first wave).
	static void BuildExampleMissions(MissionsManager missions)
	{
		missions.allMissions = new Mission[5];
		for (int i = 0; i < missions.allMissions.Length; i++)
		{
			missions.allMissions[i] = Mission("m" + (i + 1), 3, 1, MISSION_SPRITE_TYPE.UNIVERSAL, i % 2 == 0 ? "SCORE" : "MATCH");
		}
	}

	static Mission Mission(string id, uint objective, uint perWave, MISSION_SPRITE_TYPE type, string sprite)
	{
		Mission mission = new Mission();
		mission.missionId = id;
		mission.baseObjective = objective;
		mission.objectiveToAddPerWave = perWave;
		mission.spriteType = type;
		mission.spriteName = sprite;
		mission.descriptionId = "mission";
		return mission;
	}

	public static void BuildLives(LivesManager lives)
	{
		lives.lifesDateID = "lastLife";
		lives.maximumLives = 3;
		lives.timeForLifeInSeconds = 60;
		lives.showTimer = true;
	}

	public static void BuildGift(GiftManager gift)
	{
		gift.cooldownBetweenGiftsInMinutes = 5;
		gift.giftReward = 100;
	}

	public static void BuildIAP(IAPManager iap)
	{
		iap.products = new IAPProduct[]
		{
			Product("SoftCurrency", PRODUCT_VALUE_TYPE.SOFT_CURRENCY, 1000, true, "0.99 €", null),
			Product("NoAds", PRODUCT_VALUE_TYPE.NO_ADS, 0, false, "1.99 €", "0.99 €")
		};
	}

	static IAPProduct Product(string id, PRODUCT_VALUE_TYPE type, uint value, bool consumable, string price, string promoPrice)
	{
		IAPProduct product = new IAPProduct();
		product.productId = id;
		product.valueType = type;
		product.value = value;
		product.consumable = consumable;
		product.price = price;
		product.storeIds = StoreIds("com.example.blocks." + id.ToLowerInvariant());
		if (promoPrice != null)
		{
			product.promoPrice = promoPrice;
			product.promoStoreIds = StoreIds("com.example.blocks." + id.ToLowerInvariant() + ".promo");
		}
		return product;
	}

	static StoreID[] StoreIds(string id)
	{
		StoreID storeId = new StoreID();
		storeId.storeSpecificId = id;
		storeId.relatedStores = new IAP_STORE[] { IAP_STORE.GOOGLEPLAY, IAP_STORE.APPLEAPPSTORE };
		return new StoreID[] { storeId };
	}

	// A blank sprite under a name, as a sprite dragged into an inspector array.
	public static Sprite NamedSprite(string name)
	{
		Sprite sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}

	// Opens (or closes) the loopback listener and points Unity's connection tester at it.
	static void SetInternet(bool on)
	{
		if (on && connectionTester == null)
		{
			connectionTester = new TcpListener(IPAddress.Loopback, connectionTesterPort);
			connectionTester.Start();
			connectionTesterPort = ((IPEndPoint)connectionTester.LocalEndpoint).Port;
			Accept(connectionTester);
		}
		else if (!on && connectionTester != null)
		{
			connectionTester.Stop();
			connectionTester = null;
		}
		Network.connectionTesterIP = "127.0.0.1";
		Network.connectionTesterPort = connectionTesterPort;
	}

	// Takes each test connection and closes it.
	static void Accept(TcpListener listener)
	{
		listener.AcceptTcpClientAsync().ContinueWith(task =>
		{
			if (task.Status == System.Threading.Tasks.TaskStatus.RanToCompletion)
			{
				task.Result.Close();
				Accept(listener);
			}
		});
	}

	// GameManagerExample's own UI (outside the screens): the score button, the time left.
	static void ShowExampleGame(TextWriter output)
	{
		foreach (GameManagerUIExample ui in Host.FindAllActive<GameManagerUIExample>())
		{
			output.WriteLine("example game: score " + ui.gameManager.GetCurrentScore());
			foreach (UnityEngine.UI.Text text in ui.GetComponentsInChildren<UnityEngine.UI.Text>())
			{
				if (text.gameObject.activeInHierarchy && !string.IsNullOrEmpty(text.text))
				{
					output.WriteLine("  " + text.name + ": " + text.text);
				}
			}
		}
	}

	// What the device has scheduled (the local notifications).
	static void ShowNotifications(TextWriter output)
	{
		foreach (ScheduledNotification notification in DeviceNotifications.Scheduled)
		{
			output.WriteLine("notification " + notification.name + " at " + notification.fireDate.ToString("yyyy-MM-dd HH:mm:ss"));
		}
	}

	// The Quests pop-up's mission icon names no colour: which mission is the current one.
	static void ShowMission(TextWriter output)
	{
		if (Host.FindAllActive<UIPopScreenQuest>().Count > 0)
		{
			MissionsManager missions = MissionsManager.GetMissionManager();
			output.WriteLine("current mission: " + missions.GetCurrentMissionId() + " (wave " + missions.GetCurrentWaveCounter() + ")");
		}
	}

	// The main menu's coin counter while a landing coin makes it pulse.
	static void ShowCoinPulse(TextWriter output)
	{
		foreach (CurrencyButtonAnimator counter in Host.FindAllActive<CurrencyButtonAnimator>())
		{
			if (counter.holder.localScale != counter.startScale)
			{
				output.WriteLine("coin counter pulsing");
			}
		}
	}

	// The ads on screen: the banner, a full-screen ad playing.
	static void ShowAds(TextWriter output)
	{
		if (AdNetwork.BannerShown || AdNetwork.IsShowingAd)
		{
			output.WriteLine("ads:" + (AdNetwork.BannerShown ? " banner" : "") + (AdNetwork.IsShowingAd ? " full-screen ad playing" : ""));
		}
	}

	// The sounds playing now.
	static void ShowSounds(TextWriter output)
	{
		string playing = "";
		foreach (AudioObject sound in Host.FindAllActive<AudioObject>())
		{
			if (sound.IsPlaying() && sound.currentItem != null)
			{
				playing += " " + sound.currentItem.id;
			}
		}
		if (playing.Length > 0)
		{
			output.WriteLine("sounds:" + playing);
		}
	}
}
