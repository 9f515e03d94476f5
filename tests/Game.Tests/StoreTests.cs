/*
 * Opens the store from the menu and buys skins by slot index: block skins at 0 to 3 and coin skins
 * at 4 and 5, in the order of the header. The tests check each slot's state line, the coin
 * balance, the sounds, the flying tile, the theme pieces and the "looks" line that the equipped
 * items produce. Each skin bought adds a piece to the theme being unlocked, and the third piece
 * unlocks and equips that theme. The last test also reloads the scene and restarts it to check
 * listeners and what is kept.
 */
using Xunit;

// The in-game store: skins bought with coins, theme pieces, themes, and the looks that follow them.
// The scene's store: block skins classic (owned), candy 300, stone 500, neon 800; coin skins gold (owned), ruby 200;
// themes day (owned), night, forest, each won with 3 pieces.
public class StoreTests : GameTest
{
	private string OpenStore()
	{
		StartAtMenu();
		return Run("tap UIScreenMainMenu.OnInGameStoreButtonPressed", "wait 1", "show");
	}

	private string Buy(int slot)
	{
		// The slot is chosen by its index among the store's slots.
		return Run("tap UISkinStoreSlot.OnSlotPressed #" + slot, "show");
	}

	private string ThemesTab(float seconds)
	{
		// The wait lets the tab's opening run for the given time before the dump.
		return Run("tap UIScreenInGameStore.OnThemesStoreButtonPressed", "wait " + seconds, "show");
	}

	[Fact]
	public void StoreShowsSkinSlotsThenThemesAndHomeReturnsToTheMenu()
	{
		string skins = OpenStore();
		Assert.Contains("skin #0 classic: equipped, sprite from classic", skins);
		Assert.Contains("skin #1 candy: locked, 300 coins", skins);
		Assert.Contains("Price: 300", skins);
		Assert.Contains("skin #4 gold: equipped", skins);
		Assert.Contains("Coins: x2000", skins);

		string themes = ThemesTab(1);
		Assert.Contains("theme #0 day: equipped, pieces 3/3", themes);
		Assert.Contains("theme #1 night: locked, pieces 0/3, being unlocked", themes);
		Assert.Contains("PiecesLeft: 3 pieces left", themes);
		Assert.Contains("screen MainMenu", Run("tap UIScreenInGameStore.OnHomeButtonPressed", "show"));
	}

	[Fact]
	public void BuyingASkinPaysEquipsItAndFliesATileToThePulsingThemesTab()
	{
		OpenStore();
		string bought = Buy(1);
		// 2000 − 300 for candy.
		Assert.Contains("Coins: x1700", bought);
		Assert.Contains("skin #1 candy: equipped, sprite from candy", bought);
		// A block skin replaces the other equipped block skin and leaves the coin skin as it is.
		Assert.Contains("skin #0 classic: owned", bought);
		Assert.Contains("skin #4 gold: equipped", bought);
		Assert.Contains("1 tile(s) flying to the themes tab", bought);
		Assert.Contains("sounds: MainMenu scaleUpPieza boton", bought);
		string landed = Run("wait 1", "show");
		Assert.DoesNotContain("flying", landed);
		Assert.Contains("the themes tab pulses", landed);

		// A coin skin allows multiple: it replaces only the other coin skin.
		string coin = Buy(5);
		Assert.Contains("skin #5 ruby: equipped", coin);
		Assert.Contains("skin #4 gold: owned", coin);
		Assert.Contains("skin #1 candy: equipped", coin);
	}

	[Fact]
	public void ARefusedOrRepeatedBuyChangesNothing()
	{
		OpenStore();
		Buy(1);
		DataManager data = DataManager.GetDataManager();
		// Removes just enough to leave exactly 400, which is below neon's 800.
		data.RemoveCurrency(data.GetCurrentCurrency() - 400);
		string refused = Run("wait 1", "tap UISkinStoreSlot.OnSlotPressed #3", "show");
		Assert.Contains("sounds: MainMenu accionInvalida", refused);
		Assert.Contains("Coins: x400", refused);
		Assert.Contains("skin #3 neon: locked, 800 coins", refused);
		Assert.Contains("skin #1 candy: equipped", refused);
		Assert.DoesNotContain("flying", refused);

		StoreManager store = StoreManager.GetStoreManager();
		// Buying a skin already owned returns false and takes no coins.
		Assert.False(store.TryBuySkin("candy"));
		Assert.Equal(400u, data.GetCurrentCurrency());
		// The refused purchase added no piece, so night shows only candy's piece.
		Assert.Contains("theme #1 night: locked, pieces 1/3, being unlocked", ThemesTab(2));
	}

	[Fact]
	public void EachSkinAddsAThemePieceAndTheLastPieceUnlocksAndEquipsTheTheme()
	{
		OpenStore();
		Buy(1);
		Assert.Contains("looks: background day; coin ruby; font Regular;", Buy(5));
		// Neon, the third skin, completes night's pieces, so night's background and font apply
		// while the coin stays ruby.
		Assert.Contains("looks: background night; coin ruby; font Rounded;", Buy(3));

		Assert.Contains("theme #1 night: equipped, pieces 3/3, 3 opening", ThemesTab(0.2f));
		// The opening count goes down from 3 to 2 within the next 0.8 s and is gone 2 s later.
		Assert.Contains("theme #1 night: equipped, pieces 3/3, 2 opening", Run("wait 0.8", "show"));
		string opened = Run("wait 2", "show");
		Assert.DoesNotContain("opening", opened);
		Assert.Contains("theme #0 day: owned, pieces 3/3", opened);
		Assert.Contains("theme #1 night: equipped, pieces 3/3", opened);
		Assert.Contains("theme #2 forest: locked, pieces 0/3, being unlocked", opened);
		Assert.Contains("PiecesLeft: 3 pieces left", opened);
		Assert.DoesNotContain("PiecesLeft: 0", opened);
	}

	[Fact]
	public void TheEquippedLooksShowOnTheBoardAndAreKeptAfterARestart()
	{
		OpenStore();
		Buy(1);
		Buy(5);
		Buy(3);
		// Tapping the owned candy slot equips it again over neon, as the later store dump shows.
		Buy(1);
		ThemesTab(2);
		// Equipping the day theme by hand brings its looks back.
		string equipped = Run("tap UIThemeStoreSlot.OnEquipPressed #0", "show");
		Assert.Contains("theme #0 day: equipped", equipped);
		Assert.Contains("looks: background day; coin ruby; font Regular;", equipped);
		string board = Run("tap UIScreenInGameStore.OnHomeButtonPressed", "tap UIScreenMainMenu.OnPlayButtonPressed", "wait 1", "show");
		Assert.Contains("looks: background day; block candy x6; board day;", board);

		// The left scene's themed and skinned looks follow no later change.
		UnityEngine.EngineHost.LoadScene("MainScene");
		Run("wait 1");
		// After the reload, no listener from the destroyed scene is left on either event.
		AssertNoDestroyedListener(TexturesManager.OnSkinChanged, TexturesManager.OnThemeChanged);

		Restart("MainScene");
		// After a restart the board still shows the day theme and candy blocks, so both choices
		// were saved.
		string again = Run("wait 1", "key Space", "wait 2", "tap UIScreenMainMenu.OnPlayButtonPressed", "wait 1", "show");
		Assert.Contains("looks: background day; block candy x6; board day;", again);
		string store = Run("tap UIScreenGamePlay.OnHomeButtonPressed", "tap UIPopScreenPause.OnHomeButtonPressed", "key Space", "wait 1",
			"tap UIScreenMainMenu.OnInGameStoreButtonPressed", "wait 1", "show");
		Assert.Contains("skin #1 candy: equipped, sprite from candy", store);
		Assert.Contains("skin #3 neon: owned", store);
		Assert.Contains("skin #5 ruby: equipped", store);
		Assert.Contains("coin ruby", store);
	}
}
