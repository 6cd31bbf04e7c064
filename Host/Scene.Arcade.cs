using UnityEngine;

/// <summary>
/// Mini-games of jobs 32-35 (Avoid Obstacles, Crash, Fruit Ninja, Frog): one question panel template per game
/// with its game manager, whose win and loss events the inspector wires to GameComplete / GameIncomplete.
/// </summary>
public partial class Scene
{
	public PanelQuestionGameAvoidObstacolesScript GameAvoidObstacoles;
	public PanelQuestionGameCrashScript GameCrash;
	public PanelQuestionGameFruitNinjaScript GameFruit;
	public PanelQuestionGameFrogScript GameFrog;

	void BuildArcadeGames()
	{
		GameAvoidObstacoles = QuestionPanel<PanelQuestionGameAvoidObstacolesScript>("PanelQuestionGameAvoidObstacoles");
		Add<TutorialDataScript>(GameAvoidObstacoles.gameObject);
		GameControllerAvoidObstacolesScript avoid = Child<GameControllerAvoidObstacolesScript>(GameAvoidObstacoles.gameObject, "GameController");
		GameAvoidObstacoles.gameControllerAvoidScript = avoid;
		Listen(avoid.onCompleteAvoidObstacoles = new OnCompleteAvoidObstacoles(), GameAvoidObstacoles, "GameComplete");
		Listen(avoid.onIncompleteAvoidObstacoles = new OnIncompleteAvoidObstacoles(), GameAvoidObstacoles, "GameIncomplete");
		TourItemPanels.QuestionGameAvoidObstacoles = GameAvoidObstacoles.gameObject;

		GameCrash = QuestionPanel<PanelQuestionGameCrashScript>("PanelQuestionGameCrash");
		GameCrash.handlerController = Child<HandlerController>(GameCrash.gameObject, "HandlerController");
		Listen(GameCrash.handlerController.completeGame = new OnCompleteGameCrash(), GameCrash, "GameComplete");
		Listen(GameCrash.handlerController.incompleteGame = new OnIncompleteGameCrash(), GameCrash, "GameIncomplete");
		TourItemPanels.QuestionGameCrash = GameCrash.gameObject;

		GameFruit = QuestionPanel<PanelQuestionGameFruitNinjaScript>("PanelQuestionGameFruitNinja");
		GameFruit.fruitNinjaManager = Child<FruitNinjaManager>(GameFruit.gameObject, "FruitNinjaManager");
		Listen(GameFruit.fruitNinjaManager.onCompleteFruitGame = new OnCompleteFruitGame(), GameFruit, "GameComplete");
		Listen(GameFruit.fruitNinjaManager.onErrorFruitGame = new OnErrorFruitGame(), GameFruit, "GameIncomplete");
		TourItemPanels.QuestionGameFruit = GameFruit.gameObject;

		GameFrog = QuestionPanel<PanelQuestionGameFrogScript>("PanelQuestionGameFrog");
		GameFrog.frogController = Child<FrogController>(GameFrog.gameObject, "FrogController");
		Listen(GameFrog.frogController.winEvent = new WinEvent(), GameFrog, "GameComplete");
		Listen(GameFrog.frogController.gameOverEvent = new GameOverEvent(), GameFrog, "GameIncomplete");
		TourItemPanels.QuestionGameFrog = GameFrog.gameObject;
	}
}
