/*
 * Builds the sign-in flow on the main stack: intro, tutorial, login form, recover password, the
 * begin-registration panel, a chain of initial survey panels and the registration form. Panels
 * move forward through PanelStackButtonScript objects whose gameObjectToAdd names the next panel.
 * They move back through MainStack.RemoveFromStack. Each form pairs an InvalidInput, fired by a
 * new event stored on the form's script, with a disabled shake tween from Shake. Links to the home
 * go into a Later action, which reads PanelHome and Home (set by BuildHome) when it runs.
 */
using UnityEngine;

/// <summary>Entry and account: intro, tutorial, login, recover password, initial survey and registration (jobs 1-10).</summary>
public partial class Scene
{
	public GameObject PanelIntro, PanelTutorial, PanelLogin, PanelRecoverPassword, PanelBeginRegister, PanelRegister;
	public BtLoginScript Login;
	public FacebookLogin FacebookLogin;
	public BtBeginRegister BeginRegister;
	public BtRegisterScript Register;
	public PanelRecoverPasswordScript RecoverPassword;
	public PanelInitialSurveyScript[] InitialSurveys = new PanelInitialSurveyScript[NorvoTorCache.numberOfInitialSurvey];
	public InvalidInput LoginInvalid;

	void BuildLogin()
	{
		GameObject main = MainStack.gameObject;

		// The intro "play" screen: the stack's own root, kept by SetRootGame. Play goes on to the login
		// panel for a saved login, else to the tutorial.
		PanelIntro = StackPanel(main, "PanelIntro", false);
		// The intro is the main stack's root for both the phone and the tablet layout.
		MainStack.rootGameObject = MainStack.rootGameObjectTablet = PanelIntro;
		Word(Label(PanelIntro, "Title"), "common", "app_title");
		UIButton play = Button(PanelIntro, "ButtonPlay", null, null, "tutorial", "play");
		BtPlayIntroScript intro = Add<BtPlayIntroScript>(play.gameObject);
		// IsLogged chooses between the two child stack buttons, ToTutorial and ToLogin. Both
		// target MainStack.
		OnClick(play, intro, "IsLogged");
		intro.cloudOrchestrator = Clouds;
		intro.panelTutorial = Child<PanelStackButtonScript>(PanelIntro, "ToTutorial");
		intro.panelLogin = Child<PanelStackButtonScript>(PanelIntro, "ToLogin");
		intro.panelTutorial.panelStack = intro.panelLogin.panelStack = MainStack;

		PanelTutorial = StackPanel(main, "PanelTutorial");
		// Each target is set once its panel exists: the tutorial here, and the login after
		// PanelLogin is made.
		intro.panelTutorial.gameObjectToAdd = PanelTutorial;
		BackAndroid.panelTutorial = PanelTutorial;
		Word(Label(PanelTutorial, "Title"), "tutorial", "title");
		// Three pages, with word keys page_1 to page_3.
		for (int i = 1; i <= 3; i++)
		{
			Word(Label(PanelTutorial, "Page" + i), "tutorial", "page_" + i);
		}
		GoToPanelLoginScript toLogin = Add<GoToPanelLoginScript>(PanelTutorial);
		toLogin.panelStack = MainStack;
		Button(PanelTutorial, "ButtonStart", toLogin, "AddToStack", "tutorial", "start");
		// Back leaves a tutorial reviewed over the login panel (Android back is ignored on the tutorial).
		Button(PanelTutorial, "ButtonBack", MainStack, "RemoveFromStack", "login", "back");

		PanelLogin = StackPanel(main, "PanelLogin", false);
		toLogin.loginPanel = intro.panelLogin.gameObjectToAdd = PanelLogin;
		Word(Label(PanelLogin, "Title"), "common", "app_title");
		// Service.labelVersion is static, so Service reaches the version label on this panel
		// directly.
		Service.labelVersion = Label(PanelLogin, "LabelVersion");
		GameObject form = Go(PanelLogin, "Form");
		Add<UIWidget>(form);
		LoginInvalid = Add<InvalidInput>(form);
		// The shake tween sits on the same form object as LoginInvalid, which plays it.
		Shake(form);
		UIInput username = Input(form, "InputUsername", "login", "username");
		UIInput password = Input(form, "InputPassword", "login", "password");

		UIButtonExt buttonLogin = Button<UIButtonExt>(PanelLogin, "ButtonLogin", null, null, "login", "login");
		Login = Add<BtLoginScript>(buttonLogin.gameObject);
		OnClick(buttonLogin, Login, "OnLoginClick");
		Login.buttonLogin = buttonLogin;
		Login.inputUsername = username;
		Login.inputPassword = password;
		Login.panelStack = MainStack;
		Login.isDebug = false;
		// The event is created, stored on Login and bound to the form's InvalidInput in one call.
		Listen(Login.invalidInputLogin = new InvalidInputLogin(), LoginInvalid, "PlayAnimationInvalid");
		// Blocks the form while a saved login runs.
		GameObject block = Go(PanelLogin, "BlockPanel");
		Add<UIWidget>(block);
		// Login keeps this collider so it can block or free the form around a saved login.
		Login.colliderBlockPanel = Add<BoxCollider2D>(block);
		// The saved credentials are tried when the login panel has come in over the intro or the tutorial.
		Listen(PanelAnchor.FindByName(PanelLogin, "animIn").animationComplete, Login, "AutoLogin");

		UIButton facebook = Button(PanelLogin, "ButtonFacebook", null, null, "login", "facebook");
		FacebookLogin = Add<FacebookLogin>(facebook.gameObject);
		OnClick(facebook, FacebookLogin, "OnFacebookLoginClick");
		FacebookLogin.panelStack = MainStack;
		// Login holds the Facebook login as well. fbNext, on the same button, gets
		// PanelBeginRegister as its target further down, the panel a new Facebook user reaches.
		Login.facebookLogin = FacebookLogin;
		PanelStackButtonScript fbNext = Add<PanelStackButtonScript>(facebook.gameObject);
		fbNext.panelStack = MainStack;

		// Sign up (and a new Facebook user) first comes to a panel that starts the initial survey.
		PanelBeginRegister = StackPanel(main, "PanelBeginRegister");
		Word(Label(PanelBeginRegister, "Title"), "pageRegistration", "begin_title");
		UIButton beginRegister = Button(PanelBeginRegister, "ButtonBegin", null, null, "pageRegistration", "begin");
		BeginRegister = Add<BtBeginRegister>(beginRegister.gameObject);
		OnClick(beginRegister, BeginRegister, "GetInitialSurveys");
		BeginRegister.panelStack = MainStack;
		BeginRegister.buttonBackBeginRegister = Button(PanelBeginRegister, "ButtonBack", MainStack, "RemoveFromStack", "login", "back");
		// The register button is made on the login panel, and its click pushes PanelBeginRegister
		// onto MainStack.
		PanelStackButtonScript toRegister = Add<PanelStackButtonScript>(Button(PanelLogin, "ButtonRegister", null, null, "login", "register").gameObject);
		toRegister.panelStack = MainStack;
		toRegister.gameObjectToAdd = PanelBeginRegister;
		OnClick(toRegister.GetComponent<UIButton>(), toRegister, "AddToStack");
		fbNext.gameObjectToAdd = PanelBeginRegister;

		// Recover password: a panel pushed from the login form.
		PanelRecoverPassword = StackPanel(main, "PanelRecoverPassword");
		RecoverPassword = Add<PanelRecoverPasswordScript>(PanelRecoverPassword);
		// This stack button is on the recover panel and targets that same panel.
		PanelStackButtonScript recoverPush = Add<PanelStackButtonScript>(PanelRecoverPassword);
		recoverPush.panelStack = MainStack;
		recoverPush.gameObjectToAdd = PanelRecoverPassword;
		Word(Label(PanelRecoverPassword, "Title"), "login", "recover_password");
		GameObject recoverForm = Go(PanelRecoverPassword, "Form");
		RecoverPassword.inputEmail = Input(recoverForm, "InputEmail", "login", "email");
		Listen(RecoverPassword.invalidInputLogin = new InvalidInputLogin(), Add<InvalidInput>(recoverForm), "PlayAnimationInvalid");
		Shake(recoverForm);
		Button(PanelRecoverPassword, "ButtonSend", RecoverPassword, "DoClickRecoveryPassword", "login", "send");
		RecoverPassword.btBack = Button(PanelRecoverPassword, "ButtonBack", RecoverPassword, "TogglePanel", "login", "back");
		// The login's recover button and the panel's own back button both call TogglePanel,
		// opening and closing the same panel.
		UIButton recover = Button(PanelLogin, "ButtonRecoverPassword", RecoverPassword, "TogglePanel", "login", "recover_password");
		Login.btRecoverPassword = recover.GetComponent<UIWidget>();

		// Registration step 1: the initial survey, one panel per question. An answer leads to the
		// next question; the last one goes on with GoToNextPanel (home for a Facebook user, else the form).
		for (int i = 0; i < InitialSurveys.Length; i++)
		{
			GameObject panel = StackPanel(main, "PanelInitialSurvey" + (i + 1));
			PanelInitialSurveyScript survey = Add<PanelInitialSurveyScript>(panel);
			PanelStackButtonScript next = Add<PanelStackButtonScript>(panel);
			next.panelStack = MainStack;
			InitialSurveys[i] = survey;
			survey.btLoginScript = Login;
			survey.facebookLogin = FacebookLogin;
			survey.title = Label(panel, "Title");
			survey.lblQuestions = new UILabel[4];
			survey.answers = new AddPlayerPref[4];
			for (int a = 0; a < 4; a++)
			{
				UIButton answer = Button(panel, "ButtonAnswer" + (a + 1), null, null);
				survey.answers[a] = Add<AddPlayerPref>(answer.gameObject);
				survey.answers[a].isDebug = false;
				// SetPlayerPrefs is registered before the navigation handler on every answer. An
				// answer is stored first, then the flow moves on.
				OnClick(answer, survey.answers[a], "SetPlayerPrefs");
				// Every survey but the last pushes its successor. The last one's answers call
				// GoToNextPanel instead.
				if (i < InitialSurveys.Length - 1)
				{
					OnClick(answer, next, "AddToStack");
				}
				else
				{
					OnClick(answer, survey, "GoToNextPanel");
				}
				survey.lblQuestions[a] = Label(answer.gameObject, "Label");
			}
			Button(panel, "ButtonBack", MainStack, "RemoveFromStack", "login", "back");
			if (i > 0)
			{
				// Panel i is created before panel i - 1's target can name it, so the chain is
				// linked one step back.
				PanelStackButtonScript previous = InitialSurveys[i - 1].GetComponent<PanelStackButtonScript>();
				previous.gameObjectToAdd = panel;
			}
		}
		BeginRegister.listPanelSurveyScript = InitialSurveys;
		// This reads InitialSurveys[0], so at least one initial survey is required.
		BeginRegister.firstPanelSurvey = PanelAnchor.FindByName(InitialSurveys[0].gameObject, "animIn");

		// Registration step 2: the form.
		PanelRegister = StackPanel(main, "PanelRegister");
		// The last survey's stack button targets the registration form.
		InitialSurveys[InitialSurveys.Length - 1].GetComponent<PanelStackButtonScript>().gameObjectToAdd = PanelRegister;
		UIButton registerButton = Button(PanelRegister, "ButtonRegister", null, null, "pageRegistration", "register");
		Register = Add<BtRegisterScript>(registerButton.gameObject);
		OnClick(registerButton, Register, "OnRegisterClick");
		Register.panelStack = MainStack;
		Register.btLoginScript = Login;
		Register.isDebug = false;
		Register.panelAnchor = PanelAnchor.FindByName(PanelRegister, "animIn");
		// Tapping the title four times reveals the promo-code field.
		Word(Label(PanelRegister, "Title"), "pageRegistration", "title");
		// Title is looked up with transform.Find, so the Label call above must already have made a
		// child with that name.
		Add<BoxCollider2D>(PanelRegister.transform.Find("Title").gameObject);
		OnClick(Add<UIButton>(PanelRegister.transform.Find("Title").gameObject), Register, "SetBtActiveRedeemCode");
		GameObject registerForm = Go(PanelRegister, "Form");
		Register.inputName = Input(registerForm, "InputName", "pageRegistration", "name");
		Register.inputSurname = Input(registerForm, "InputSurname", "pageRegistration", "surname");
		Register.inputBirthDate = Input(registerForm, "InputBirthDate", "pageRegistration", "birthDate");
		Register.inputCity = Input(registerForm, "InputCity", "pageRegistration", "city");
		Register.inputEmail = Input(registerForm, "InputEmail", "pageRegistration", "email");
		Register.inputUsername = Input(registerForm, "InputUsername", "pageRegistration", "username");
		Register.inputPassword = Input(registerForm, "InputPassword", "pageRegistration", "password");
		Register.redeemCode = Input(registerForm, "InputPromoCode", "pageRegistration", "promoCode");
		Register.txtPromoCode = Register.redeemCode.gameObject;
		// The promo-code field starts untappable and invisible, with its collider off and its
		// sprite alpha at 0.
		Register.txtPromoCode.GetComponent<BoxCollider2D>().enabled = false;
		Register.txtPromoCode.GetComponent<UISprite>().alpha = 0f;
		// The terms box starts ticked, as BtRegisterScript does.
		UIToggle terms = Toggle(registerForm, "CheckTerms", Register, "CheckTerms", "pageRegistration", "terms");
		// Set(true, false) ticks the box without notifying its listeners, so CheckTerms does not
		// run at build time.
		terms.Set(true, false);
		Register.boxCheckTerms = terms.GetComponent<UISprite>();
		Listen(Register.invalidInputRegister = new InvalidInputRegister(), Add<InvalidInput>(registerForm), "PlayAnimationInvalid");
		Shake(registerForm);
		Button(PanelRegister, "ButtonBack", MainStack, "RemoveFromStack", "login", "back");

		Later.Add(() =>
		{
			Login.panelHome = PanelHome;
			FacebookLogin.panelHome = PanelHome;
			FacebookLogin.panelHomeScript = Home;
			Register.panelHomeScript = Home;
		});
	}

	/// <summary>The shake InvalidInput plays: an iTweenEvent that starts when enabled.</summary>
	static void Shake(GameObject go)
	{
		// The tween is a PunchScale of 0.1 on x and y, with z left at 0, over 0.3 seconds. It is
		// switched off so it stays still until enabled.
		iTweenEvent shake = Add<iTweenEvent>(go);
		shake.tweenName = "invalid";
		shake.type = iTweenEvent.TweenType.PunchScale;
		shake.playAutomatically = true;
		shake.values = iTween.Hash("amount", new Vector3(0.1f, 0.1f, 0f), "time", 0.3f);
		shake.enabled = false;
	}
}
