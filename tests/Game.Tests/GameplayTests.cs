using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Part 6: a game on the board, played with touch and drag and read with show.
public class GameplayTests : GameTest
{
	const Piece.EColor R = Piece.EColor.RED, P = Piece.EColor.PINK, G = Piece.EColor.GREEN, B = Piece.EColor.BLUE,
		V = Piece.EColor.PURPLE, Coin = Piece.EColor.SOFT, Bomb = Piece.EColor.BOMB;

	Match3Manager game;

	// A new game with the dealing seeded; the board empty, three 2-square pieces waiting.
	void Play(int seed = 1)
	{
		Start("BoardTest");
		UnityEngine.Random.InitState(seed);
		Run("start");
		game = Object.FindObjectOfType<Match3Manager>();
	}

	// A square of the colour on cell (column,row), as a placed piece leaves it.
	void Put(int column, int row, Piece.EColor color)
	{
		GameObject square = ObjectManager.Spawn("Square").gameObject;
		square.SetActive(true);
		game.matchAnimation.registerAnimationsFrom(square);
		game.cellManager.occupyAndConfigureCell(game.cellManager.getCellAt(column, row), square,
			color == Bomb ? Piece.EType.BOMB : Piece.EType.PIECE, color, true);
	}

	// Gives the waiting piece in the slot these colours.
	void Paint(int slot, params Piece.EColor[] colors)
	{
		game.pieceManager.getShowedPieceByIndex(slot).colors = colors;
	}

	// The board rows of `show`, joined by '/'.
	string Board()
	{
		string[] lines = Run("show").Split('\n');
		List<string> rows = new List<string>();
		for (int i = 0; i < lines.Length; i++)
		{
			if (lines[i].StartsWith("   01234567"))
			{
				for (int r = 1; r <= 8; r++)
					rows.Add(lines[i + r].Trim().Substring(2));
			}
		}
		return string.Join("/", rows);
	}

	[Fact]
	public void ADropOnTakenCellsOrOffTheBoardIsRefused()
	{
		Play();
		Put(1, 1, B);
		Put(1, 0, B);
		Put(0, 1, B);
		Run("drag 0 0 0", "drag 1 -2 3");
		Assert.Equal(".B....../BB....../......../......../......../......../......../........", Board());
		Assert.Contains("score 0 ", Run("show"));
		Assert.Equal(game.piecesInitialPosition[0].position.x, game.pieceManager.getShowedPieceByIndex(0).transform.position.x, 3);
		Assert.Equal(game.piecesInitialPosition[1].position.x, game.pieceManager.getShowedPieceByIndex(1).transform.position.x, 3);
	}

	[Fact]
	public void AGroupOfThreeClearsAndAGroupOfTwoDoesNot()
	{
		Play();
		Put(0, 0, R);
		Paint(0, R, R);
		Paint(1, G, G);
		Run("drag 0 1 0");
		Assert.Equal("......../......../......../......../......../......../......../........", Board());
		Assert.Contains("score 12 ", Run("show"));

		Run("drag 1 5 5");
		Assert.Equal(2, Board().Split('G').Length - 1);
		Assert.Contains("score 14 ", Run("show"));
	}

	[Fact]
	public void ABombGoesOffOnItsCountdownsLastPlacement()
	{
		Play();
		Put(0, 0, Bomb);
		Put(2, 1, B);
		Paint(0, Bomb, Bomb);
		Paint(1, R, P);
		Paint(2, P, R);
		Run("drag 0 1 0");
		Assert.Equal('2', Board()[0]);
		Run("drag 1 5 6");
		Assert.Equal('1', Board()[0]);
		Run("drag 2 5 4");
		string board = Board();
		Assert.Equal("......../......../", board.Substring(0, 18));
		Assert.Contains("score " + (2 + 2 + 2 + 10 + 5) + " ", Run("show"));
	}

	[Fact]
	public void TheGameEndsOnlyWhenNoPieceFitsAnywhere()
	{
		Play();
		bool over = false;
		game.OnGameOver += delegate { over = true; };
		for (int row = 0; row < 8; row++)
		{
			for (int column = 0; column < 8; column++)
			{
				bool free = (column < 2 && row < 2) || (row == 7 && (column == 5 || column == 7));
				if (!free)
					Put(column, row, (column + row) % 2 == 0 ? B : V);
			}
		}
		Paint(0, R, P);
		Paint(1, G, R);
		Run("drag 0 0 0", "wait 2");
		Assert.False(over);

		bool pairIsRow = game.cellManager.getCellAt(1, 0).contentType != Piece.EType.NONE;
		if (game.pieceManager.getShowedPieceByIndex(1).CurrentRotation != (pairIsRow ? 0 : 1))
			Run("touch 1");
		Run(pairIsRow ? "drag 1 0 1" : "drag 1 1 0", "wait 2");
		Assert.Equal("slot 2: 2A1", Array.Find(Run("show").Split('\n'), l => l.StartsWith("slot 2")).Substring(0, 11));
		Assert.True(over);
	}
}
