/*
 * Builds a DataManager on its own through EngineHost.Build and checks that its currency, games
 * played and best score survive a Fresh restart. It also checks that the best score changes only
 * for a higher score, and that the levels XML loads, is looked up by number and saves back to a
 * file.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The player's data across restarts, and the levels file.
public class PlayerDataTests : GameTest
{
	private DataManager StartData()
	{
		DataManager data = null;
		// The component is created inside Build, and the closure captures it so it can be
		// returned.
		EngineHost.Build(() => data = new GameObject("DataManager").AddComponent<DataManager>());
		return data;
	}

	[Fact]
	public void PlayerDataIsKeptAcrossRestarts()
	{
		DataManager data = StartData();
		Assert.Equal(2000u, data.GetCurrentCurrency());
		Assert.Equal(-1, data.GetCurrentLives());
		data.AddCurrency(50);
		data.RemoveCurrency(20);
		data.AddGamePlayed();
		Assert.True(data.UpdateScore(300));

		Fresh();
		data = StartData();
		// 2000 + 50 − 20 = 2030.
		Assert.Equal(2030u, data.GetCurrentCurrency());
		Assert.Equal(1u, data.GetGamesPlayed());
		Assert.Equal(300u, data.GetMaxScore());
	}

	[Fact]
	public void BestScoreChangesOnlyForAHigherScore()
	{
		DataManager data = StartData();
		data.UpdateScore(300);
		// An equal score is not higher, so the call returns false and the best score stays.
		Assert.False(data.UpdateScore(300));
		Assert.False(data.UpdateScore(100));
		Assert.True(data.UpdateScore(301));
		Assert.Equal(301u, data.GetMaxScore());
	}

	[Fact]
	public void LevelsFileLoadsLooksUpAndSavesBack()
	{
		string xml = "<match3><grids><grid name=\"0001\" grid=\"11,11\" difficulty=\"1\" /><grid name=\"0002\" grid=\"10,01\" difficulty=\"2\" /></grids>"
			+ "<piecesPools><pool name=\"0001\" pieces=\"3_2A1,2_3A1\" difficulty=\"1\" /></piecesPools></match3>";
		Levels levels = Levels.LoadFromText(xml);
		// Number 2 finds the grid named "0002", and number 3 finds none, so the lookup gives null.
		Assert.Equal("10,01", levels.getLevelByNumber(2).grid);
		Assert.Null(levels.getLevelByNumber(3));
		Assert.Equal("3_2A1,2_3A1", levels.getPoolByNumber(1).pieces);

		string path = Path.Combine(dataDir, "levels.xml");
		// The file is saved under dataDir and parsed again, so the values must survive the round
		// trip.
		levels.Save(path);
		Levels again = Levels.LoadFromText(File.ReadAllText(path));
		Assert.Equal(2, again.grids.Length);
		Assert.Equal(2, again.getLevelByNumber(2).difficulty);
		Assert.Equal("3_2A1,2_3A1", again.getPoolByNumber(1).pieces);
	}
}
