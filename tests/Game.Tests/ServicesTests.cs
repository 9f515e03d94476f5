using System;
using UnityEngine;
using Xunit;

// Part 4: the services' own jobs (text label, audio button) in the Samples scene, and the rules they rest on.
public class ServicesTests : GameTest
{
	[Fact]
	public void LabelShowsItsTextAndAgainWhenTheLanguageChanges()
	{
		Start(SamplesScene.Name);
		Assert.Contains("Title: ¡Bien hecho!", Run("show"));
		Assert.Contains("Title: Well done!", Run("tap GameTextManager.ChangeLanguage en", "show"));
	}

	[Fact]
	public void AudioButtonCyclesKeepsItAcrossRunsAndStopsAndStartsTheMusic()
	{
		Start(SamplesScene.Name);
		// What the menu screens do when they show.
		Run("tap AudioButtonController.UpdateButton");
		string[] expected =
		{
			"audio button: SfxIcon\nplaying: boton",
			"audio button: MusicIcon\nplaying: MainMenu",
			"audio button: NoAudioIcon\nplaying: nothing",
			"audio button: MusicIcon SfxIcon\nplaying: MainMenu",
			"audio button: SfxIcon\nplaying: boton",
		};
		foreach (string state in expected)
		{
			Assert.Contains(state, Run("tap AudioButtonController.ChangeToNextState", "show").Replace("\r", ""));
		}
		Assert.Equal(5, AnalyticsBackend.Events.Count);

		Restart(SamplesScene.Name);
		Assert.Contains("audio button: SfxIcon\n", Run("tap AudioButtonController.UpdateButton", "show").Replace("\r", ""));
		Assert.Contains("playing: MainMenu", Run("tap AudioButtonController.ChangeToNextState", "show"));
	}

	[Fact]
	public void PreferenceToggledIsReadBackAfterAReload()
	{
		Assert.True(PlayerPreferences.GetSettingStatus(PlayerPreferences.SETTINGS_TYPE.NOTIFICATIONS));
		PlayerPreferences.ChangeSettingStatus(PlayerPreferences.SETTINGS_TYPE.NOTIFICATIONS);

		Fresh();
		Assert.False(PlayerPreferences.GetSettingStatus(PlayerPreferences.SETTINGS_TYPE.NOTIFICATIONS));
		Assert.True(PlayerPreferences.GetSettingStatus(PlayerPreferences.SETTINGS_TYPE.TUTORIAL));
	}

	private static SessionManager StartSession()
	{
		SessionManager session = null;
		EngineHost.Build(() => session = new GameObject("SessionManager").AddComponent<SessionManager>());
		return session;
	}

	[Fact]
	public void DateSavedIsLoadedBackAndAnUnsavedOneIsNow()
	{
		DateTime date = new DateTime(2018, 3, 4, 5, 6, 7, DateTimeKind.Local);
		StartSession().SaveDateTimeWithId("gift", date);

		Fresh();
		SessionManager session = StartSession();
		Assert.Equal(date, session.LoadDateWithId("gift", false));
		Assert.True(session.LoadDateWithId("never", false) == SessionManager.GetNow());
	}

	[Fact]
	public void UnpaidPurchaseDeliversNothingAndAPaidOneCreditsOnce()
	{
		DataManager data = null;
		IAPManager iap = null;
		EngineHost.Build(() =>
		{
			data = new GameObject("DataManager").AddComponent<DataManager>();
			iap = new GameObject("IAPManager").AddComponent<IAPManager>();
			IAPProduct coins = new IAPProduct();
			coins.productId = "SoftCurrency";
			coins.valueType = PRODUCT_VALUE_TYPE.SOFT_CURRENCY;
			coins.value = 500;
			coins.consumable = true;
			coins.price = "0,99 €";
			iap.products = new[] { coins };
		});
		int delivered = 0;
		IAPManager.OnProductPurchased += (type, value) => delivered++;
		uint start = data.GetCurrentCurrency();

		iap.BuyProductWithId("SoftCurrency");
		Assert.Equal(start, data.GetCurrentCurrency());
		Assert.Equal(0, delivered);

		StoreBilling.PayingForTests = true;
		iap.BuyProductWithId("SoftCurrency");
		Assert.Equal(start + 500, data.GetCurrentCurrency());
		Assert.Equal(1, delivered);
	}
}
