using UnityEngine;
using Xunit;

// The services' own jobs (text label, audio button) in the Samples scene, and the rules they rest on.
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
}
