using UnityEngine;

/// <summary>
/// Mini-games (jobs 27-31; the others in Scene.Arcade.cs): one question panel template per game with its game manager, whose
/// win and loss events the inspector wires to the panel's GameComplete / GameIncomplete.
/// </summary>
public partial class Scene
{
	public PanelQuestionGameMemoScript GameMemo;
	public PanelQuestionGamePuzzleScript GamePuzzle;
	public PanelQuestionGameSimonScript GameSimon;
	public PanelQuestionGameSudokuScript GameSudoku;

	void BuildGames()
	{
		PopUpSkipMiniGameScript skip = Popup<PopUpSkipMiniGameScript>("PopupSkipMiniGame");
		skip.lblMessage = Word(Label(skip.gameObject, "Message"), "pagePopUp", "infoSkippedNoPointsNoCredits");
		Button(skip.gameObject, "ButtonSkip", skip, "OnClickSkipMiniGame", "popup", "yes");
		Button(skip.gameObject, "ButtonClose", skip, "DoClosePopUp", "popup", "no");
		PopUps.popUpSkipMiniGameScript = skip;

		GameMemo = QuestionPanel<PanelQuestionGameMemoScript>("PanelQuestionGameMemo");
		GameMemo.gameControllerMemoScript = Child<GameControllerMemoScript>(GameMemo.gameObject, "GameController");
		Listen(GameMemo.gameControllerMemoScript.onCompleteGame = new OnCompleteGame(), GameMemo, "GameComplete");
		TourItemPanels.QuestionGameMemo = GameMemo.gameObject;

		GamePuzzle = QuestionPanel<PanelQuestionGamePuzzleScript>("PanelQuestionGamePuzzle");
		GamePuzzle.gameControllerPuzzleScript = Child<GameControllerPuzzleScript>(GamePuzzle.gameObject, "GameController");
		GamePuzzle.gameControllerPuzzleScript.panelQuestionGamePuzzle = GamePuzzle;
		Listen(GamePuzzle.gameControllerPuzzleScript.onCompletePuzzle = new OnCompletePuzzle(), GamePuzzle, "GameComplete");
		TourItemPanels.QuestionGamePuzzle = GamePuzzle.gameObject;

		GameSimon = QuestionPanel<PanelQuestionGameSimonScript>("PanelQuestionGameSimon");
		GameSimon.simonManager = Child<SimonManagerScript>(GameSimon.gameObject, "SimonManager");
		Listen(GameSimon.simonManager.onGameComplete = new OnGameComplete(), GameSimon, "GameComplete");
		Listen(GameSimon.simonManager.onGameFailed = new OnGameFailed(), GameSimon, "GameIncomplete");
		TourItemPanels.QuestionGameSimon = GameSimon.gameObject;

		GameSudoku = QuestionPanel<PanelQuestionGameSudokuScript>("PanelQuestionGameSudoku");
		GameSudoku.sudokuManager = Child<SudokuManager>(GameSudoku.gameObject, "SudokuManager");
		GameSudoku.sudokuManager.panelSudoku = GameSudoku;
		Listen(GameSudoku.sudokuManager.onCompleteSudokuGame = new OnCompleteSudokuGame(), GameSudoku, "GameComplete");
		Listen(GameSudoku.sudokuManager.onErrorSudokuGame = new OnErrorSudokuGame(), GameSudoku, "GameIncomplete");
		TourItemPanels.QuestionGameSudoku = GameSudoku.gameObject;

		BuildArcadeGames();
	}
}
