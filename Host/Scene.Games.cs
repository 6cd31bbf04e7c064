/*
 * Builds the four puzzle-style mini-game panels and the shared skip-confirmation pop-up. Each
 * game's controller events are wired to its panel, so the panel decides what a finished or failed
 * game means. Each panel comes from a question panel template. Its controller is a named child,
 * and it is filled with the sprites, prefabs and layout that controller is given. MemoCard,
 * PuzzlePrefab and SimonPad build the pieces. A final loop gives a skip button to these four games
 * and to the arcade games.
 */
using Lean.Touch;
using UnityEngine;

/// <summary>
/// Mini-games (jobs 27-31; the others in Scene.Arcade.cs): one question panel template per game with its game manager, whose
/// win and loss events the inspector wires to the panel's GameComplete / GameIncomplete, and a skip button on each.
/// </summary>
public partial class Scene
{
	public PanelQuestionGameMemoScript GameMemo;
	public PanelQuestionGamePuzzleScript GamePuzzle;
	public PanelQuestionGameSimonScript GameSimon;
	public PanelQuestionGameSudokuScript GameSudoku;

	void BuildGames()
	{
		// The pop-up is stored on PopUps. Its yes button runs OnClickSkipMiniGame on the pop-up's
		// own script, and its no button only closes it.
		PopUpSkipMiniGameScript skip = Popup<PopUpSkipMiniGameScript>("PopupSkipMiniGame");
		// The script picks the text (with its amounts) each time it opens.
		skip.lblMessage = Word(Label(skip.gameObject, "Message"), "pagePopUp", "infoSkippedNoPointsNoCredits");
		Button(skip.gameObject, "ButtonSkip", skip, "OnClickSkipMiniGame", "popup", "yes");
		Button(skip.gameObject, "ButtonClose", skip, "DoClosePopUp", "popup", "no");
		PopUps.popUpSkipMiniGameScript = skip;
		// Lean Touch turns the pointer into fingers (Sudoku, Fruit Ninja).
		Add<LeanTouch>(Managers);

		GameMemo = QuestionPanel<PanelQuestionGameMemoScript>("PanelQuestionGameMemo");
		GameControllerMemoScript memo = Child<GameControllerMemoScript>(GameMemo.gameObject, "GameController");
		// The link goes one way here: the panel gets its controller, and the controller reports
		// back only through the event bound below.
		GameMemo.gameControllerMemoScript = memo;
		GameMemo.imageLoading = Add<ImageLoading>(Go(GameMemo.gameObject, "CardImage"));
		GameMemo.memoAtlas = Cache.atlasMiniGame;
		GameMemo.memoAtlasDefaultTexture = Cache.atlasDefaultTexture;
		// The event is created, stored on the controller and bound to the panel's GameComplete in
		// one call. Memo gets no failure event here, so apart from skipping, a memo game ends
		// through completion.
		Listen(memo.onCompleteGame = new OnCompleteGame(), GameMemo, "GameComplete");
		memo.grid = Child<UIGrid>(memo.gameObject, "Grid");
		// Cells are 160 square and a card is 150 square (see MemoCard), which leaves 10 units
		// between neighbouring cards.
		memo.grid.cellWidth = memo.grid.cellHeight = 160;
		// Eight face sprite names, memo_0 to memo_7, are the faces the controller is given to work
		// with.
		memo.listSpriteName = new[] { "memo_0", "memo_1", "memo_2", "memo_3", "memo_4", "memo_5", "memo_6", "memo_7" };
		// MemoCard builds its card under Prefabs, not inside this panel, and the controller only
		// holds it as itemPieceMemo.
		memo.itemPieceMemo = MemoCard();
		TourItemPanels.QuestionGameMemo = GameMemo.gameObject;

		GamePuzzle = QuestionPanel<PanelQuestionGamePuzzleScript>("PanelQuestionGamePuzzle");
		GamePuzzle.lblAuthor = Label(GamePuzzle.gameObject, "Author");
		GameControllerPuzzleScript puzzle = Child<GameControllerPuzzleScript>(GamePuzzle.gameObject, "GameController");
		GamePuzzle.gameControllerPuzzleScript = puzzle;
		// The controller and the panel point at each other, and the controller also holds the
		// panel's own UIPanel as gamePanel.
		puzzle.panelQuestionGamePuzzle = GamePuzzle;
		puzzle.gamePanel = GamePuzzle.GetComponent<UIPanel>();
		// Hundredths of a world unit, and a world unit is a pixel here: a piece snaps within 30 pixels.
		puzzle.minDistance = 3000;
		puzzle.depthToIncrease = 50;
		// Starting the puzzle starts the panel's game timer, and completion reports success. Like
		// memo, the puzzle gets no failure event.
		Listen(puzzle.onStartPuzzle = new OnStartPuzzle(), GamePuzzle, "StartTimerGame");
		Listen(puzzle.onCompletePuzzle = new OnCompletePuzzle(), GamePuzzle, "GameComplete");
		// The board (where pieces are dropped and the cut image is built), the whole image shown when it is done, the tray grid.
		puzzle.containerPiece = Go(puzzle.gameObject, "Board");
		// The board and the whole picture below share the position (0, 300), so the finished
		// picture appears exactly where the solved pieces lie.
		puzzle.containerPiece.transform.localPosition = new Vector3(0, 300, 0);
		Add<UIWidget>(puzzle.containerPiece).SetDimensions(800, 800);
		// The collider matches the 800 by 800 widget, so a piece dropped anywhere on the board
		// reaches this UIDragDropContainer.
		Add<BoxCollider2D>(puzzle.containerPiece).size = new Vector2(800, 800);
		Add<UIDragDropContainer>(puzzle.containerPiece);
		puzzle.repositionTransform = puzzle.containerPiece.transform;
		GameObject image = Go(puzzle.gameObject, "PuzzleImage");
		image.transform.localPosition = new Vector3(0, 300, 0);
		Add<UITexture>(image);
		puzzle.puzzleImageLoading = Add<ImageLoading>(image);
		puzzle.puzzleImageLoading.useTween = false;
		// The controller and the panel both listen to the same successful load. A failed load is
		// wired here only to the panel's ImageNotLoaded.
		Listen(puzzle.puzzleImageLoading.imageLoadingRetrieveSuccessEvent, puzzle, "OnImageLoaded");
		Listen(puzzle.puzzleImageLoading.imageLoadingRetrieveSuccessEvent, GamePuzzle, "ImageLoaded");
		Listen(puzzle.puzzleImageLoading.imageLoadingRetrieveInvalidEvent, GamePuzzle, "ImageNotLoaded");
		Add<TexturePuzzleScript>(image).gameControllerPuzzle = puzzle;
		// The "complete" tween lasts 1 second and names OnCompletePuzzleAnimation. The picture
		// then starts inactive, so it stays hidden while pieces are played.
		puzzle.puzzleImageITween = Tween(image, "complete", 1f, "OnCompletePuzzleAnimation", null);
		image.SetActive(false);
		puzzle.grid = Child<UIGrid>(puzzle.gameObject, "Grid");
		Add<UIWidget>(puzzle.grid.gameObject);
		// With 220-wide cells, four per row, starting at x -330, the tray columns fall at -330,
		// -110, 110 and 330, centred on the panel. A 16-piece cut fills four rows.
		puzzle.grid.transform.localPosition = new Vector3(-330, -400, 0);
		puzzle.grid.cellWidth = puzzle.grid.cellHeight = 220;
		puzzle.grid.maxPerLine = 4;
		// Sides of 2, 3 and 4 give the 4, 9 and 16 piece cuts, named Puzzle4, Puzzle9 and Puzzle16
		// under Prefabs.
		puzzle.prefabPuzzle4Pieces = PuzzlePrefab(2);
		puzzle.prefabPuzzle9Pieces = PuzzlePrefab(3);
		puzzle.prefabPuzzle16Pieces = PuzzlePrefab(4);
		TourItemPanels.QuestionGamePuzzle = GamePuzzle.gameObject;

		GameSimon = QuestionPanel<PanelQuestionGameSimonScript>("PanelQuestionGameSimon");
		SimonManagerScript simon = Child<SimonManagerScript>(GameSimon.gameObject, "SimonManager");
		GameSimon.simonManager = simon;
		Listen(simon.onGameComplete = new OnGameComplete(), GameSimon, "GameComplete");
		// Simon, unlike memo and puzzle, also reports a failed game, and the panel's
		// GameIncomplete handles it.
		Listen(simon.onGameFailed = new OnGameFailed(), GameSimon, "GameIncomplete");
		simon.durationCountDown = 3;
		simon.lblCountDown = Label(simon.gameObject, "CountDown");
		// Each pad gets its enum value, the colour its light shows when on, and a quarter of the
		// board chosen from its name (see SimonPad).
		simon.BtSimonTl = SimonPad(simon, "BtSimonTl", SimonItemScript.SimonItemEnum.SimonItemTl, Color.green);
		simon.BtSimonTr = SimonPad(simon, "BtSimonTr", SimonItemScript.SimonItemEnum.SimonItemTr, Color.red);
		simon.BtSimonBl = SimonPad(simon, "BtSimonBl", SimonItemScript.SimonItemEnum.SimonItemBl, Color.yellow);
		simon.BtSimonBr = SimonPad(simon, "BtSimonBr", SimonItemScript.SimonItemEnum.SimonItemBr, Color.blue);
		TourItemPanels.QuestionGameSimon = GameSimon.gameObject;

		GameSudoku = QuestionPanel<PanelQuestionGameSudokuScript>("PanelQuestionGameSudoku");
		SudokuManager sudoku = Child<SudokuManager>(GameSudoku.gameObject, "SudokuManager");
		GameSudoku.sudokuManager = sudoku;
		sudoku.panelSudoku = GameSudoku;
		Listen(sudoku.onCompleteSudokuGame = new OnCompleteSudokuGame(), GameSudoku, "GameComplete");
		// An error in the sudoku counts as an incomplete game, through the same GameIncomplete
		// handler Simon uses.
		Listen(sudoku.onErrorSudokuGame = new OnErrorSudokuGame(), GameSudoku, "GameIncomplete");
		// Below the panel's centre, where the panel's own small buttons sit.
		sudoku.transform.localPosition = new Vector3(0, -100, 0);
		Add<UIPanel>(sudoku.gameObject);
		Add<AudioSource>(sudoku.gameObject);
		sudoku.griglia = Child<UITexture>(sudoku.gameObject, "Grid");
		// A cell (or digit button) is a label the pointer's ray finds by its collider, which follows the label's size.
		sudoku.numberPrefab = Child<UILabel>(sudoku.gameObject, "Number");
		// With autoResizeBoxCollider on, a number label that changes size keeps a hit area of the
		// same size.
		sudoku.numberPrefab.autoResizeBoxCollider = true;
		Add<BoxCollider2D>(sudoku.numberPrefab.gameObject);
		sudoku.numberBackgroundPrefab = Child<UITexture>(sudoku.gameObject, "NumberBackground");
		TourItemPanels.QuestionGameSudoku = GameSudoku.gameObject;

		BuildArcadeGames();
		// BuildArcadeGames is called before this loop, because the loop also reads
		// GameAvoidObstacoles, GameCrash, GameFruit and GameFrog.
		foreach (AbstractPanelQuestion game in new AbstractPanelQuestion[] { GameMemo, GamePuzzle, GameSimon, GameSudoku, GameAvoidObstacoles, GameCrash, GameFruit, GameFrog })
		{
			// Every game's skip button sits at (400, 850) in its own panel and calls that panel's
			// OnClickSkipButton.
			Button(game.gameObject, "ButtonSkip", game, "OnClickSkipButton", "popup", "skip_game").transform.localPosition = new Vector3(400, 850, 0);
		}
	}

	/// <summary>A memo card: its button opens it; its animator's clips turn it (open, close) and end with the card's animation events.</summary>
	GameObject MemoCard()
	{
		GameObject card = Go(Prefabs, "Card");
		// The widget and the collider are the same 150 square, so a tap anywhere on the card
		// reaches OpenPiece.
		Add<UIWidget>(card).SetDimensions(150, 150);
		Add<BoxCollider2D>(card).size = new Vector2(150, 150);
		PieceControllerMemoScript piece = Add<PieceControllerMemoScript>(card);
		OnClick(Add<UIButton>(card), piece, "OpenPiece");
		// Back is given the memo_back sprite. Front is given no sprite here.
		piece.pieceClose = Child<UISprite>(card, "Back").gameObject;
		piece.pieceClose.GetComponent<UISprite>().spriteName = "memo_back";
		piece.spritePieceOpen = Child<UISprite>(card, "Front");
		piece.pieceOpen = piece.spritePieceOpen.gameObject;
		Animator turn = Add<Animator>(card);
		// Each clip lasts 0.3 seconds. The open clip lists Front then Back, and the close clip
		// lists them the other way round. Each clip names the card handler its ending event calls.
		turn.AddClip(PieceControllerMemoScript.TriggerNameMemo.TRIGGER_OPEN_PIECE, 0.3f, "SendNameSpriteEndAnimationOpenPiece", new[] { "Front" }, new[] { "Back" });
		turn.AddClip(PieceControllerMemoScript.TriggerNameMemo.TRIGGER_CLOSE_PIECE, 0.3f, "DeleteMemoryFirstPieceWhenClose", new[] { "Back" }, new[] { "Front" });
		// The right and wrong titles are separate children of the card, and each has its own
		// animator built by MemoTitle.
		piece.titleRightPlay = MemoTitle(card, "TitleRight", "pagePopUp", "answerCorrect");
		piece.titleWrongPlay = MemoTitle(card, "TitleWrong", "pagePopUp", "answerWrong");
		return card;
	}

	/// <summary>
	/// Builds one caption on a card. Its word label starts inactive. Its two zero-length clips list
	/// the Label child on opposite sides, the way the card's open and close clips do with its
	/// faces.
	/// </summary>
	static GameObject MemoTitle(GameObject card, string name, string page, string field)
	{
		GameObject title = Go(card, name);
		Word(Label(title, "Label"), page, field).gameObject.SetActive(false);
		Animator a = Add<Animator>(title);
		a.AddClip(PieceControllerMemoScript.TriggerNameMemo.TRIGGER_ANIMATION_OPEN_TITLE, 0f, null, new[] { "Label" }, new string[0]);
		a.AddClip(PieceControllerMemoScript.TriggerNameMemo.TRIGGER_ANIMATION_CLOSE_TITLE, 0f, null, new string[0], new[] { "Label" });
		return title;
	}

	/// <summary>A picture cut into side x side pieces, each at its solved place on the board; dragged and dropped through NGUI.</summary>
	GameObject PuzzlePrefab(int side)
	{
		GameObject cut = Go(Prefabs, "Puzzle" + side * side);
		// Integer division: 800 / 3 is 266, so a 9-piece cut spans 798 units. Sides of 2 and 4
		// give 400 and 200 exactly.
		int size = 800 / side;
		for (int i = 0; i < side * side; i++)
		{
			// The board marks where each piece goes.
			Vector3 at = new Vector3((i % side - (side - 1) / 2f) * size, ((side - 1) / 2f - i / side) * size, 0);
			// Indices run row by row from the top left. For side 3 and i 0, x is (0 - 1) * 266 =
			// -266 and y is (1 - 0) * 266 = 266. For i 4, both are 0, the centre cell.
			UISprite slot = Child<UISprite>(cut, "Slot" + (i + 1));
			slot.spriteName = "puzzle_slot";
			slot.transform.localPosition = at;
			GameObject go = Go(cut, "Piece" + (i + 1));
			// The slot and the piece share one position, so each piece is built on its own solved
			// spot.
			go.transform.localPosition = at;
			Add<UIWidget>(go).SetDimensions(size, size);
			Add<BoxCollider2D>(go).size = new Vector2(size, size);
			PanelPuzzlePieceScript piece = Add<PanelPuzzlePieceScript>(go);
			piece.texturePiece = Child<UITexture>(go, "Image");
			// A UIPanel on each piece image lets that piece's depth be set apart from its
			// neighbours. SetDepthPanelPiece runs at both the start and the end of a drag.
			Add<UIPanel>(piece.texturePiece.gameObject);
			piece.spShade = Child<UISprite>(go, "Shade");
			Tween(go, "scale", 0.3f, null, null);
			UIDragDropItemEvents drag = Add<UIDragDropItemEvents>(go);
			// Dragging starts switched off on every piece.
			drag.interactable = false;
			// At drag start, the piece's depth is set and its scale is reset. At drag end, the
			// depth is set again and CheckPositionPiece tests where it landed.
			Listen(drag.startDragEvent, piece, "SetDepthPanelPiece");
			Listen(drag.startDragEvent, piece, "ResetScalePiece");
			Listen(drag.endDragEvent, piece, "SetDepthPanelPiece");
			Listen(drag.endDragEvent, piece, "CheckPositionPiece");
		}
		return cut;
	}

	static UIButton SimonPad(SimonManagerScript simon, string name, SimonItemScript.SimonItemEnum type, Color on)
	{
		UIButton pad = Button(simon.gameObject, name, null, null);
		// A name ending in "l" goes to x -200, any other to 200. A capital T puts the pad at y
		// 200, otherwise -200. Contains is case-sensitive, so the lowercase t of the Bt prefix
		// does not count: BtSimonBl lands at (-200, -200) and BtSimonTr at (200, 200).
		pad.transform.localPosition = new Vector3(name.EndsWith("l") ? -200 : 200, name.Contains("T") ? 200 : -200, 0);
		pad.GetComponent<UISprite>().spriteName = "simon_pad";
		Add<AudioSource>(pad.gameObject);
		SimonItemScript item = Add<SimonItemScript>(pad.gameObject);
		item.manager = simon;
		item.simonItemType = type;
		item.ownSprite = Child<UISprite>(pad.gameObject, "Light");
		item.ownSprite.spriteName = "simon_light";
		// The off colour and the light's starting colour are the same grey, so every pad begins
		// switched off.
		item.colorSwitchOff = item.ownSprite.color = new Color(0.5f, 0.5f, 0.5f);
		item.colorSwitchOn = on;
		return pad;
	}
}
