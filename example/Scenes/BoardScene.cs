using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

// The game board's part of MainScene: what the scene file and the prefabs hold for Match3Manager and the pieces.
// For MainScene (the other part of the scene):
// - Build(parent) makes the camera (tagged MainCamera: use Camera.main, e.g. as UIMatch3Tutorial.tutorialCamera),
//   the board, the pieces, the pools ("Square", "BombBackground", "Explosion", "Currency") and the game's sounds,
//   and gives the Match3Manager to set as MetaGameManager.gameManager.
// - The rotate-all buttons are `tap Match3Manager.rotateAllPiecesLeft true|false`.
// - Match3Manager.spawnedCurrencyHolder is a RectTransform made here; point it at the coin label if the screen has one.
// - BuildTutorial(popUp): the tutorial pop-up's board (UIMatch3Tutorial, set as popUp.controller).
// - BuildRotateButtons(screen): the game-play screen's rotate-all buttons in their RotationControl group.
// - For the tutorial's phase-2 drag: `pointer X Y` moves the mouse (screen pixels), then `tap UIMatch3Tutorial.OnDrag`
//   and `tap UIMatch3Tutorial.OnDragEnded` as its EventTrigger would.
public static class BoardScene
{
	public static readonly string[] PieceIds = { "1A1", "2A1", "3A1", "3B1", "4A1", "4B1", "4C1", "4D1", "4E1", "4F1", "4G1",
		"5A1", "5B1", "5C1", "5D1", "5E1", "5F1", "5G1", "6A1", "9A1" };

	// Each piece's squares in cell units, y up, the first at (0,0); the other rotations are turned from it.
	static readonly int[][] Shapes =
	{
		new[] { 0, 0 },
		new[] { 0, 0, 1, 0 },
		new[] { 0, 0, 1, 0, 2, 0 },
		new[] { 0, 0, 1, 0, 0, -1 },
		new[] { 0, 0, 1, 0, 2, 0, 3, 0 },
		new[] { 0, 0, 1, 0, 0, -1, 1, -1 },
		new[] { 0, 0, 1, 0, 2, 0, 1, -1 },
		new[] { 0, 0, 0, -1, 0, -2, 1, -2 },
		new[] { 0, 0, 0, -1, 0, -2, -1, -2 },
		new[] { 0, 0, 1, 0, 0, -1, -1, -1 },
		new[] { 0, 0, 1, 0, 1, -1, 2, -1 },
		new[] { 0, 0, 1, 0, 2, 0, 3, 0, 4, 0 },
		new[] { 0, 0, -1, -1, 0, -1, 1, -1, 0, -2 },
		new[] { 0, 0, 0, -1, 0, -2, 1, -2, 2, -2 },
		new[] { 0, 0, 1, 0, 0, -1, 1, -1, 0, -2 },
		new[] { 0, 0, 0, -1, 1, -1, 2, -1, 2, 0 },
		new[] { 0, 0, 1, 0, 2, 0, 1, -1, 1, -2 },
		new[] { 0, 0, 0, -1, 1, -1, 1, -2, 2, -2 },
		new[] { 0, 0, 1, 0, 2, 0, 0, -1, 1, -1, 2, -1 },
		new[] { 0, 0, 1, 0, 2, 0, 0, -1, 1, -1, 2, -1, 0, -2, 1, -2, 2, -2 }
	};

	// Board letters by Piece.EColor (NONE, RED, PINK, GREEN, BLUE, PURPLE, GREY, SOFT, BOMB).
	const string Letters = ".RPGBVYCX";

	static readonly Color[] PieceColors = { Color.white, new Color(0.9f, 0.2f, 0.2f), new Color(1f, 0.5f, 0.8f),
		new Color(0.2f, 0.8f, 0.3f), new Color(0.2f, 0.4f, 0.9f), new Color(0.6f, 0.3f, 0.8f), new Color(0.5f, 0.5f, 0.5f),
		new Color(1f, 0.85f, 0.1f), new Color(0.2f, 0.2f, 0.2f) };

	static readonly string[] Sounds = { "scaleUpPieza", "girarPieza", "accionInvalida", "piezaColocada", "explosionBomba",
		"match3", "match4", "match5", "gemaAdquirida" };

	// How far the finger first moves from the slot: past the plug-in's drag threshold.
	static readonly Vector3 DragStart = new Vector3(20, 0, 0);

	// Creates the board's objects under parent and gives the game manager MetaGameManager drives.
	public static Match3Manager Build(Transform parent)
	{
		GameObject root = Child("Game", parent);

		GameObject cameraObject = Child("Main Camera", root.transform);
		cameraObject.tag = "MainCamera";
		cameraObject.transform.position = new Vector3(0, 0, -10);
		Camera camera = cameraObject.AddComponent<Camera>();
		camera.orthographicSize = 5;

		Match3Manager game = Child("Match3Manager", root.transform).AddComponent<Match3Manager>();

		PieceManager pieces = Child("PieceManager", root.transform).AddComponent<PieceManager>();
		pieces.piecesToShow = 3;
		pieces.colorSprites = new Sprite[Letters.Length];
		pieces.colors = PieceColors;
		for (int i = 1; i < Letters.Length; i++)
		{
			pieces.colorSprites[i] = BlankSprite(64);
		}

		Outline outline = Child("Outline", root.transform).AddComponent<Outline>();
		outline.cellPercentForThickness = 0.1f;
		outline.leftLine = Line("Left", outline.transform);
		outline.rightLine = Line("Right", outline.transform);
		outline.upLine = Line("Up", outline.transform);
		outline.downLine = Line("Down", outline.transform);

		GameObject cellPrefab = EngineHost.CreatePrefab("Cell");
		cellPrefab.AddComponent<Cell>();
		cellPrefab.AddComponent<BombPower>();
		CellsManager cells = Child("CellsManager", root.transform).AddComponent<CellsManager>();
		cells.transform.position = new Vector3(0, 1, 0);
		cells.cellPrefab = cellPrefab;
		cells.outline = outline;

		GameObject input = Child("InputPiece", root.transform);
		ScreenRaycaster raycaster = input.AddComponent<ScreenRaycaster>();
		raycaster.Cameras = new Camera[] { camera };
		InputPiece inputPiece = input.AddComponent<InputPiece>();
		inputPiece.rayCasters = new ScreenRaycaster[] { raycaster };
		inputPiece.pieceManager = pieces;
		inputPiece.selectedScale = Vector3.one;

		// The slots: touch areas named by index, where the waiting pieces sit.
		GameObject slots = Child("Slots", root.transform);
		InputAreasResizer resizer = slots.AddComponent<InputAreasResizer>();
		resizer.areas = new InputAreasResizer.ColliderAreaPair[3];
		Transform[] slotPoints = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject slot = Child(i.ToString(), slots.transform);
			slot.transform.position = new Vector3((i - 1) * 1.75f, -3.5f, 0);
			resizer.areas[i].collider = slot.AddComponent<CapsuleCollider2D>();
			resizer.areas[i].rect = new GameObject("Area", typeof(RectTransform)).GetComponent<RectTransform>();
			resizer.areas[i].rect.SetParent(slot.transform, false);
			resizer.areas[i].rect.sizeDelta = new Vector2(1.6f, 1.6f);
			resizer.areas[i].collider.size = new Vector2(1.6f, 1.6f);
			slotPoints[i] = slot.transform;
		}

		BombAnimation bombAnimation = Child("BombAnimation", root.transform).AddComponent<BombAnimation>();
		bombAnimation.EXPLODE_ANIMATION = BlankSprite(64);
		bombAnimation.matchManager = game;
		bombAnimation.backgroundBombID = "BombBackground";
		bombAnimation.animationBombID = "Explosion";
		bombAnimation.explosionDelay = 0.2f;
		bombAnimation.explosionTime = 0.5f;

		BombManager bombs = Child("BombManager", root.transform).AddComponent<BombManager>();
		bombs.match3Manager = game;
		bombs.cellManager = cells;
		bombs.bombAnimation = bombAnimation;
		bombs.countDown = 3;
		bombs.matchLengthRequired = 3;

		MatchAnimation matchAnimation = Child("MatchAnimation", root.transform).AddComponent<MatchAnimation>();
		matchAnimation.bombManager = bombs;
		matchAnimation.scaleUpCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		matchAnimation.scaleDownCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		matchAnimation.scalePercent = 1.2f;
		matchAnimation.scaleAnimDuration = 0.2f;
		matchAnimation.moveAnimDuration = 0.2f;

		FloatingTextPool scorePool = Child("ScoreTexts", root.transform).AddComponent<FloatingTextPool>();
		scorePool.textPrefab = ScoreTextPrefab();
		scorePool.initialAmount = 5;

		Mitatec_HUD hud = Child("Mitatec_HUD", root.transform).AddComponent<Mitatec_HUD>();
		hud.difficulty = Label("Difficulty", hud.transform);
		hud.pieces = Label("Pieces", hud.transform);
		hud.gameManager = game;

		AudioItemsForRegistration sounds = Child("GameSounds", root.transform).AddComponent<AudioItemsForRegistration>();
		sounds.audioItems = new AudioItem[Sounds.Length];
		for (int i = 0; i < Sounds.Length; i++)
		{
			sounds.audioItems[i] = new AudioItem();
			sounds.audioItems[i].id = Sounds[i];
			sounds.audioItems[i].subItems = new AudioSubItem[] { new AudioSubItem() };
			sounds.audioItems[i].subItems[0].clip = AudioClip.Create(Sounds[i], 22050, 1, 44100, false);
		}

		GameObject square = EngineHost.CreatePrefab("Square");
		square.AddComponent<SpriteRenderer>();
		square.AddComponent<BlockPoolableObject>();
		square.AddComponent<ElementMoveAC>();
		square.AddComponent<ElementScaleAC>();
		for (int i = 0; i < PieceIds.Length; i++)
		{
			pieces.piecePrefabs.Add(PiecePrefab(PieceIds[i], Shapes[i]));
		}

		game.cellManager = cells;
		game.pieceManager = pieces;
		game.inputPiece = inputPiece;
		game.randomPieces = Child("PiecesRandom", root.transform).AddComponent<PiecesRandom>();
		game.bombManager = bombs;
		game.outLine = outline;
		game.matchAnimation = matchAnimation;
		game.scorePool = scorePool;
		game.piecesInitialPosition = slotPoints;
		game.showingPiecesContainer = Child("ShowingPieces", root.transform).transform;
		game.spawnedCurrencyHolder = new GameObject("CurrencyHolder", typeof(RectTransform)).GetComponent<RectTransform>();
		game.spawnedCurrencyHolder.SetParent(root.transform, false);
		game.spawnedCurrencyHolder.position = new Vector3(2, 4.5f, 0);
		game.initialPieceScale = new Vector3(0.5f, 0.5f, 0.5f);
		game.colorsDif = new List<int> { 3, 4, 4, 5, 5, 6 };
		game.softCurrencyProbabilityDif = new List<int> { 0, 8, 8, 10, 10, 12 };
		game.bombsProbabilityDif = new List<int> { 0, 10, 10, 12, 12, 15 };
		game.linesCreatedPoints = new List<int> { 0, 0, 10, 20, 30, 50 };
		game.explodedBlockScore = 5;
		game.gameOverTime = 1;
		game.gameplayManagers = new Manager[] { pieces };
		game.audioItemsToRegister = new AudioItemsForRegistration[] { sounds };
		game.objectsPools = new ObjectPool[]
		{
			new ObjectPool("Square", square, 40),
			new ObjectPool("BombBackground", BombBackgroundPrefab(), 9),
			new ObjectPool("Explosion", ExplosionPrefab(), 9),
			new ObjectPool("Currency", MainScene.CurrencyPrefab(), 5)
		};
		return game;
	}

	// For MainScene's tutorial pop-up: the tutorial board (UIMatch3Tutorial) under the pop-up, as its controller.
	// Phase 1: `tap UIMatch3Tutorial.RoateTutorialPiece` turns the piece (twice to reach phase 2). Phase 2:
	// `tap UIMatch3Tutorial.RoateTutorialPiecePhase2` turns the piece; the drop target is the board's middle, the
	// middle of the screen: `pointer 540 960`, `tap UIMatch3Tutorial.OnDrag`, `tap UIMatch3Tutorial.OnDragEnded`
	// places it when turned once.
	public static UIMatch3Tutorial BuildTutorial(UIPopScreenTutorial popUp)
	{
		GameObject board = new GameObject("TutorialBoard", typeof(RectTransform));
		board.transform.SetParent(popUp.transform, false);
		UIMatch3Tutorial tutorial = board.AddComponent<UIMatch3Tutorial>();
		tutorial.tutorialPopUp = popUp;
		popUp.controller = tutorial;
		tutorial.rotationTimesForPhase2 = 2;
		tutorial.timeForAnimation = 1;
		tutorial.timeToClose = 0.5f;

		GameObject cameraObject = Child("TutorialCamera", board.transform);
		cameraObject.transform.position = new Vector3(0, 0, -10);
		tutorial.tutorialCamera = cameraObject.AddComponent<Camera>();
		tutorial.tutorialCamera.orthographicSize = 5;
		tutorial.changePhaseFade = Child("Fade", board.transform).AddComponent<ElementScaleAC>();
		tutorial.changePhaseFade.duration = 0.3f;

		tutorial.instructionsPhase1 = MainScene.Label("Instructions", board.transform, "");
		tutorial.instructionsPhase2 = MainScene.Label("Instructions", board.transform, "");
		tutorial.phase1ScalableContaier = Child("Phase1", board.transform).AddComponent<ElementScaleAC>();
		tutorial.phase1ScalableContaier.targetScale = new Vector3(1.1f, 1.1f, 1);
		tutorial.phase1ScalableContaier.animationType = AnimatedElementController.ELEMENT_ANIMATION_TYPE.PING_PONG;
		string[] turns = { "XX/X.", "XX/.X", ".X/XX", "X./XX" };
		tutorial.rotationsPhase1 = new GameObject[turns.Length];
		for (int i = 0; i < turns.Length; i++)
		{
			tutorial.rotationsPhase1[i] = MainScene.Label("Piece", tutorial.phase1ScalableContaier.transform, turns[i]).gameObject;
		}

		tutorial.phase2 = Child("Phase2", board.transform);
		MainScene.Label("Board", tutorial.phase2.transform, "R./RG");
		tutorial.piecesOnGrid = new GameObject[] { MainScene.Label("Placed", tutorial.phase2.transform, "RR/RG").gameObject };
		tutorial.phase2Piece = new GameObject("Piece", typeof(RectTransform));
		tutorial.phase2Piece.transform.SetParent(tutorial.phase2.transform, false);
		tutorial.phase2Piece.transform.position = new Vector3(0, -3, 0);
		string[] phase2Turns = { "R/R", "RR" };
		tutorial.rotationsPhase2 = new RectTransform[phase2Turns.Length];
		for (int i = 0; i < phase2Turns.Length; i++)
		{
			Text turn = MainScene.Label("Piece", tutorial.phase2Piece.transform, phase2Turns[i]);
			turn.rectTransform.sizeDelta = new Vector2(2, 2);
			tutorial.rotationsPhase2[i] = turn.rectTransform;
		}
		return tutorial;
	}

	// For MainScene's game-play screen: the rotate-all buttons (`tap Match3Manager.rotateAllPiecesLeft true|false`) in
	// their RotationControl group.
	public static RotationControl BuildRotateButtons(Transform screen)
	{
		GameObject group = new GameObject("RotationControl", typeof(RectTransform));
		group.transform.SetParent(screen, false);
		MainScene.Label("[rotateAllPiecesLeft true]", group.transform, "Turn left");
		MainScene.Label("[rotateAllPiecesLeft false]", group.transform, "Turn right");
		return group.AddComponent<RotationControl>();
	}

	// The board's typed commands (touch, drag, pointer) and its part of `show`.
	public static void Register()
	{
		Host.Commands["touch"] = Touch;
		Host.Commands["drag"] = Drag;
		Host.Commands["pointer"] = delegate (string[] words, TextWriter output)
		{
			EngineHost.MousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
		};
		Host.ShowParts.Add(Show);
		// The tutorial's pieces and drag handlers, the skin slots (each slot is its button), the rotate-all buttons.
		Host.Wired.UnionWith(new[] { "UIMatch3Tutorial.RoateTutorialPiece", "UIMatch3Tutorial.RoateTutorialPiecePhase2",
			"UIMatch3Tutorial.OnDrag", "UIMatch3Tutorial.OnDragEnded", "UISkinStoreSlot.OnSlotPressed", "Match3Manager.rotateAllPiecesLeft" });
	}

	// touch SLOT: a tap on the waiting piece in the slot.
	static void Touch(string[] words, TextWriter output)
	{
		Vector3 point = SlotPoint(ActiveGame(), int.Parse(words[1]));
		FingerGestures.FingerDown(point);
		EngineHost.RunFrame(Host.FrameTime);
		FingerGestures.FingerUp();
		EngineHost.RunFrame(Host.FrameTime);
	}

	// drag SLOT COL ROW: picks up the piece in the slot, moves it so its first square is over cell (COL,ROW) (which
	// may be off the board), lets it go and watches a second go by.
	static void Drag(string[] words, TextWriter output)
	{
		Match3Manager game = ActiveGame();
		int slot = int.Parse(words[1]);
		Camera camera = game.inputPiece.rayCasters[0].Cameras[0];
		Vector3 point = SlotPoint(game, slot);
		FingerGestures.FingerDown(point);
		EngineHost.RunFrame(Host.FrameTime);
		FingerGestures.FingerMove(point + DragStart);
		EngineHost.RunFrame(Host.FrameTime);
		Piece piece = game.inputPiece.currentSelected;
		if (piece != null)
		{
			EngineHost.RunSeconds(piece.scaleAnim.duration);
			Vector3 target = CellPosition(game.cellManager, int.Parse(words[2]), int.Parse(words[3]));
			Vector3 finger = target - game.inputPiece.offsetPositionOverFinger - Vector3.Scale(piece.GetBlockPositionAt(0), game.inputPiece.selectedScale);
			FingerGestures.FingerMove(camera.WorldToScreenPoint(finger));
			EngineHost.RunFrame(Host.FrameTime);
		}
		FingerGestures.FingerUp();
		EngineHost.RunSeconds(1);
	}

	// Where cell (column,row) is or would be, in the world.
	static Vector3 CellPosition(CellsManager cells, int column, int row)
	{
		Vector3 first = cells.getCellAt(0, 0).transform.position;
		return first + new Vector3(column * cells.cellSize, -row * cells.cellSize, 0);
	}

	static Vector3 SlotPoint(Match3Manager game, int slot)
	{
		Camera camera = game.inputPiece.rayCasters[0].Cameras[0];
		return camera.WorldToScreenPoint(game.piecesInitialPosition[slot].position);
	}

	static Match3Manager ActiveGame()
	{
		Match3Manager game = UnityEngine.Object.FindObjectOfType<Match3Manager>();
		if (game == null || !game.cellManager.gameObject.activeInHierarchy)
		{
			throw new InvalidOperationException("no game on the board");
		}
		return game;
	}

	// The board (rows from the top, letters by colour, 'X' a bomb square, a digit an armed bomb's count, '+' a
	// square in a match), the pieces left and the three waiting pieces in their current rotation.
	static void Show(TextWriter output)
	{
		Match3Manager game = UnityEngine.Object.FindObjectOfType<Match3Manager>();
		if (game == null || !game.cellManager.gameObject.activeInHierarchy)
		{
			return;
		}
		CellsManager cells = game.cellManager;
		output.WriteLine("board: score " + game.GetCurrentScore() + " (R red P pink G green B blue V purple Y grey C coin X bomb, a digit an armed bomb's count; in a waiting piece the lower-case square is the one drag puts on COL ROW)");
		output.WriteLine("   01234567");
		for (int row = 0; cells.getCellAt(0, row) != null; row++)
		{
			string line = " " + row + " ";
			for (int column = 0; cells.getCellAt(column, row) != null; column++)
			{
				line += CellLetter(cells.getCellAt(column, row));
			}
			output.WriteLine(line);
		}
		Mitatec_HUD hud = UnityEngine.Object.FindObjectOfType<Mitatec_HUD>();
		if (hud != null)
		{
			output.WriteLine("  " + hud.difficulty.text + "  " + hud.pieces.text);
		}
		for (int slot = 0; slot < game.piecesInitialPosition.Length; slot++)
		{
			Piece piece = game.pieceManager.getShowedPieceByIndex(slot);
			if (piece == null)
			{
				output.WriteLine("slot " + slot + ": -");
				continue;
			}
			output.WriteLine("slot " + slot + ": " + piece.name + " turn " + piece.CurrentRotation + "/" + piece.coordinatesForPosition.Count);
			foreach (string line in PieceLines(piece))
			{
				output.WriteLine("    " + line);
			}
		}
	}

	static char CellLetter(Cell cell)
	{
		switch (cell.contentType)
		{
			case Piece.EType.NONE:
				return '.';
			case Piece.EType.MATCH:
				return '+';
			case Piece.EType.BOMB:
				if (cell.bombPower.isBombExploding)
					return '!';
				if (cell.bombPower.isBombActive)
					return (char)('0' + Mathf.Clamp(cell.bombPower.currentCount, 0, 9));
				return 'X';
		}
		return Letters[(int)cell.contentColor];
	}

	// The piece's squares as rows of letters, top row first; the first square (the one `drag` puts on the cell) in
	// lower case.
	static List<string> PieceLines(Piece piece)
	{
		List<Vector2> coordinates = piece.coordinatesForPosition[piece.CurrentRotation].coordinates;
		int minX = 0, maxX = 0, minY = 0, maxY = 0;
		for (int i = 0; i < coordinates.Count; i++)
		{
			minX = Math.Min(minX, (int)coordinates[i].x);
			maxX = Math.Max(maxX, (int)coordinates[i].x);
			minY = Math.Min(minY, (int)coordinates[i].y);
			maxY = Math.Max(maxY, (int)coordinates[i].y);
		}
		List<string> lines = new List<string>();
		for (int y = maxY; y >= minY; y--)
		{
			char[] line = new string('.', maxX - minX + 1).ToCharArray();
			for (int i = 0; i < coordinates.Count && i < piece.colors.Length; i++)
			{
				if ((int)coordinates[i].y == y)
					line[(int)coordinates[i].x - minX] = i == 0 ? char.ToLowerInvariant(Letters[(int)piece.colors[i]]) : Letters[(int)piece.colors[i]];
			}
			lines.Add(new string(line));
		}
		return lines;
	}

	static Piece PiecePrefab(string id, int[] shape)
	{
		GameObject prefab = EngineHost.CreatePrefab(id);
		Piece piece = prefab.AddComponent<Piece>();
		piece.moveAnim = prefab.AddComponent<ElementMoveAC>();
		piece.moveAnim.duration = 0.2f;
		piece.scaleAnim = prefab.AddComponent<ElementScaleAC>();
		piece.scaleAnim.duration = 0.1f;
		piece.blockSpawnID = "Square";
		piece.blocksCount = shape.Length / 2;
		piece.starterType = Piece.EType.PIECE;
		piece.coordinatesForPosition = Rotations(shape);
		piece.coordinatesForEvaluation = Rotations(shape);
		return piece;
	}

	// The shape and its clockwise turns, (x,y) -> (y,-x), each kept once.
	static List<SquareCoordinates> Rotations(int[] shape)
	{
		List<SquareCoordinates> rotations = new List<SquareCoordinates>();
		List<string> seen = new List<string>();
		int[] turned = (int[])shape.Clone();
		for (int turn = 0; turn < 4; turn++)
		{
			string key = ShapeKey(turned);
			if (!seen.Contains(key))
			{
				seen.Add(key);
				SquareCoordinates rotation = new SquareCoordinates();
				rotation.coordinates = new List<Vector2>();
				for (int i = 0; i < turned.Length; i += 2)
				{
					rotation.coordinates.Add(new Vector2(turned[i], turned[i + 1]));
				}
				rotations.Add(rotation);
			}
			for (int i = 0; i < turned.Length; i += 2)
			{
				int x = turned[i];
				turned[i] = turned[i + 1];
				turned[i + 1] = -x;
			}
		}
		return rotations;
	}

	// The shape's squares moved to start at (0,0), sorted: equal for the same shape anywhere.
	static string ShapeKey(int[] shape)
	{
		int minX = int.MaxValue, minY = int.MaxValue;
		for (int i = 0; i < shape.Length; i += 2)
		{
			minX = Math.Min(minX, shape[i]);
			minY = Math.Min(minY, shape[i + 1]);
		}
		List<string> squares = new List<string>();
		for (int i = 0; i < shape.Length; i += 2)
		{
			squares.Add((shape[i] - minX) + "," + (shape[i + 1] - minY));
		}
		squares.Sort(StringComparer.Ordinal);
		return string.Join(";", squares);
	}

	static GameObject BombBackgroundPrefab()
	{
		GameObject prefab = EngineHost.CreatePrefab("BombBackground");
		prefab.AddComponent<SpriteRenderer>().color = new Color(1, 0, 0, 0);
		BombBGPoolableObject background = prefab.AddComponent<BombBGPoolableObject>();
		background.alphaAnimation = prefab.AddComponent<AlphaAnimation>();
		background.alphaAnimation.targetAlpha = 0.6f;
		background.alphaAnimation.duration = 0.3f;
		return prefab;
	}

	static GameObject ExplosionPrefab()
	{
		GameObject prefab = EngineHost.CreatePrefab("Explosion");
		BombPoolableObject pooled = prefab.AddComponent<BombPoolableObject>();
		ExplodeAnimation explosion = prefab.AddComponent<ExplodeAnimation>();
		pooled.explodeAnimation = explosion;
		explosion.poolObject = pooled;
		explosion.bombColor = new Color(1, 0.4f, 0, 1);
		GameObject flash = new GameObject("Flash");
		flash.transform.SetParent(prefab.transform, false);
		explosion.explodeRenderer = flash.AddComponent<SpriteRenderer>();
		explosion.explodeAnimation = flash.AddComponent<AnimatedSprite>();
		AnimatedSprite.Sequence burst = new AnimatedSprite.Sequence();
		burst.framesPerSecond = 24;
		burst.frames = new Sprite[6];
		for (int i = 0; i < burst.frames.Length; i++)
		{
			burst.frames[i] = BlankSprite(64);
		}
		explosion.explodeAnimation.sequences = new AnimatedSprite.Sequence[] { burst };
		return prefab;
	}


	static Match3Text ScoreTextPrefab()
	{
		GameObject prefab = EngineHost.CreatePrefab("ScoreText");
		prefab.AddComponent<RectTransform>();
		Match3Text score = prefab.AddComponent<Match3Text>();
		score.colors = new List<Color> { Color.white, Color.yellow, new Color(1, 0.6f, 0), Color.red, new Color(1, 0, 1) };
		score.myImage = prefab.AddComponent<Image>();
		score.myText = Label("Points", prefab.transform);
		return score;
	}

	static GameObject Child(string name, Transform parent)
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent, false);
		return child;
	}

	static Transform Line(string name, Transform parent)
	{
		GameObject line = Child(name, parent);
		line.AddComponent<SpriteRenderer>().sprite = BlankSprite(1);
		return line.transform;
	}

	static Text Label(string name, Transform parent)
	{
		GameObject label = new GameObject(name, typeof(RectTransform));
		label.transform.SetParent(parent, false);
		return label.AddComponent<Text>();
	}

	static Sprite BlankSprite(int size)
	{
		return Sprite.Create(new Texture2D(size, size), new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f));
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}
}
