/*
 * Builds the tour pop-ups, the summary panel and the three question panel templates, then hands
 * the templates and the ads object to TourItemPanels. Each pop-up is made by Popup, given its
 * labels and buttons, and stored on PopUps; the two wrong-answer pop-ups share AnswerWrong.
 * QuestionPanel builds the parts every question type shares and switches the template off.
 * BuildQuestions adds each type's own parts after QuestionPanel returns, which works on the
 * inactive object. The earn-life pop-up is linked through Later because it is read only when Later
 * runs.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// Tours and questions (jobs 15-27): the pop-ups around a tour, the question panel templates that
/// TourItemPanelTypes clones onto HomeStack, and the summary.
/// </summary>
public partial class Scene
{
	/// <summary>
	/// These are set only in BuildQuestions and stay null until it runs.
	/// </summary>
	public GameObject PanelSummaryQuestions;
	public PanelSummaryQuestionsScript Summary;
	public PanelQuestionTextMultipleAnswerScript QuestionTextMultipleAnswer;
	public PanelQuestionImageMultipleTextScript QuestionImageMultipleText;
	public PanelQuestionTextMultipleImageScript QuestionTextMultipleImage;
	public GameObject QuestionAds;

	void BuildQuestions()
	{
		PopupIntroScript intro = Popup<PopupIntroScript>("PopupIntro");
		intro.lblNumerOfQuestion = Label(intro.gameObject, "NumberOfQuestion");
		// The begin button's caption WordSelector is looked up by the child name "Label". If that
		// child is missing, Find returns null and the GetComponent call throws.
		intro.lblBeginWordSelector = Button(intro.gameObject, "ButtonBegin", intro, "OnBeginClick", "popup_intro", "begin").transform.Find("Label").GetComponent<WordSelector>();
		Button(intro.gameObject, "ButtonClose", intro, "DoClosePopUp", "popup", "close");
		PopUps.popupIntro = intro;

		PopupBeginTourScript begin = Popup<PopupBeginTourScript>("PopupBeginTour");
		begin.lblMessageYouSpend = Label(begin.gameObject, "Message");
		Button(begin.gameObject, "ButtonConfirm", begin, "OnClickConfirm", "popup_begin_play", "confirm");
		// The skip button is kept as a GameObject so the script can show or hide it.
		begin.btSkipTour = Button(begin.gameObject, "ButtonSkip", begin, "OnClickSkip", "popup_begin_play", "skip").gameObject;
		Button(begin.gameObject, "ButtonClose", begin, "DoClosePopUp", "popup", "close");
		PopUps.popupBeginTourScript = begin;

		PopUpSkipTourScript skip = Popup<PopUpSkipTourScript>("PopupSkipTour");
		skip.lblMessage = Label(skip.gameObject, "Message");
		skip.panelHome = Home;
		Button(skip.gameObject, "ButtonSkip", skip, "OnClickSkipTour", "popup", "yes");
		Button(skip.gameObject, "ButtonClose", skip, "DoClosePopUp", "popup", "no");
		PopUps.popUpSkipTourScript = skip;

		PopupLockScript locked = Popup<PopupLockScript>("PopupLockedTour");
		// The locked pop-up's message is a fixed error caption, so its script has no label field.
		Word(Label(locked.gameObject, "Message"), "errors", "error_112");
		Button(locked.gameObject, "ButtonClose", locked, "DoClosePopUp", "popup", "close");
		PopUps.popupLockedTour = locked;

		PopupAnswerCorrectScript correct = Popup<PopupAnswerCorrectScript>("PopupAnswerCorrect");
		// Its content panel, which Visible hides and shows.
		correct.popupAnswerCorrectUIPanel = Child<UIPanel>(correct.gameObject, "Panel");
		// Info and the next button are placed under this content panel, so hiding the UIPanel
		// hides them as well.
		GameObject content = correct.popupAnswerCorrectUIPanel.gameObject;
		correct.lblInfo = Label(content, "Info");
		Button(content, "ButtonNext", correct, "OnNextClick", "popup", "next");
		PopUps.popupAnswerCorrect = correct;

		// The two calls differ only in the script type and the title key.
		PopUps.popupAnswerWrong = AnswerWrong<PopupAnswerWrongScript>("PopupAnswerWrong", "answerWrong");
		PopUps.popupAnswerTimeout = AnswerWrong<PopupAnswerTimeoutScript>("PopupAnswerTimeout", "answerTimeout");

		// The summary, switched on and off by its own TogglePanel; a first tap jumps the counters, the second goes home.
		PanelSummaryQuestions = Go(UIRoot, "PanelSummaryQuestions");
		Add<UIWidget>(PanelSummaryQuestions);
		Summary = Add<PanelSummaryQuestionsScript>(PanelSummaryQuestions);
		Summary.panelHome = Home;
		Summary.placeholderBadgeTour = Blank("placeholderBadgeTour");
		Word(Label(PanelSummaryQuestions, "TitleTDollars"), "common", "dollars");
		Summary.lblTDollars = Label(PanelSummaryQuestions, "TDollars");
		Word(Label(PanelSummaryQuestions, "TitlePoints"), "common", "points");
		Summary.lblPoints = Label(PanelSummaryQuestions, "Points");
		Summary.lblBadge = Label(PanelSummaryQuestions, "Badge");
		Summary.lblBadgePointsCredits = Label(PanelSummaryQuestions, "BadgeBonus");
		Summary.iconBadgeImageLoading = Icon(PanelSummaryQuestions, "BadgeIcon");
		Button(PanelSummaryQuestions, "ButtonContinue", Summary, "StopUpdateCounter", "popup", "next");
		// The summary is switched off only after all of its parts are built, so it starts hidden.
		PanelSummaryQuestions.SetActive(false);
		PopUps.panelSummaryScript = Summary;

		QuestionTextMultipleAnswer = QuestionPanel<PanelQuestionTextMultipleAnswerScript>("PanelQuestionTextMultipleAnswer");
		PanelQuestionTextMultipleAnswerScript text = QuestionTextMultipleAnswer;
		text.backgroundImage = Child<UITexture>(text.gameObject, "Background");
		text.gridAnswers = Child<UIGrid>(text.gameObject, "Grid");
		text.spHandScroll = Go(text.gameObject, "HandScroll");
		// The single-tap variant answers at once. The check variant toggles, and the confirm
		// button below handles the choice.
		text.btAnswerSingle = AnswerButton(text.gameObject, "BtAnswer", false).gameObject;
		text.btAnswerCheck = AnswerButton(text.gameObject, "BtAnswerCheck", true).gameObject;
		// The button is built with no target or handler, and its click is then wired to a
		// BtConfirmAnswerScript of its own.
		UIButton confirm = Button(text.gameObject, "ButtonConfirm", null, null, "popup", "confirm");
		OnClick(confirm, Add<BtConfirmAnswerScript>(confirm.gameObject), "OnClickConfirmAnswer");
		Tween(confirm.gameObject, "press", 0.2f, null, null);
		text.btConfirm = confirm.gameObject;

		QuestionImageMultipleText = QuestionPanel<PanelQuestionImageMultipleTextScript>("PanelQuestionImageMultipleText");
		PanelQuestionImageMultipleTextScript image = QuestionImageMultipleText;
		image.backgroundImage = Child<UITexture>(image.gameObject, "Background");
		image.tourItemImage = Icon(image.gameObject, "Image");
		// The image's load success and failure go to the panel, each through its own handler.
		Listen(image.tourItemImage.imageLoadingRetrieveSuccessEvent, image, "ImageLoaded");
		Listen(image.tourItemImage.imageLoadingRetrieveInvalidEvent, image, "ImageNotLoaded");
		image.lblAuthor = Label(image.gameObject, "Author");
		image.gridAnswers = Child<UIGrid>(image.gameObject, "Grid");
		image.spHandScroll = Go(image.gameObject, "HandScroll");
		image.btAnswer = AnswerButton(image.gameObject, "BtAnswer", false).gameObject;

		QuestionTextMultipleImage = QuestionPanel<PanelQuestionTextMultipleImageScript>("PanelQuestionTextMultipleImage");
		PanelQuestionTextMultipleImageScript images = QuestionTextMultipleImage;
		images.backgroundImage = Child<UITexture>(images.gameObject, "Background");
		images.gridAnswers = Child<UIGrid>(images.gameObject, "Grid");
		images.spHandScroll = Go(images.gameObject, "HandScroll");
		// The image answer template carries a UITexture and an ImageLoading, and each image's load
		// result is reported back to the panel.
		UIButton answerImage = Button(images.gameObject, "BtAnswerImage", null, null);
		OnClick(answerImage, Add<BtAnswerClickScript>(answerImage.gameObject), "ClickAnswer");
		Add<UITexture>(answerImage.gameObject);
		ImageLoading answerImageLoading = Add<ImageLoading>(answerImage.gameObject);
		Listen(answerImageLoading.imageLoadingRetrieveSuccessEvent, images, "CompleteImageLoading");
		Listen(answerImageLoading.imageLoadingRetrieveInvalidEvent, images, "NotCompleteImageLoading");
		images.btAnswerImage = answerImage.gameObject;

		// Only the template GameObjects are handed over, not their scripts.
		TourItemPanels.QuestionTextMultipleAnswer = QuestionTextMultipleAnswer.gameObject;
		TourItemPanels.QuestionImageMultipleText = QuestionImageMultipleText.gameObject;
		TourItemPanels.QuestionTextMultipleImage = QuestionTextMultipleImage.gameObject;
		// Ad and sponsor items are not stacked: the ads object is sent ShowAdsInterstitial.
		QuestionAds = AdsEngine.gameObject;
		TourItemPanels.QuestionAds = QuestionAds;
	}

	/// <summary>
	/// An answer button template: a tap answers (ClickAnswer), or with a check box flips it (Toggle);
	/// its number and text labels, the answer label being a button too.
	/// </summary>
	static BtAnswerScript AnswerButton(GameObject panel, string name, bool check)
	{
		UIButton button = Button(panel, name, null, null);
		BtAnswerScript bt = Add<BtAnswerScript>(button.gameObject);
		// The handler is picked once and used for both the button and its text label, so a tap on
		// either does the same thing.
		string method = check ? "Toggle" : "ClickAnswer";
		OnClick(button, bt, method);
		bt.lblNumber = Label(button.gameObject, "Number");
		bt.lblAnswer = Label(button.gameObject, "Label");
		OnClick(Add<UIButton>(bt.lblAnswer.gameObject), bt, method);
		bt.toggle = Child<UIToggle>(button.gameObject, "Check");
		bt.toggle.activeSprite = Child<UISprite>(bt.toggle.gameObject, "Tick");
		// The tick starts fully transparent, and the check box is active only on the check
		// variant.
		bt.toggle.activeSprite.alpha = 0f;
		bt.toggle.gameObject.SetActive(check);
		return bt;
	}

	/// <summary>
	/// The constraint lets the timeout pop-up, a PopupAnswerWrongScript type, share this builder.
	/// </summary>
	T AnswerWrong<T>(string name, string field) where T : PopupAnswerWrongScript
	{
		T wrong = Popup<T>(name);
		Word(Label(wrong.gameObject, "Title"), "pagePopUp", field);
		wrong.gridLifes = Child<UIGrid>(wrong.gameObject, "Lives");
		Add<UIWidget>(wrong.gridLifes.gameObject);
		wrong.planeLife = Go(wrong.gameObject, "Life");
		Child<UISprite>(wrong.planeLife, "Sprite");
		wrong.btRetry = Button(wrong.gameObject, "ButtonRetry", wrong, "OnRetryClick", "popup", "retry");
		wrong.btEarnLives = Button(wrong.gameObject, "ButtonEarnLives", wrong, "OnEarnLivesClick", "popup", "earn_lives");
		// In place of the earn button when no lives are left to gain.
		wrong.lblNoEarnLives = Word(Label(wrong.gameObject, "NoEarnLives"), "pagePopUp", "noEarnLives").GetComponent<UILabel>();
		Button(wrong.gameObject, "ButtonClose", wrong, "DoClosePopUp", "popup", "close");
		// The closure reads PopUps.popupEarnsLife when Later runs, not now.
		Later.Add(() => wrong.popupEarnLife = PopUps.popupEarnsLife);
		return wrong;
	}

	/// <summary>
	/// A question or mini-game panel template on HomeStack (switched off: it is cloned per tour item),
	/// with the parts every AbstractPanelQuestion uses; the panel's OnPanelAnimationInComplete, if it
	/// has one, is called when its animIn ends.
	/// </summary>
	public T QuestionPanel<T>(string name) where T : AbstractPanelQuestion
	{
		GameObject panel = StackPanel(HomeStack.gameObject, name, false);
		Add<UIPanel>(panel);
		T q = Add<T>(panel);
		// isPrefab marks this instance as the template.
		q.isPrefab = true;
		q.panelHomeScript = Home;
		q.adsEngineHelper = AdsEngine;
		q.tourTitle = Label(panel, "TourTitle");
		q.lblQuestion = Label(panel, "Question");
		q.lblNumber = Label(panel, "Number");
		q.RobotTime = Go(panel, "RobotTime");
		q.watchGameObject = Go(panel, "Watch");
		q.timeScript = Child<TimeScript>(panel, "Time");
		q.timeScript.timeBar = Child<UISlider>(q.timeScript.gameObject, "Bar");
		q.gridLifes = Child<UIGrid>(panel, "Lives");
		Add<UIWidget>(q.gridLifes.gameObject);
		q.planeLife = Go(panel, "Life");
		Child<UISprite>(q.planeLife, "Sprite");
		// GetMethod with Instance and Public also finds inherited public methods. If T has no
		// OnPanelAnimationInComplete, no listener is added, so no delegate ever names a method the
		// type lacks.
		if (typeof(T).GetMethod("OnPanelAnimationInComplete", BindingFlags.Instance | BindingFlags.Public) != null)
		{
			Listen(PanelAnchor.FindByName(panel, "animIn").animationComplete, q, "OnPanelAnimationInComplete");
		}
		// The template is switched off last, after every part has been attached.
		panel.SetActive(false);
		return q;
	}
}
