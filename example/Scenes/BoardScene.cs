using UnityEngine;

// The game board's part of MainScene: what a scene file would hold for Match3Manager and the pieces.
// (Being written by the board helper; MainScene calls Build.)
public static class BoardScene
{
	// Creates the board's objects under parent and gives the game manager MetaGameManager drives.
	public static Match3Manager Build(Transform parent)
	{
		GameObject game = new GameObject("Match3Manager");
		game.transform.SetParent(parent);
		return game.AddComponent<Match3Manager>();
	}

	// The board's typed commands (touch, drag) and its part of `show`.
	public static void Register()
	{
	}
}
