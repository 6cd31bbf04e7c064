using UnityEngine;

/// <summary>
/// Mini-games of jobs 32-35 (Avoid Obstacles, Crash, Fruit Ninja, Frog): one question panel template per game
/// with its game manager, whose win and loss events the inspector wires to GameComplete / GameIncomplete.
/// Positions are in screen pixels from the screen's centre (the panels sit there).
/// </summary>
public partial class Scene
{
	public PanelQuestionGameAvoidObstacolesScript GameAvoidObstacoles;
	public PanelQuestionGameCrashScript GameCrash;
	public PanelQuestionGameFruitNinjaScript GameFruit;
	public PanelQuestionGameFrogScript GameFrog;

	/// <summary>Cell size of the Crash grid and of the Frog board.</summary>
	public const float CrashCell = 150f, FrogCell = 120f;

	void BuildArcadeGames()
	{
		// Their null texture slot means "an ordinary obstacle".
		NoFill.Add(typeof(ObstacolesControllerScript));
		BuildAvoidObstacoles();
		BuildCrash();
		BuildFruitNinja();
		BuildFrog();
	}

	static GameObject At(GameObject go, float x, float y)
	{
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static UISprite Sprite(GameObject parent, string name, string sprite, int size)
	{
		UISprite s = Child<UISprite>(parent, name);
		s.spriteName = sprite;
		s.width = s.height = size;
		return s;
	}

	static BoxCollider2D Box(GameObject go, float size, bool trigger)
	{
		BoxCollider2D c = Add<BoxCollider2D>(go);
		c.size = new Vector2(size, size);
		c.isTrigger = trigger;
		return c;
	}

	void BuildAvoidObstacoles()
	{
		GameAvoidObstacoles = QuestionPanel<PanelQuestionGameAvoidObstacolesScript>("PanelQuestionGameAvoidObstacoles");
		GameObject panel = GameAvoidObstacoles.gameObject;
		GameAvoidObstacoles.enableTutorial = true;
		GameAvoidObstacoles.lblAuthor = Label(panel, "Author");
		TutorialDataScript tutorial = Add<TutorialDataScript>(panel);
		GameObject steps = Go(panel, "Tutorial");
		tutorial.steps = new GameObject[] { Word(Label(steps, "Step1"), "arcade", "avoid_step_1").gameObject, Word(Label(steps, "Step2"), "arcade", "avoid_step_2").gameObject };
		foreach (GameObject step in tutorial.steps)
		{
			step.SetActive(false);
		}
		GameControllerAvoidObstacolesScript avoid = Child<GameControllerAvoidObstacolesScript>(panel, "GameController");
		GameAvoidObstacoles.gameControllerAvoidScript = avoid;
		Listen(avoid.onCompleteAvoidObstacoles = new OnCompleteAvoidObstacoles(), GameAvoidObstacoles, "GameComplete");
		Listen(avoid.onIncompleteAvoidObstacoles = new OnIncompleteAvoidObstacoles(), GameAvoidObstacoles, "GameIncomplete");
		TourItemPanels.QuestionGameAvoidObstacoles = panel;

		GameObject game = avoid.gameObject;
		avoid.backgroundScrollerLeft = Child<BackgroundScroller>(game, "BackgroundLeft");
		avoid.backgroundScrollerRight = Child<BackgroundScroller>(game, "BackgroundRight");
		avoid.imageLoadingTexture = Child<ImageLoading>(game, "Goal");
		Add<UITexture>(avoid.imageLoadingTexture.gameObject);
		Listen(avoid.imageLoadingTexture.imageLoadingRetrieveSuccessEvent, avoid, "OnImageLoaded");
		Listen(avoid.imageLoadingTexture.imageLoadingRetrieveSuccessEvent, GameAvoidObstacoles, "ImageLoaded");
		Listen(avoid.imageLoadingTexture.imageLoadingRetrieveInvalidEvent, GameAvoidObstacoles, "ImageNotLoaded");
		// Three lanes, 300 px apart; obstacles fall from the top to the bird near the bottom.
		string[] lanes = { "Left", "Center", "Right" };
		avoid.listGenerator = new GameObject[3];
		PlayerControllerScript player = Child<PlayerControllerScript>(game, "Player");
		Transform[] places = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			avoid.listGenerator[i] = At(Go(game, "Generator" + lanes[i]), (i - 1) * 300, 800);
			Add<GeneratorObstacolesScript>(avoid.listGenerator[i]).listNameSprite = new[] { "rock", "trunk", "cloud" };
			places[i] = At(Go(game, "Place" + lanes[i]), (i - 1) * 300, -600).transform;
		}
		player.transformLeftPosition = places[0];
		player.transformCenterPosition = places[1];
		player.transformRightPosition = places[2];
		player.spriteBird = Add<UISprite>(player.gameObject);
		player.spriteBird.spriteName = "bird";
		Box(player.gameObject, 100, false);
		player.animatorPlayer = Add<Animator>(player.gameObject);
		player.gameControllerAvoidObstacoles = avoid;
		avoid.playerControllerScript = player;
		avoid.boxColliderDestroyObstacoles = Child<DestroyObstacolesScript>(game, "DestroyZone");
		avoid.boxColliderDestroyObstacoles.gameControllerAvoidObstacoles = avoid;
		At(avoid.boxColliderDestroyObstacoles.gameObject, 0, -900);
		Add<BoxCollider2D>(avoid.boxColliderDestroyObstacoles.gameObject).size = new Vector2(1000, 100);
		At(Button(panel, "BtLeft", player, "TurnLeft").gameObject, -400, -850);
		At(Button(panel, "BtRight", player, "TurnRight").gameObject, 400, -850);

		GameObject prefabs = Go(panel, "Prefabs");
		prefabs.SetActive(false);
		avoid.prefabObstacoles = Obstacle(prefabs, "Obstacle", avoid, false);
		avoid.prefabCorrectObstacoles = Obstacle(prefabs, "GoalObstacle", avoid, true);
	}

	/// <summary>An obstacle: a sprite that falls, with its trigger and controller on a child; the goal has a texture slot for the picture.</summary>
	static GameObject Obstacle(GameObject parent, string name, GameControllerAvoidObstacolesScript avoid, bool goal)
	{
		GameObject o = Go(parent, name);
		Add<UISprite>(o).width = 150;
		ObstacolesControllerScript c = Child<ObstacolesControllerScript>(o, "Collider");
		Box(c.gameObject, 150, true);
		c.gameControllerAvoidObstacoles = avoid;
		if (goal)
		{
			c.textureCorrectObstacoles = Child<UITexture>(o, "Picture");
		}
		return o;
	}

	void BuildCrash()
	{
		GameCrash = QuestionPanel<PanelQuestionGameCrashScript>("PanelQuestionGameCrash");
		GameObject panel = GameCrash.gameObject;
		HandlerController hc = GameCrash.handlerController = Child<HandlerController>(panel, "HandlerController");
		Listen(hc.completeGame = new OnCompleteGameCrash(), GameCrash, "GameComplete");
		Listen(hc.incompleteGame = new OnIncompleteGameCrash(), GameCrash, "GameIncomplete");
		TourItemPanels.QuestionGameCrash = panel;

		UIAtlas atlas = GameCrash.crashAtlas = hc.atlas = Atlas(panel, "CrashAtlas");
		foreach (string s in new[] { "ampoule", "helmet", "sun", "atom" })
		{
			atlas.spriteList.Add(new UISpriteData { name = s });
		}
		GameCrash.atlasDefaultTexture = Blank("crashDefault");
		GameCrash.imageLoading = Child<ImageLoading>(panel, "Image");
		hc.row = hc.column = 6;
		hc.minCombinationCondition = 3;

		// The view: the targets, the moves and the grid of items (a 6x6 grid of 150 px cells, centred).
		HandlerView view = hc.handlerView = Child<HandlerView>(panel, "Grid");
		view.handlerController = hc;
		At(view.gameObject, -2.5f * CrashCell, 2.5f * CrashCell - 100);
		view.uiGrid = Add<UIGrid>(view.gameObject);
		view.uiGrid.cellWidth = view.uiGrid.cellHeight = CrashCell;
		GameObject targets = At(Go(panel, "Targets"), -300, 700);
		view.spScoreArray = new UISprite[4];
		UILabel[] scores = new UILabel[4];
		string[] names = { "Ampoule", "Helmet", "Sun", "Atom" };
		for (int i = 0; i < 4; i++)
		{
			view.spScoreArray[i] = At(Child<UISprite>(targets, "Target" + names[i]).gameObject, i * 200, 0).GetComponent<UISprite>();
			scores[i] = Label(view.spScoreArray[i].gameObject, "Score");
		}
		view.scoreAmpoule = scores[0];
		view.scoreHelmet = scores[1];
		view.scoreSun = scores[2];
		view.scoreAtom = scores[3];
		view.labelMoves = Label(panel, "Moves");
		Add<TweenAlpha>(view.labelMoves.gameObject).from = 1f;
		view.labelMoves.GetComponent<TweenAlpha>().to = 0f;
		view.labelMoves.GetComponent<TweenAlpha>().duration = 0.4f;
		view.labelNotCombination = Word(Label(panel, "NoCombination"), "arcade", "no_moves").GetComponent<UILabel>();
		view.labelNotCombination.gameObject.SetActive(false);

		GameObject prefabs = Go(panel, "Prefabs");
		prefabs.SetActive(false);
		GameObject item = view.itemUIPrefab = Go(prefabs, "Item");
		// The item's only child is its piece (the views swap pieces by child 0); its particles sit on the item.
		Add<ItemCandyScript>(item).particles = Add<ParticleSystem>(item);
		UISprite candy = Sprite(item, "Candy", null, (int)CrashCell - 10);
		candy.gameObject.tag = "Candy";
		Box(candy.gameObject, CrashCell - 10, false);

		// Swipes on the items (their sprite's collider, tag Candy) go to the controller.
		SwipeWithTarget swipe = Child<SwipeWithTarget>(panel, "Swipe");
		hc.swipe = swipe.gameObject;
		swipe.swipeTag = "Candy";
		swipe.layerMask = -1;
		Listen(swipe.swipeEvent, hc, "OnSwapEvent");
		Listen(swipe.swipeMovedEvent, hc, "OnSwapMovedEvent");

		// The engine's steps go to the views, whose animations hand back to the next step.
		GameObject start = At(Go(panel, "GenerationStart"), 0, 1000);
		hc.viewSwap = Child<ViewSwap>(panel, "ViewSwap");
		hc.viewSwap.validSwipeTime = 0.25f;
		hc.traslation = Child<ViewTranslation>(panel, "ViewTranslation");
		hc.traslation.translateTime = 0.3f;
		hc.traslation.generationStart = start;
		hc.generation = Child<ViewGeneration>(panel, "ViewGeneration");
		hc.generation.generationTime = 0.3f;
		hc.generation.generationStart = start;
		ViewDestruction destruction = Child<ViewDestruction>(panel, "ViewDestruction");
		destruction.timeShake = 0.3f;
		destruction.xScaleShake = destruction.yScaleShake = 0.2f;
		ViewHelpSwipe help = Child<ViewHelpSwipe>(panel, "ViewHelpSwipe");
		help.timeScale = 0.5f;
		help.delayScale = 0.5f;
		help.amount = new Vector3(0.2f, 0.2f, 0);
		Listen(hc.swapEvent, hc.viewSwap, "OnSwapEvent");
		Listen(hc.destructionEvent, destruction, "OnDestructionEvent");
		Listen(hc.translationEvent, hc.traslation, "OnTranslationEvent");
		Listen(hc.generationEvent, hc.generation, "OnGenerationEvent");
		Listen(hc.helpSwipeEvent, help, "OnHelpSwipe");
		Listen(hc.endHelpSwipe, help, "OnEndHelpSwipe");
		Listen(hc.viewSwap.endSwapEvent, hc, "OnNextStep");
		Listen(destruction.destructionEvent, hc, "OnNextStep");
		Listen(hc.traslation.translateEvent, hc, "OnNextStep");
		Listen(hc.generation.generationEvent, hc, "OnNextStep");
	}

	void BuildFruitNinja()
	{
		GameFruit = QuestionPanel<PanelQuestionGameFruitNinjaScript>("PanelQuestionGameFruitNinja");
		GameObject panel = GameFruit.gameObject;
		FruitNinjaManager fruit = GameFruit.fruitNinjaManager = Child<FruitNinjaManager>(panel, "FruitNinjaManager");
		Add<UIPanel>(fruit.gameObject);
		Listen(fruit.onCompleteFruitGame = new OnCompleteFruitGame(), GameFruit, "GameComplete");
		Listen(fruit.onErrorFruitGame = new OnErrorFruitGame(), GameFruit, "GameIncomplete");
		TourItemPanels.QuestionGameFruit = panel;
		GameFruit.imageLoading = Child<ImageLoading>(panel, "Image");
		GameFruit.ninjaAtlas = Atlas(panel, "FruitAtlas");
		GameFruit.atlasDefaultTexture = Blank("fruitDefault");
		fruit.lblFruitsToCut = Label(panel, "FruitsToCut");
		fruit.fxSwipe = Child<ParticleSystem>(fruit.gameObject, "FxSwipe");
		fruit.fxCut = Child<ParticleSystem>(fruit.gameObject, "FxCut");

		// The fruit: a sprite thrown from the bottom edge (screen pixels are world units here, so its body
		// is tuned for an arc of about one second up to the upper part of the screen).
		GameObject prefabs = Go(panel, "Prefabs");
		prefabs.SetActive(false);
		GameObject baseFruit = fruit.BaseFruit = Go(prefabs, "Fruit");
		Add<UISprite>(baseFruit).width = 200;
		Add<CircleCollider2D>(baseFruit).radius = 100;
		Rigidbody2D body = Add<Rigidbody2D>(baseFruit);
		body.gravityScale = 560;
		body.mass = 6.3f;
		Fruit f = Add<Fruit>(baseFruit);
		f.spBack = Go(baseFruit, "Back");
		Listen(f.fruitCutEvent, fruit, "FruitCut");
		Listen(f.bombCutEvent, fruit, "BombCut");
	}

	void BuildFrog()
	{
		GameFrog = QuestionPanel<PanelQuestionGameFrogScript>("PanelQuestionGameFrog");
		GameObject panel = GameFrog.gameObject;
		FrogController frog = GameFrog.frogController = Child<FrogController>(panel, "FrogController");
		Listen(frog.winEvent = new WinEvent(), GameFrog, "GameComplete");
		Listen(frog.gameOverEvent = new GameOverEvent(), GameFrog, "GameIncomplete");
		TourItemPanels.QuestionGameFrog = panel;
		Add<FrogWWWScript>(frog.gameObject);
		Add<UIWidget>(frog.gameObject);
		FrogViewController view = Add<FrogViewController>(frog.gameObject);
		Listen(frog.layerUpdateEvent, view, "OnDrawLayer");
		Listen(frog.restartFrogGameEvent, view, "RestartFrogGame");

		// The board: cells of 120 px from its top-left corner, 8 columns wide, centred.
		UIPanel board = view.panelParent = Child<UIPanel>(panel, "Board");
		At(board.gameObject, -4 * FrogCell, 500);
		view.rowSize = view.columnSize = FrogCell;
		view.refWidget = Child<UIWidget>(panel, "Reference");
		view.refWidget.height = 1440;
		view.refSize = new Vector2(1440, 1440);
		view.depth = 1000;
		view.depthDyna = 500;
		view.startIndexFrogColumn = 3;
		view.startIndexFrogRow = 6;

		FrogPlayerScript player = view.frogPlayer = Child<FrogPlayerScript>(board.gameObject, "Frog");
		Add<UISprite>(player.gameObject).spriteName = "frog";
		Add<Collider>(player.gameObject).size = new Vector3(FrogCell * 0.6f, FrogCell * 0.6f, 1);
		// The frog stays on the screen (the mask panel spans it).
		player.frogPanelMask = Child<UIPanel>(panel, "Mask");
		Listen(player.playerDeadEvent, frog, "GameOver");
		Listen(player.playerWinEvent, frog, "Win");
		Listen(frog.restartFrogGameEvent, player, "RestartFrogGame");
		player.gameObject.SetActive(false);
		At(Button(panel, "ButtonUp", player, "MovePlayerUp").gameObject, 0, -650);
		At(Button(panel, "ButtonDown", player, "MovePlayerDown").gameObject, 0, -850);
		At(Button(panel, "ButtonLeft", player, "MovePlayerLeft").gameObject, -200, -750);
		At(Button(panel, "ButtonRight", player, "MovePlayerRight").gameObject, 200, -750);

		GameObject prefabs = Go(panel, "Prefabs");
		prefabs.SetActive(false);
		view.layerPrefab = Go(prefabs, "Layer");
		Add<UIWidget>(view.layerPrefab);
		Add<FrogLayerScript>(view.layerPrefab);
		// A cell (pivot top-left) with its four colliders in ColliderType order, one switched on by its layer:
		// platforms and the goal lie just in front of the frog (the ray at the end of a hop meets them first),
		// water behind them, and obstacles across the frog's own plane (it runs into them).
		GameObject cell = view.spritePrefab = Go(prefabs, "Cell");
		Add<UISprite>(cell);
		FrogSpriteScript script = Add<FrogSpriteScript>(cell);
		float[] depths = { 2, 4, 0, 2 };
		script.colliders = new Collider[4];
		for (int i = 0; i < 4; i++)
		{
			Collider c = script.colliders[i] = cell.AddComponent<Collider>();
			c.center = new Vector3(FrogCell / 2, -FrogCell / 2, depths[i]);
			c.size = new Vector3(FrogCell * 0.9f, FrogCell * 0.9f, 1);
			c.isTrigger = i == 1 || i == 2;
		}
	}
}
