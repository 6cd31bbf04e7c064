/*
 * Builds the home screen, a stack panel on the main stack. It holds the category browser with its
 * own stack of category panels, and the tour list of the chosen platform. Category, platform and
 * tour buttons are templates kept under Prefabs, which the panels clone. Choosing a platform swaps
 * the category header for the platform header. The root categories are filled when the home's
 * entry animation completes. Links to panels set by other Build methods go into a Later action.
 * That action reads those fields when it runs, not while this method runs.
 */
using UnityEngine;

/// <summary>
/// Home: the categories and platforms (a stack of category panels) and the tour list of a platform
/// (PanelHomeScript), jobs 11-14. Questions, summary and survey panels are stacked on HomeStack.
/// </summary>
public partial class Scene
{
	public GameObject PanelHome, PanelCategories, PanelTours, HeaderCategory, HeaderPlatform;
	public PanelStack HomeStack, CategoryStack;
	public CategoryPanelScript CategoryRoot, CategoryTemplate;
	public PanelHomeScript Home;
	public BtBackStackScript BtBack;
	public UIButton ButtonDashboard;
	public UILabel LabelPlatform;
	public BtCategoryScript BtCategoryTemplate;
	public BtPlatformScript BtPlatformTemplate;
	public TourPopulate TourTemplate;
	public DoGainUserScoreScript GainUserScore;

	void BuildHome()
	{
		// The mascot bundle a platform starts from until its own parameters name another.
		Service.PLATFORM_ASSETBUNDLE_URL = Service.serverDevelopmentlURL + "/bundles";
		Service.PLATFORM_ASSETBUNDLE_MASCOTTE = "mascotte_default";
		// The home pushed on the main stack after login; it holds its own stack for questions.
		PanelHome = StackPanel(MainStack.gameObject, "PanelHome");
		// HomeStack is nested inside PanelHome. The categories panel is its root for both the
		// phone and the tablet layout.
		HomeStack = Child<PanelStack>(PanelHome, "HomeStack");
		HomeStack.tableCheckScript = Add<TabletCheckScript>(HomeStack.gameObject);
		PanelCategories = StackPanel(HomeStack.gameObject, "PanelCategories", false);
		// This UIPanel is kept as rootPanel for the PanelBackToRootChangeDepth set up on the tour
		// list.
		UIPanel rootPanel = Add<UIPanel>(PanelCategories);
		HomeStack.rootGameObject = HomeStack.rootGameObjectTablet = PanelCategories;

		GameObject header = Go(PanelCategories, "Header");
		HeaderCategory = Go(header, "HeaderCategory");
		UILabel lblCategory = Label(HeaderCategory, "Title");
		HeaderPlatform = Go(header, "HeaderPlatform");
		LabelPlatform = Label(HeaderPlatform, "Title");
		// The platform header starts inactive and is turned on by platformChangeEvent.
		HeaderPlatform.SetActive(false);
		// The dashboard's panels read what a platform loads (its tours, the score): its button is on the platform's header.
		ButtonDashboard = Button(HeaderPlatform, "ButtonDashboard", null, null, "home", "dashboard");

		CategoryStack = Child<PanelStack>(PanelCategories, "CategoryStack");
		CategoryStack.tableCheckScript = Add<TabletCheckScript>(CategoryStack.gameObject);

		// The back button has two click handlers. CategoryStack pops through RemoveFromStack.
		// BtBackStackScript also gets the click, with both headers and the button's widget and
		// collider.
		UIButton back = Button(header, "ButtonBack", CategoryStack, "RemoveFromStack", "login", "back");
		BtBack = Add<BtBackStackScript>(back.gameObject);
		OnClick(back, BtBack, "OnBackClick");
		BtBack.panelStack = CategoryStack;
		BtBack.widget = back.GetComponent<UIWidget>();
		BtBack.widgetCollider = back.GetComponent<BoxCollider2D>();
		BtBack.spTop = HeaderPlatform;
		BtBack.spTopCategory = HeaderCategory;

		// The button templates a category panel clones into its grid.
		BtCategoryTemplate = Add<BtCategoryScript>(Button(Prefabs, "BtCategory", null, null).gameObject);
		// The category template's own click goes to DoClickCategory. Its label and icon loader are
		// the parts each clone fills.
		OnClick(BtCategoryTemplate.GetComponent<UIButton>(), BtCategoryTemplate, "DoClickCategory");
		BtCategoryTemplate.categoryLabelName = Label(BtCategoryTemplate.gameObject, "Label");
		BtCategoryTemplate.categoryIconImageLoading = Icon(BtCategoryTemplate.gameObject, "Icon");
		BtCategoryTemplate.adsActivePanelsManager = AdsPanels;

		BtPlatformTemplate = Add<BtPlatformScript>(Button(Prefabs, "BtPlatform", null, null).gameObject);
		OnClick(BtPlatformTemplate.GetComponent<UIButton>(), BtPlatformTemplate, "DoClickPlatform");
		// The platform template carries PanelStackParams whose _id is PanelHomeScript.STACK_PARAM,
		// and every clone copies it.
		Add<PanelStackParams>(BtPlatformTemplate.gameObject)._id = PanelHomeScript.STACK_PARAM;
		BtPlatformTemplate.platformLabelName = Label(BtPlatformTemplate.gameObject, "Label");
		BtPlatformTemplate.platformIconImageLoading = Icon(BtPlatformTemplate.gameObject, "Icon");
		BtPlatformTemplate.lblPlatform = LabelPlatform;
		BtPlatformTemplate.bannerDefaultScript = Banner;
		BtPlatformTemplate.adsActivePanelsManager = AdsPanels;
		// Choosing a platform swaps the category header for the platform header.
		Listen(BtPlatformTemplate.platformChangeEvent = new PlatformChangeEvent(), HeaderCategory, "SetActive", false);
		// Both listeners are persistent and carry their bool argument. One platform change
		// therefore hides HeaderCategory and shows HeaderPlatform.
		BtPlatformTemplate.platformChangeEvent.AddPersistentListener(HeaderPlatform, "SetActive", true);

		// CategoryPanel reads BtBack and both button templates, so it must run after they are set.
		// BtBack.categoryPanel can only point to the root once the root exists.
		CategoryRoot = CategoryPanel("PanelCategoryRoot", true);
		CategoryStack.rootGameObject = CategoryStack.rootGameObjectTablet = CategoryRoot.gameObject;
		CategoryTemplate = CategoryPanel("PanelCategory", false);
		// The template stays inactive. Both panels' genericCategoryPanel points to it.
		CategoryTemplate.gameObject.SetActive(false);
		BtBack.categoryPanel = CategoryRoot;
		// The platform radio buttons on the root: the chosen id is kept for the next start (one is checked at load).
		GameObject choice = Go(CategoryRoot.gameObject, "PlatformChoice");
		Word(Label(choice, "Title"), "home", "platform");
		RadioButtonScript radio = Add<RadioButtonScript>(choice);
		UIButton[] radios = new UIButton[3];
		GameObject[] checks = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			// Handler names are built from the index: i 0 gives Radio1, label "1" and
			// OnClickRadioButton1. Each name must match a method on RadioButtonScript. Only the
			// first check starts visible.
			radios[i] = Button(choice, "Radio" + (i + 1), radio, "OnClickRadioButton" + (i + 1));
			Label(radios[i].gameObject, "Label", (i + 1).ToString());
			UISprite check = Child<UISprite>(radios[i].gameObject, "Check");
			check.spriteName = "check";
			checks[i] = check.gameObject;
			checks[i].SetActive(i == 0);
		}
		radio.radioButton1 = radios[0];
		radio.radioButton2 = radios[1];
		radio.radioButton3 = radios[2];
		radio.checkRadioButton1 = checks[0];
		radio.checkRadioButton2 = checks[1];
		radio.checkRadioButton3 = checks[2];
		foreach (CategoryPanelScript c in new[] { CategoryRoot, CategoryTemplate })
		{
			// The root and the template write into the same header title label.
			c.lblCategory = lblCategory;
			c.genericCategoryPanel = CategoryTemplate.gameObject;
		}
		// The inspector's entry point: the root categories are filled when the home has come in.
		Listen(PanelAnchor.FindByName(PanelHome, "animIn").animationComplete, CategoryRoot, "FillRootCategoryPanel");

		// The tour list of the chosen platform.
		PanelTours = StackPanel(CategoryStack.gameObject, "PanelTours");
		Home = Add<PanelHomeScript>(PanelTours);
		// Debug output on the home script is switched off.
		Home.debug = false;
		Home.adsEngineHelper = AdsEngine;
		Home.panelStack = HomeStack;
		Home.panelCategoryStack = CategoryStack;
		Home.btDashboardIcon = ButtonDashboard.gameObject;
		Home.headerPlatform = HeaderPlatform;
		Home.headerCategory = HeaderCategory;
		Home.panelPopUpOverlay = Overlay;
		Home.panelHome = PanelCategories;
		Home.btBack = BtBack;
		Home.tabletCheck = HomeStack.tableCheckScript;
		Home.placeHolderBackground = Blank("placeHolderBackground");
		// When the home stack goes back, this component is given the home stack, the categories'
		// UIPanel and a depth of 10.
		PanelBackToRootChangeDepth toRoot = Add<PanelBackToRootChangeDepth>(PanelTours);
		toRoot.panelStack = HomeStack;
		toRoot.rootPanel = rootPanel;
		toRoot.backToRootDepth = 10;
		Add<PrefabToursScript>(PanelTours);
		GameObject score = Go(PanelTours, "Score");
		Home.tdollars = Label(score, "LabelTDollars");
		Home.points = Label(score, "LabelPoints");
		GameObject levels = Go(PanelTours, "Levels");
		Home.levelBackground = Add<UIWidget>(levels);
		Home.levelsId = Label(levels, "Level");
		Home.levelsIdNext = Label(levels, "LevelNext");
		Home.levelsIdNext2 = Label(levels, "LevelNext2");
		Home.levelsIdNext3 = Label(levels, "LevelNext3");
		Home.backgroundImageLoading = Icon(PanelTours, "Background");
		Listen(Home.backgroundImageLoading.imageLoadingRetrieveSuccessEvent, Home, "SetBackgroundImageSuccess");
		Listen(Home.backgroundImageLoading.imageLoadingRetrieveInvalidEvent, Home, "SetBackgroundImageInvalid");
		Home.foregroundImageLoading = Icon(PanelTours, "Foreground");
		Home.scrollView = Child<UIScrollView>(PanelTours, "ScrollView");
		Home.gridTours = Child<UIGrid>(Home.scrollView.gameObject, "GridTours");
		Home.nguiGridSetCell = Add<NGUIGridSetCellScript>(Home.gridTours.gameObject);
		Add<NGUIUpdateAnchor>(Home.gridTours.gameObject);
		Home.cockadeMessage = Add<MessageRandomHomeScript>(Label(PanelTours, "Message").gameObject);
		Home.cockadeMessage.wordSelector = Word(Home.cockadeMessage.GetComponent<UILabel>(), "home_messages", "message_0");
		// Unlike the instant-win error label, which uses Enable, this word selector uses Update.
		Home.cockadeMessage.wordSelector.updateMethod = WordSelector.UpdateMethod.Update;
		GainUserScore = Add<DoGainUserScoreScript>(PanelTours);
		// GainUserScore and Home point at each other.
		GainUserScore.panelHome = Home;
		Home.doGainUserScore = GainUserScore;
		foreach (CategoryPanelScript c in new[] { CategoryRoot, CategoryTemplate })
		{
			// Every category panel, root or clone, leads to the same tour list panel.
			c.platformToursPanel = PanelTours;
		}
		// The platform template is also pointed at the tour list, so every platform clone opens
		// it.
		BtPlatformTemplate.platformPanelHome = PanelTours;

		// One cell of the tour list, cloned per tour or survey pack.
		UIButton tourButton = Button(Prefabs, "TourItem", null, null);
		// Unity rejects a tag that is not defined in the project's tag list, so TourItemHome must
		// exist there.
		tourButton.gameObject.tag = "TourItemHome";
		TourTemplate = Add<TourPopulate>(tourButton.gameObject);
		OnClick(tourButton, TourTemplate, "OnClickTour");
		TourTemplate.panelHomeScript = Home;
		TourTemplate.lblNameTour = Label(tourButton.gameObject, "LabelName");
		// The tour name's font size is tied to the button's own widget through refWidget.
		Add<NGUILabelSetFontSizeScript>(TourTemplate.lblNameTour.gameObject).refWidget = TourTemplate.GetComponent<UIWidget>();
		TourTemplate.lblPriceTour = Label(tourButton.gameObject, "LabelPrice");
		TourTemplate.lblPriceBonusTour = Label(tourButton.gameObject, "LabelBonus");
		Word(TourTemplate.lblPriceBonusTour, "home", "bonus");
		TourTemplate.labelBackground = Child<UISprite>(tourButton.gameObject, "LabelBackground");
		TourTemplate.tourIcon = Icon(tourButton.gameObject, "Icon");
		Listen(TourTemplate.tourIcon.imageLoadingRetrieveSuccessEvent, TourTemplate, "SetTourIconLoaded");
		TourTemplate.tourSprite = Child<UISprite>(tourButton.gameObject, "Sprite");
		TourTemplate.spTourIconSelected = Go(tourButton.gameObject, "IconSelected");
		TourTemplate.imageLoading = Add<ImageLoading>(Go(tourButton.gameObject, "BackgroundImage"));
		TourTemplate.imageLoading.useTween = false;
		Listen(TourTemplate.imageLoading.imageLoadingRetrieveSuccessEvent, TourTemplate, "OnBackgroundTexture");
		// Three state colours: white by default, green when purchased, and mid grey at full alpha
		// when completed.
		TourTemplate.colorDefault = Color.white;
		TourTemplate.colorPurchased = Color.green;
		TourTemplate.colorCompleted = new Color(0.5f, 0.5f, 0.5f, 1f);
		Home.prefabTours = tourButton.gameObject;
		// EmptyChildBottom is a bare widget under Prefabs, held by Home.
		Home.emptyChildBottom = Go(Prefabs, "EmptyChildBottom");
		Add<UIWidget>(Home.emptyChildBottom);

		// The lambda reads PanelDashboard, PanelInstantWin and the other panel fields when Later
		// runs it. Those fields need only be set by then, not at this point.
		Later.Add(() =>
		{
			Home.panelDashboard = PanelDashboard;
			Home.panelInstantWin = PanelInstantWin;
			Home.panelPromoCode = PanelPromoCode;
			Home.panelRequestVoucher = PanelRequestVoucher;
			Home.panelSurveyGeneric = PanelSurveyGeneric;
			Home.panelSummaryQuestions = PanelSummaryQuestions;
			Home.panelInfoInstantWin = PanelInfoInstantWin;
			TourTemplate.popUpEarnsTDollarsScript = PopUps.popupEarnsTdollars;
			AdsEngine.panelHomeScript = Home;
			AdsSponsor.panelHome = PanelHome;
			// The screens with the server's banners and interstitials, first match first: the slot (over home), a question, the tour list.
			AdsPanels.panelDashboard = Dashboard;
			AdsPanels.panelsWithBanner.Add(new AdsActivePanelsManager.BannerViewType(AdsActivePanelsManager.VIEW_INSTANT_WIN_BANNER, PanelInstantWin, null, false));
			// Only the question entry names a string, "panelquestion", and passes true. The other
			// four pass null and false.
			AdsPanels.panelsWithBanner.Add(new AdsActivePanelsManager.BannerViewType(AdsActivePanelsManager.VIEW_QUESTION_BANNER, HomeStack.gameObject, "panelquestion", true));
			AdsPanels.panelsWithBanner.Add(new AdsActivePanelsManager.BannerViewType(AdsActivePanelsManager.VIEW_HOME_BANNER, PanelTours, null, false));
			AdsPanels.panelsWithInterstitial.Add(new AdsActivePanelsManager.BannerViewType(AdsActivePanelsManager.VIEW_INSTANT_WIN_INTERSTITIAL, PanelInstantWin, null, false));
			AdsPanels.panelsWithInterstitial.Add(new AdsActivePanelsManager.BannerViewType(AdsActivePanelsManager.VIEW_HOME_INTERSTITIAL, PanelTours, null, false));
		});
	}

	/// <summary>A category level: a stack panel with the grid its buttons are cloned into.</summary>
	CategoryPanelScript CategoryPanel(string name, bool isRoot)
	{
		// Every level, root or template, is a stack panel on CategoryStack. categoryPanelStack and
		// panelCategoryStack both hold that same stack.
		GameObject panel = StackPanel(CategoryStack.gameObject, name, false);
		CategoryPanelScript c = Add<CategoryPanelScript>(panel);
		c.isRoot = isRoot;
		c.categoryPanelStack = CategoryStack;
		c.panelCategoryStack = CategoryStack;
		c.panelPopUpOverlay = Overlay;
		c.panelCloud = Clouds.gameObject;
		c.btBack = BtBack;
		c.btCategory = BtCategoryTemplate.GetComponent<UIWidget>();
		c.btPlatform = BtPlatformTemplate.GetComponent<UIWidget>();
		c.backgroundTexture = Child<UITexture>(panel, "Background");
		// Each panel gets its own background and foreground texture from Blank, under separate
		// names.
		c.backgroundTexture2d = Blank("categoryBackground");
		c.foregroundTexture = Child<UITexture>(panel, "Foreground");
		c.foregroundTexture2d = Blank("categoryForeground");
		c.categoriesGrid = Child<UIGrid>(panel, "Grid");
		c.nguiGridSetCell = Add<NGUIGridSetCellScript>(c.categoriesGrid.gameObject);
		return c;
	}

	/// <summary>An image that ImageLoading fills from the server (a texture widget).</summary>
	public static ImageLoading Icon(GameObject parent, string name)
	{
		GameObject go = Go(parent, name);
		// The UITexture is added before ImageLoading. Callers wire the returned loader's success
		// and invalid events.
		Add<UITexture>(go);
		return Add<ImageLoading>(go);
	}
}
