/*
 * Plays rounds on the 8-by-8 board from the main menu. Play reseeds UnityEngine.Random and keeps
 * the Match3Manager. Put writes squares straight into cells, Paint and Turn set a waiting piece's
 * colours and rotation, and Run's touch and drag commands act as the player. Board reads the show
 * report back as eight rows joined by '/', row 0 first and column 0 leftmost, with '.' for an
 * empty cell. Assertions compare those rows, show's Score, Coins and slot lines, and the managers'
 * state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// A game on the board, played from the main menu with touch and drag and read with show.
public class GameplayTests : GameTest
{
	const Piece.EColor R = Piece.EColor.RED, P = Piece.EColor.PINK, G = Piece.EColor.GREEN, B = Piece.EColor.BLUE,
		V = Piece.EColor.PURPLE, Coin = Piece.EColor.SOFT, Bomb = Piece.EColor.BOMB;

	Match3Manager game;

	// The main menu's Play with the dealing seeded: an empty board, three 2-square pieces waiting.
	string Play(bool closeTutorial = true)
	{
		UnityEngine.Random.InitState(1);
		StartAtMenu();
		// Seeding again after the menu is reached makes the deal depend only on the seed, not on
		// random draws made on the way to the menu.
		UnityEngine.Random.InitState(1);
		string shown = Run("tap UIScreenMainMenu.OnPlayButtonPressed", "wait 1", "show");
		if (closeTutorial)
			Run("tap UIPopScreenTutorial.OnDontShowAgainCheckBoxPressed", "tap UIPopScreenTutorial.OnCloseButtonPressed");
		game = Object.FindObjectOfType<Match3Manager>();
		return shown;
	}

	// A square of the colour on cell (column,row), as a placed piece leaves it.
	void Put(int column, int row, Piece.EColor color)
	{
		// The square is taken from the pool by the name Square, activated and given its match
		// animations before the cell takes it; a Bomb colour makes it a BOMB, any other colour a
		// PIECE.
		GameObject square = ObjectManager.Spawn("Square").gameObject;
		square.SetActive(true);
		game.matchAnimation.registerAnimationsFrom(square);
		game.cellManager.occupyAndConfigureCell(game.cellManager.getCellAt(column, row), square,
			color == Bomb ? Piece.EType.BOMB : Piece.EType.PIECE, color, true);
	}

	// Gives the waiting piece in the slot these colours and, with touches, this turn.
	void Paint(int slot, Piece.EColor first, Piece.EColor second, int turn = 0)
	{
		// The colours replace the array outright. The first lands on the cell a drag aims at and
		// the second beside it: to its right at turn 0, below it at turn 1. For example, G,R at
		// turn 1 dragged to (7,6) puts G at (7,6) and R at (7,7).
		game.pieceManager.getShowedPieceByIndex(slot).colors = new Piece.EColor[] { first, second };
		Turn(slot, turn);
	}

	void Turn(int slot, int turn)
	{
		// Each touch flips the rotation between 0 and 1; the cap of four touches ends the loop if
		// turn is never reached.
		for (int i = 0; i < 4 && game.pieceManager.getShowedPieceByIndex(slot).CurrentRotation != turn; i++)
			Run("touch " + slot);
	}

	// The board rows of `show`, joined by '/'.
	string Board()
	{
		string[] lines = Run("show").Split('\n');
		// The eight board rows follow the column header line; Trim and then Substring(2) drop each
		// row's label, leaving its eight cells.
		int at = Array.FindIndex(lines, l => l.StartsWith("   01234567"));
		List<string> rows = new List<string>();
		for (int r = 1; r <= 8; r++)
			rows.Add(lines[at + r].Trim().Substring(2));
		return string.Join("/", rows);
	}

	const string Empty = "......../......../......../......../......../......../......../........";

	[Fact]
	public void PlayTakesALifeAndDealsThreePiecesOnAnEmptyBoard()
	{
		string shown = Play();
		Assert.Contains("screen GamePlay", shown);
		Assert.Contains("slot 0: 2A1", shown);
		Assert.Contains("slot 2: 2A1", shown);
		Assert.Equal(LivesManager.GetInstance().maximumLives - 1, DataManager.GetDataManager().GetCurrentLives());
		Assert.Equal(Empty, Board());
		Assert.Contains("Score: 0", Run("show"));
	}

	[Fact]
	public void TouchTurnsAPieceAndTheButtonsTurnThemAll()
	{
		Play();
		int[] turns = new int[3];
		for (int i = 0; i < 3; i++)
			turns[i] = game.pieceManager.getShowedPieceByIndex(i).CurrentRotation;
		Run("touch 1");
		Assert.Equal(1 - turns[1], game.pieceManager.getShowedPieceByIndex(1).CurrentRotation);
		Assert.Equal(turns[0], game.pieceManager.getShowedPieceByIndex(0).CurrentRotation);
		Run("tap Match3Manager.rotateAllPiecesLeft true");
		Assert.Equal(1 - turns[0], game.pieceManager.getShowedPieceByIndex(0).CurrentRotation);
		Assert.Equal(turns[1], game.pieceManager.getShowedPieceByIndex(1).CurrentRotation);
		Assert.Equal(1 - turns[2], game.pieceManager.getShowedPieceByIndex(2).CurrentRotation);
	}

	[Fact]
	public void APieceSnapsOntoFreeCellsAndFliesBackFromTakenCellsOrOffTheBoard()
	{
		Play();
		Put(1, 1, B);
		Paint(0, R, P);
		Paint(1, G, R, 1);
		// Slot 0 at (0,1) would cover the blue square at (1,1), and slot 1 from (-2,3) lies off
		// the board, so neither lands and the score stays 0.
		Run("drag 0 0 1", "drag 1 -2 3");
		Assert.Equal("......../.B....../......../......../......../......../......../........", Board());
		Assert.Contains("Score: 0", Run("show"));
		Vector3 slot = game.piecesInitialPosition[0].position;
		// Vector3 == allows a tiny squared distance, so small float differences after the flight
		// back do not fail the check that the piece sits at its slot with z 1.
		Assert.True(new Vector3(slot.x, slot.y, 1) == game.pieceManager.getShowedPieceByIndex(0).transform.position);

		Run("drag 0 0 0", "drag 1 7 6");
		Assert.Equal("RP....../.B....../......../......../......../......../.......G/.......R", Board());
		Assert.Contains("Score: 4", Run("show"));
	}

	[Fact]
	public void AGroupOfThreeClearsAndAGroupOfTwoDoesNot()
	{
		Play();
		Put(0, 0, R);
		Paint(0, R, R);
		Paint(1, G, G);
		// R,R laid flat from (1,0) joins the red at (0,0), giving three in a row, which clears;
		// the placement and the group together score 12.
		Run("drag 0 1 0");
		Assert.Equal(Empty, Board());
		Assert.Contains("Score: 12", Run("show"));
		Run("drag 1 5 5");
		Assert.Equal("......../......../......../......../......../.....GG./......../........", Board());

		// Twelve more groups: each placement's and group's score text floats to its end and goes back to the pool.
		int ended = 0;
		foreach (Match3Text text in game.scorePool.GetComponentsInChildren<Match3Text>(true))
			text.OnEnded += t => ended++;
		for (int group = 0; group < 12; group++)
		{
			// Slots go 2, 0, 1, 2 and so on, so each dealt set of three is used up in order and
			// the next set follows; slots 0 and 1 were spent above.
			int slot = (group + 2) % 3;
			Piece piece = game.pieceManager.getShowedPieceByIndex(slot);
			piece.colors = new Piece.EColor[piece.blocksCount];
			for (int i = 0; i < piece.colors.Length; i++)
				piece.colors[i] = R;
			Turn(slot, 0);
			// The reds at (2,1) and (3,1) and the red piece from (2,2) form a group of four or
			// more, which clears, so the same cells serve every pass.
			Put(2, 1, R);
			Put(3, 1, R);
			Run("drag " + slot + " 2 2");
		}
		Run("wait 2");
		// Twelve passes of two texts each make 24, yet the pool still holds five texts, so it does
		// not grow by one per text.
		Assert.Equal(24, ended);
		Assert.Equal(5, game.scorePool.GetComponentsInChildren<Match3Text>(true).Length);
	}

	[Fact]
	public void CoinGroupsCreditCoinsMatchesAdvanceMissionsAndANewSetIsDealt()
	{
		Play();
		Put(0, 0, Coin);
		Put(2, 4, B);
		Paint(0, Coin, Coin);
		Paint(1, B, B);
		Paint(2, R, G);
		// The coin at (0,0) and the coin piece at (1,0),(2,0) group three coins, so 2000 becomes
		// 2003. The blue piece at (0,4),(1,4) meets the blue at (2,4). The third drag uses up the
		// set, so a new one is dealt.
		Run("drag 0 1 0", "drag 1 0 4", "drag 2 0 6", "wait 3");
		string shown = Run("show");
		Assert.Contains("Coins: x2003", shown);
		// The blue group completes the current mission (blue, 1 of 1): its reward waits in the Quests pop-up.
		Assert.Equal("blue", MissionsManager.GetMissionManager().GetCurrentMissionId());
		Assert.Contains("MissionAdvance: Missions done!", shown);
		Assert.Contains("slot 0: ", shown);
		Assert.DoesNotContain("slot 0: -", shown);
	}

	[Fact]
	public void DifficultyRisesWhenThePoolRunsLowWithMoreColoursAndBiggerPieces()
	{
		Play();
		Assert.Contains("dif: 0  pieces: 0/3", Run("show"));
		for (int set = 0; set < 2; set++)
		{
			for (int slot = 0; slot < 3; slot++)
			{
				Turn(slot, 0);
				// Set 0 lays flat pieces from (0,0), (4,0) and (0,2), and set 1 does the same four
				// rows lower, so the bigger pieces of set 1 still fit.
				Run("drag " + slot + " " + (slot == 1 ? 4 : 0) + " " + (set * 4 + (slot == 2 ? 2 : 0)));
			}
			string shown = Run("show");
			Assert.Contains(set == 0 ? "dif: 1  pieces: 3/6" : "dif: 1  pieces: 0/6", shown);
			if (set == 0)
			{
				Assert.Matches(@"slot \d: 3[AB]1", shown);
				Assert.Equal(4, game.pieceManager.getShowedPieceByIndex(0).maxColorAvailable);
			}
		}
	}

	[Fact]
	public void ArmedBombsCountDownEachPlacementThenBlowUpTheirNeighboursAndSetOffBombsNearby()
	{
		Play();
		Put(0, 0, Bomb);
		Put(1, 1, B);
		Put(3, 1, Bomb);
		Put(4, 2, G);
		Paint(0, Bomb, Bomb);
		Paint(1, R, P);
		Paint(2, P, R);
		Run("drag 0 1 0");
		// The bomb piece joins the bomb at (0,0) into three bombs, each showing 2; the lone bomb
		// at (3,1) shows as X.
		Assert.StartsWith("222...../.B.X..../....G...", Board());
		Run("drag 1 0 6");
		Assert.StartsWith("111.....", Board());
		Run("drag 2 0 7", "wait 2");
		// On the third placement the bombs go off. The blast clears (1,1) and sets off the bomb at
		// (3,1), which clears the green at (4,2), leaving the top three rows empty.
		Assert.StartsWith("......../......../......../", Board());
		Assert.Contains("Score: " + (2 + 2 + 2 + 10 + 5 + 5), Run("show"));
	}

	[Fact]
	public void TheGameEndsWhenNoPieceFitsAnywhereAndKeepsTheBestScore()
	{
		Play();
		for (int row = 0; row < 8; row++)
		{
			for (int column = 0; column < 8; column++)
			{
				// Every cell is filled except a 2x2 hole at the top left and the separate cells
				// (5,7) and (7,7). Colours alternate by (column+row) parity, so no two same
				// colours touch and nothing clears.
				if (!(column < 2 && row < 2) && !(row == 7 && (column == 5 || column == 7)))
					Put(column, row, (column + row) % 2 == 0 ? B : V);
			}
		}
		// The hole left is upright and both waiting pieces lie flat: the game goes on, as a turn makes one fit.
		Paint(0, R, P, 1);
		Paint(1, G, R, 0);
		Turn(2, 0);
		Run("drag 0 0 0", "wait 3");
		Assert.Contains("screen GamePlay", Run("show"));
		Turn(1, 1);
		// Standing in (1,0),(1,1) fills the hole; the separate cells (5,7) and (7,7) take no
		// 2-square piece, so the game ends at 2 + 2 = 4.
		string over = Run("drag 1 1 0", "wait 3", "show");
		Assert.Contains("screen GameOver", over);
		Assert.Contains("Score: 4", over);
		Assert.Contains("Best: 4", over);
		Assert.Contains("New record!", over);

		Run("tap UIScreenGameOver.OnRetryButtonPressed", "wait 3", "tap UIScreenMainMenu.OnPlayButtonPressed", "wait 1");
		for (int row = 0; row < 8; row++)
			for (int column = row == 0 ? 2 : 0; column < 8; column++)
				Put(column, row, (column + row) % 2 == 0 ? B : V);
		Paint(0, R, P);
		over = Run("drag 0 0 0", "wait 3", "show");
		Assert.Contains("Score: 2", over);
		Assert.Contains("Best: 4", over);
		Assert.DoesNotContain("New record!", over);
	}

	[Fact]
	public void PauseStopsInputResumeGoesOnRestartStartsAgainForALifeAndHomeGoesToTheMenu()
	{
		Play();
		Paint(0, R, P);
		Paint(1, G, R);
		Assert.Contains("pop-up Pause", Run("tap UIScreenGamePlay.OnHomeButtonPressed", "show"));
		Run("drag 0 0 0");
		Assert.Equal(Empty, Board());
		Run("tap UIPopScreenPause.OnPlayButtonPressed", "drag 0 0 0");
		Assert.StartsWith("RP......", Board());

		Run("tap UIScreenGamePlay.OnHomeButtonPressed", "tap UIPopScreenPause.OnRestartButtonPressed", "wait 1");
		Assert.Equal(Empty, Board());
		Assert.Contains("slot 0: 2A1", Run("show"));
		Assert.Equal(LivesManager.GetInstance().maximumLives - 2, DataManager.GetDataManager().GetCurrentLives());

		string menu = Run("tap UIScreenGamePlay.OnHomeButtonPressed", "tap UIPopScreenPause.OnHomeButtonPressed", "wait 3", "show");
		Assert.Contains("screen MainMenu", menu);
		Assert.DoesNotContain("board:", menu);

		// Played again, the score label is back at once and follows the board.
		Assert.Contains("Score: 0", Run("tap UIScreenMainMenu.OnPlayButtonPressed", "wait 1", "show"));
		// A single handler shows the new round did not subscribe on top of the one left from the
		// round before.
		Assert.Single(Object.FindObjectOfType<Match3Manager>().pieceManager.OnPiecesToShowComplete.GetInvocationList());
		Paint(0, R, P);
		Assert.Contains("Score: 2", Run("drag 0 0 0", "show"));
	}

	[Fact]
	public void TheTutorialTurnsThenDragsItsPieceUntilSwitchedOffAndTheMenuOpensItAgain()
	{
		StartAtMenu();
		string shown = Run("tap UIScreenMainMenu.OnPlayButtonPressed", "wait 1", "show");
		Assert.Contains("pop-up Tutorial", shown);
		Assert.Contains("Instructions: Tap the piece to turn it", shown);
		shown = Run("tap UIMatch3Tutorial.RoateTutorialPiece", "tap UIMatch3Tutorial.RoateTutorialPiece", "wait 1", "show");
		Assert.Contains("Instructions: Drag the piece", shown);
		Assert.Contains("Piece: R/R", shown);
		// The drag is driven by hand: pointer sets a screen position, and OnDrag followed by
		// OnDragEnded drops the tutorial piece there.
		Run("tap UIMatch3Tutorial.RoateTutorialPiecePhase2", "pointer 540 960", "tap UIMatch3Tutorial.OnDrag", "tap UIMatch3Tutorial.OnDragEnded");
		Assert.Contains("Placed: RR/RG", Run("show"));
		shown = Run("wait 2", "show");
		Assert.DoesNotContain("pop-up Tutorial", shown);
		Assert.Contains("Score: 0", shown);

		shown = Run("tap UIScreenGamePlay.OnHomeButtonPressed", "tap UIPopScreenPause.OnHomeButtonPressed", "wait 3",
			"tap UIScreenMainMenu.OnTutorialButtonPressed", "show");
		Assert.Contains("pop-up Tutorial", shown);
		Assert.Contains("Checked: [x]", shown);
		shown = Run("tap UIMatch3Tutorial.RoateTutorialPiece", "tap UIMatch3Tutorial.RoateTutorialPiece", "wait 1", "show");
		Assert.Contains("Piece: R/R", shown);
		Assert.DoesNotContain("Placed:", shown);
		Assert.DoesNotContain("Checked: [x]", Run("tap UIPopScreenTutorial.OnDontShowAgainCheckBoxPressed", "show"));
	}
}
