/*
 * Drives the entry and account screens end to end: each test opens its own GameFixture in a using
 * block and acts through its Commands, which click, type and wait on hierarchy paths. Show returns
 * a text dump of the scene in which '# path' lines name the open panels, the one in front first,
 * and widget lines read 'path  kind "text"'. Results are checked on that dump, on PlayerPrefs and
 * on the fixture's server state, whose account objects change as the game's requests land. Panels
 * slide in and out, so steps are spaced by Wait or guarded by WaitUntil before the next click.
 */
using UnityEngine;
using Xunit;

/// <summary>Entry and account (issue 8, jobs 1-10): intro, tutorial, log in and out, Facebook, recover, survey, register.</summary>
public class AccountTests
{
	/// <summary>
	/// Hierarchy paths end in a slash so a child's name can be appended; TrimEnd('/') gives the
	/// panel's own path for matching its '# ' line.
	/// </summary>
	const string Stack = "UI Root/PanelStack/";
	const string Login = Stack + "PanelLogin/";
	const string Register = Stack + "PanelRegister/";
	const string Home = Stack + "PanelHome/";
	const string Popup = "UI Root/PopUps/";
	/// <summary>
	/// Facebook profile passed as the fixture's second argument, in comma separated fields; the
	/// account the game makes from it is found below by an fbUsername that is the two names and the
	/// leading number, lower case and joined by dots.
	/// </summary>
	const string Ann = "1001,ann@example.com,Ann,Lee";

	/// <summary>
	/// Reads the localised text for a page and field from LanguageLoader, so the error checks
	/// follow the language data rather than a fixed string.
	/// </summary>
	static string Word(string page, string field)
	{
		return LanguageLoader.instance.GetWordByPageField(page, field);
	}

	/// <summary>
	/// Polls for up to 15 seconds; the second check keeps a login panel still on the stack from
	/// passing for home.
	/// </summary>
	static bool AtHome(Commands c)
	{
		return c.WaitUntil(() => c.Show().Contains("# " + Home.TrimEnd('/')) && !c.Show().Contains("# " + Login.TrimEnd('/')), 15);
	}

	/// <summary>Sign up, then the three questions of the initial survey (answers 3, 6 and 9).</summary>
	static void Survey(Commands c)
	{
		c.Click(Login + "ButtonRegister");
		c.Wait(1f);
		c.Click(Stack + "PanelBeginRegister/ButtonBegin");
		// Waiting for the first answer to show its label makes sure the survey panel is built and
		// filled before its buttons are clicked.
		Assert.True(c.WaitUntil(() => c.Show().Contains("PanelInitialSurvey1/ButtonAnswer1  button \"Male\""), 5), c.Show());
		c.Wait(1f);
		// The values saved for these three clicks are checked in
		// InitialSurveyKeepsTheAnswersThenOpensTheForm; the one-second waits let each question
		// slide in before it is answered.
		c.Click(Stack + "PanelInitialSurvey1/ButtonAnswer1");
		c.Wait(1f);
		c.Click(Stack + "PanelInitialSurvey2/ButtonAnswer2");
		c.Wait(1f);
		c.Click(Stack + "PanelInitialSurvey3/ButtonAnswer1");
		c.Wait(1f);
	}

	[Fact]
	public void FirstRunGoesFromTheIntroThroughTheTutorialToLogin()
	{
		// The true argument starts the game on the intro panel, as on a first run.
		using (GameFixture game = new GameFixture(true))
		{
			Commands c = game.Commands;
			Assert.StartsWith("# " + Stack + "PanelIntro", c.Show());
			game.IntroToLogin();
			string login = c.Show();
			Assert.StartsWith("# " + Login.TrimEnd('/'), login);
			// The tutorial has to be gone from the dump, not just behind the login panel.
			Assert.DoesNotContain("PanelTutorial", login);
			Assert.Contains(Login + "Form/InputUsername  input \"\"", login);
		}
	}

	[Fact]
	public void IntroPlayTakesASavedLoginHomeAndTheProfileReviewsTheTutorial()
	{
		using (GameFixture first = new GameFixture())
		{
			first.LogIn("mario", "mario123");
			// Reaching home shows the login succeeded, so its keys are saved in the data folder
			// that the next game is given.
			Assert.True(AtHome(first.Commands), first.Commands.Show());
			// The next start, on the intro: play goes to the login panel, which logs in by itself.
			using (GameFixture next = new GameFixture(true, null, first.DataFolder))
			{
				Commands c = next.Commands;
				c.Click(Stack + "PanelIntro/ButtonPlay");
				c.Wait(0.5f);
				// With a saved login, play does not bring up the tutorial.
				Assert.False(next.Scene.PanelTutorial.activeSelf);
				next.AtCategories();
				next.OpenMenu("ButtonProfile");
				// Review tutorial puts the tutorial in front and hides both home and the
				// dashboard; its start button then leads back home.
				c.Click(Home + "PanelDashboard/DashboardStack/PanelProfile/ButtonReviewTutorial");
				c.Wait(3f);
				Assert.StartsWith("# " + Stack + "PanelTutorial", c.Show());
				Assert.False(next.Scene.PanelHome.activeSelf);
				Assert.False(next.Scene.PanelDashboard.activeSelf);
				c.Click(Stack + "PanelTutorial/ButtonStart");
				Assert.True(AtHome(c), c.Show());
			}
		}
	}

	[Fact]
	public void LoginShowsTheServersErrorThenTheOfflineErrorThenSavesTheKeys()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			// A wrong password makes the popup show the text stored under errors/error_ followed
			// by the server's WrongCredentials code.
			game.TypeLogin("giulia", "wrong");
			c.Wait(2f);
			Assert.Contains(Popup + "PopupError/Message  \"" + Word("errors", "error_" + GameServer.Server.WrongCredentials) + "\"", c.Show());
			c.Click(Popup + "PopupError/ButtonClose");
			c.Wait(1f);

			// With reachability set to NotReachable the same valid login fails with the offline
			// text, errors_http/error_http_1000.
			Application.internetReachability = NetworkReachability.NotReachable;
			game.TypeLogin("giulia", "giulia123");
			c.Wait(1f);
			Assert.Contains(Popup + "PopupError/Message  \"" + Word("errors_http", "error_http_1000") + "\"", c.Show());
			c.Click(Popup + "PopupError/ButtonClose");
			c.Wait(1f);

			// Reachable again: the form still holds the details typed above, so clicking the
			// button alone logs in.
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			c.Click(Login + "ButtonLogin");
			Assert.True(AtHome(c), c.Show());
			// A good login saves isLogged as "1", the username, and pp.auth as a Basic header
			// whose token is the UTF-8 bytes of username:password in Base64.
			Assert.Equal("1", PlayerPrefs.GetString("isLogged"));
			Assert.Equal("giulia", PlayerPrefs.GetString("username"));
			Assert.Equal("Basic " + System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("giulia:giulia123")), PlayerPrefs.GetString("pp.auth"));
		}
	}

	[Fact]
	public void FacebookLoginOfANewUserAsksTheInitialSurveyThenGoesHome()
	{
		using (GameFixture game = new GameFixture(false, Ann))
		{
			Commands c = game.Commands;
			// With a profile given, the Facebook button signs in, and a user the server has not
			// seen lands on the register start.
			c.Click(Login + "ButtonFacebook");
			Assert.True(c.WaitUntil(() => c.Show().StartsWith("# " + Stack + "PanelBeginRegister"), 5), c.Show());
			Assert.Equal("1", PlayerPrefs.GetString(FacebookLogin.FB_USER_LOGGED));
			// The server has made the account from the profile but holds no survey for it yet.
			GameServer.UserAccount ann = game.Server.State.users.Find(u => u.fbUsername == "ann.lee.1001");
			Assert.NotNull(ann);
			Assert.False(ann.initialSurveyDone);

			// Survey already logged in: the last answer goes home and posts the answers.
			c.Click(Stack + "PanelBeginRegister/ButtonBegin");
			Assert.True(c.WaitUntil(() => c.Show().Contains("PanelInitialSurvey1/ButtonAnswer1"), 5), c.Show());
			c.Wait(1f);
			// Here the answers are 2, 1 and 3.
			c.Click(Stack + "PanelInitialSurvey1/ButtonAnswer2");
			c.Wait(1f);
			c.Click(Stack + "PanelInitialSurvey2/ButtonAnswer1");
			c.Wait(1f);
			c.Click(Stack + "PanelInitialSurvey3/ButtonAnswer3");
			Assert.True(AtHome(c), c.Show());
			// The survey post lands after home shows, so the server flag is polled rather than
			// read at once.
			Assert.True(c.WaitUntil(() => ann.initialSurveyDone, 5));
			Assert.Equal(4, ann.initialAnswers[1]);
		}
	}

	[Fact]
	public void FacebookSignInCancelledShowsError170()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			// Without a profile the Facebook sign in does not succeed: the error text is keyed by
			// FB_ERROR_CODE_MESSAGE and no logged flag is saved.
			c.Click(Login + "ButtonFacebook");
			c.Wait(1f);
			Assert.Contains(Popup + "PopupError/Message  \"" + Word("errors", "error_" + FacebookLogin.FB_ERROR_CODE_MESSAGE) + "\"", c.Show());
			Assert.False(PlayerPrefs.HasKey(FacebookLogin.FB_USER_LOGGED));
		}
	}

	[Fact]
	public void RecoverPasswordRejectsAMalformedEmailThenSendsTheMail()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			string recover = Stack + "PanelRecoverPassword/";
			c.Click(Login + "ButtonRecoverPassword");
			c.Wait(1f);
			// An address with no dot after the @ turns the field red and vibrates the device once,
			// as counted by Handheld.VibrateCount.
			c.Type(recover + "Form/InputEmail", "mario@example");
			c.Click(recover + "ButtonSend");
			c.Wait(1f);
			Assert.Contains(recover + "Form/InputEmail  input \"mario@example\" red", c.Show());
			Assert.Equal(1, Handheld.VibrateCount);

			// A well-formed address sends the mail; closing the info popup leads back to the login
			// panel.
			c.Type(recover + "Form/InputEmail", "mario@example.com");
			c.Click(recover + "ButtonSend");
			c.Wait(2f);
			Assert.Contains(Popup + "PopupInfo/Message  \"" + Word("common", "send_email") + "\"", c.Show());
			c.Click(Popup + "PopupInfo/ButtonClose");
			c.Wait(2f);
			Assert.StartsWith("# " + Login.TrimEnd('/'), c.Show());
		}
	}

	[Fact]
	public void InitialSurveyKeepsTheAnswersThenOpensTheForm()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			Survey(c);
			// Without a login the survey ends on the register form and keeps its answers in
			// PlayerPrefs as initialSurvey_1 to initialSurvey_3.
			Assert.StartsWith("# " + Register.TrimEnd('/'), c.Show());
			Assert.Equal("3", PlayerPrefs.GetString("initialSurvey_1"));
			Assert.Equal("6", PlayerPrefs.GetString("initialSurvey_2"));
			Assert.Equal("9", PlayerPrefs.GetString("initialSurvey_3"));
		}
	}

	/// <summary>When posting the survey fails, its flag stays for a later login.</summary>
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void RegisterChecksTheFormThenLogsInAndPostsTheSurvey(bool surveyAccepted)
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			Survey(c);
			string form = Register + "Form/";
			// The promo code field starts hidden; four clicks on the title bring it out, which the
			// Type that follows needs.
			Assert.DoesNotContain("InputPromoCode", c.Show());
			for (int i = 0; i < 4; i++)
			{
				c.Click(Register + "Title");
			}
			c.Type(form + "InputPromoCode", "PROMO10");
			// Field names and values in pairs, read two at a time below; the birth date is a day
			// February does not have and the email has no dot after the @, so both must fail.
			string[] fields = { "Name", "Paolo", "Surname", "Bianchi", "BirthDate", "31-02-1990", "City", "Roma", "Email", "paolo@example", "Username", "paolo", "Password", "paolo123" };
			for (int i = 0; i < fields.Length; i += 2)
			{
				c.Type(form + "Input" + fields[i], fields[i + 1]);
			}
			c.Click(form + "CheckTerms");
			// The first send marks those two fields and the terms box red and creates no account
			// on the server.
			c.Click(Register + "ButtonRegister");
			c.Wait(1f);
			string invalid = c.Show();
			Assert.Contains(form + "InputBirthDate  input \"31-02-1990\" red", invalid);
			Assert.Contains(form + "InputEmail  input \"paolo@example\" red", invalid);
			Assert.Equal(Color.red, game.Scene.Register.boxCheckTerms.color);
			Assert.Null(game.Server.FindUser("paolo"));

			// Corrected date and address and a second click on CheckTerms let the next send pass
			// the checks.
			c.Type(form + "InputBirthDate", "28-02-1990");
			c.Type(form + "InputEmail", "paolo@example.com");
			c.Click(form + "CheckTerms");
			if (!surveyAccepted)
			{
				// The server fails on the survey's post (HTTP 500).
				game.Server.State.initialSurveys = null;
			}
			c.Click(Register + "ButtonRegister");
			// Home shows whether or not the survey post succeeds.
			Assert.True(AtHome(c), c.Show());
			// Once the survey's post has landed.
			c.Wait(2f);
			// Both survey keys are kept only when the post fails and are removed when it succeeds.
			Assert.Equal(!surveyAccepted, PlayerPrefs.HasKey("initialSurveySendError"));
			Assert.Equal(!surveyAccepted, PlayerPrefs.HasKey("initialSurvey_1"));
			GameServer.UserAccount paolo = game.Server.FindUser("paolo");
			// The survey's first answer, shown as Male, reaches the server as gender "M", and the
			// typed day-month-year date is stored as year-month-day.
			Assert.Equal("M", paolo.gender);
			Assert.Equal("1990-02-28", paolo.birthDate);
			Assert.Equal(surveyAccepted, paolo.initialSurveyDone);
			// The promo code typed earlier is confirmed by an info popup after registering.
			Assert.Contains(Popup + "PopupInfo/Message  \"Promo code accepted! You got 10 points", c.Show());
		}
	}

	[Fact]
	public void LogoutClearsTheSavedKeysOfAFacebookUserAndTheNextLoginRegistersForPush()
	{
		using (GameFixture game = new GameFixture(false, Ann))
		{
			Commands c = game.Commands;
			// After the Facebook sign in, going back from the register start returns to the login
			// panel with the Facebook keys already saved.
			c.Click(Login + "ButtonFacebook");
			Assert.True(c.WaitUntil(() => c.Show().StartsWith("# " + Stack + "PanelBeginRegister"), 5), c.Show());
			c.Click(Stack + "PanelBeginRegister/ButtonBack");
			c.Wait(1f);
			// Back on the login panel, an ordinary login over the saved Facebook keys.
			game.LogIn("mario", "mario123");
			// The server log is attached only now, so it holds just the requests from the logout
			// on; TextWriter.Synchronized serialises writes coming from more than one thread.
			System.IO.StringWriter log = new System.IO.StringWriter();
			game.Server.Log = System.IO.TextWriter.Synchronized(log);
			game.OpenMenu("ButtonSettings");
			c.Click(Home + "PanelDashboard/PanelSetting/ButtonLogout");
			c.Wait(3f);
			Assert.StartsWith("# " + Login.TrimEnd('/'), c.Show());
			Assert.False(game.Scene.PanelHome.activeSelf);
			// Logout removes the plain login keys and the Facebook ones alike.
			foreach (string key in new[] { "isLogged", "username", "password", FacebookLogin.FB_USER_LOGGED, FacebookLogin.FB_USER_TOKEN })
			{
				Assert.False(PlayerPrefs.HasKey(key), key);
			}
			// Push registration waits for the next user, then goes out once with that user's id.
			Assert.DoesNotContain("/rest/push/doRegister", log.ToString());
			game.LogIn("giulia");
			// deviceToken becomes non-empty once the push registration for the new user reaches
			// the server; the log must then hold that request exactly once.
			Assert.True(c.WaitUntil(() => game.Server.FindUser("giulia").deviceToken != "", 5));
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(log.ToString(), "/rest/push/doRegister"));
		}
	}
}
