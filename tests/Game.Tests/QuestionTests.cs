/*
 * Drives the tour and question screens through the UI the way a player would, checking both what
 * is on screen and the fake server's account records. Each test builds a fresh GameFixture,
 * sometimes seeds an account with Playing or changes server images first, then logs in through
 * Open and moves on with Tap and Shows. Screen checks match substrings of the Show listing, so the
 * exact spacing and quoting in the path strings matter. Server state is read back with FindUser
 * after the UI step, and a test polls where the server update may lag.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Tours and questions (issue 10, jobs 15-25), played from the tour list as a user would.</summary>
public class QuestionTests
{
	/// <summary>
	/// Item names are added after this prefix, so each tour's list entry is its clone path plus the
	/// tour title.
	/// </summary>
	const string Tours = GameFixture.Tours + "/ScrollView/GridTours/TourItem(Clone) - ";
	const string Stack = "UI Root/PanelStack/PanelHome/HomeStack/";
	/// <summary>
	/// The text question panel with several answers, stacked inside the home stack; most question
	/// tests tap its answer grid.
	/// </summary>
	const string Text = Stack + "PanelQuestionTextMultipleAnswer(Clone)/";
	const string Pop = "UI Root/PopUps/";
	const string Summary = "UI Root/PanelSummaryQuestions/";

	/// <summary>Logs in and opens the tour list of the first platform.</summary>
	static Commands Open(GameFixture game, string user)
	{
		// The Commands returned come from the fixture, so every helper and test drives the same
		// scene.
		Commands c = game.Commands;
		game.LogIn(user);
		game.OpenPlatform();
		// Polls the listing for up to 20 seconds until the tour grid shows, and prints the whole
		// listing on failure.
		Assert.True(c.WaitUntil(() => c.Show().Contains(Tours), 20), c.Show());
		// Once the grid appears, the extra second lets its items settle before a tap.
		c.Wait(1f);
		return c;
	}

	/// <summary>mario buys the Science tour and begins its first question.</summary>
	static Commands BeginScienceTour(GameFixture game)
	{
		Commands c = Open(game, "mario");
		Tap(c, Tours + "Science tour");
		Tap(c, Pop + "PopupBeginTour/ButtonConfirm");
		Tap(c, Pop + "PopupIntro/ButtonBegin");
		return c;
	}

	/// <summary>Waits until the object is on screen and done coming in, then taps it.</summary>
	static void Tap(Commands c, string path)
	{
		Assert.True(c.WaitUntil(() => c.Show().Contains(path), 20), path + "\n" + c.Show());
		c.Wait(0.5f);
		c.Click(path);
	}

	/// <summary>
	/// Polls up to 30 seconds, longer than Tap's 20, which leaves room for slower events such as
	/// the question timer running out.
	/// </summary>
	static void Shows(Commands c, string text)
	{
		Assert.True(c.WaitUntil(() => c.Show().Contains(text), 30), text + "\n" + c.Show());
	}

	/// <summary>A user who bought the tour earlier and stands at the given item.</summary>
	static GameServer.UserAccount Playing(GameFixture game, string user, int tour, int item, int life)
	{
		// Changes the server's record directly before login, so the client later loads a tour
		// already bought and in progress. The life count set here is what the lives rows and the
		// retry rules read.
		GameServer.UserAccount u = game.Server.FindUser(user);
		u.tours.Add(new GameServer.UserTour { idTour = tour, lastTourItemId = item });
		u.life = life;
		return u;
	}

	/// <summary>The line of the last AdMob banner put on screen, which ends with its unit.</summary>
	static string LastBanner(GameFixture game)
	{
		// Scans the whole game log and keeps the last line mentioning a banner, so it only
		// reflects the newest banner if earlier ones were logged first.
		return game.Log.ToString().Split('\n').Last(l => l.Contains("[Ad] banner")).Trim();
	}

	static float TimeBar(Commands c, string panel)
	{
		// A value of 1 means the bar is still full. The timing tests read a drop below 1 as the
		// timer having started.
		return c.Find(panel + "Time/Bar").GetComponent<UISlider>().value;
	}

	[Fact]
	public void BeginningATourSpendsTDollarsAndOpensTheIntro()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = Open(game, "mario");
			Tap(c, Tours + "Science tour");
			// The cost message shows before paying; the Skip button still reads as off here.
			Shows(c, Pop + "PopupBeginTour/Message  \"This tour costs 20 T-dollars. Ready to play?\"");
			Assert.Contains(Pop + "PopupBeginTour/ButtonSkip  button \"Skip the tour\" (off)", c.Show());
			Tap(c, Pop + "PopupBeginTour/ButtonConfirm");
			Shows(c, Pop + "PopupIntro/NumberOfQuestion  \" 1/2 \"");
			Assert.Contains(Pop + "PopupIntro/ButtonBegin  button \"Begin\"", c.Show());
			GameServer.UserAccount u = game.Server.FindUser("mario");
			// The balance drops by the 20 T-dollar cost: the account's 100, seen unchanged in the
			// continue test, becomes 80.
			Assert.Equal(80, u.tdollars);
			// Beginning records the tour on the server at its first item, before any question is
			// answered.
			Assert.Equal(301, u.tours.Single(t => t.idTour == 3).lastTourItemId);
		}
	}

	[Fact]
	public void ATourInProgressOpensTheLockAndTooFewTDollarsTheEarnPopUp()
	{
		using (GameFixture game = new GameFixture())
		{
			// The account already has another tour in progress, so picking a second one must show
			// the lock and not the purchase popup.
			Playing(game, "mario", 1, 101, 3);
			Commands c = Open(game, "mario");
			Tap(c, Tours + "Science tour");
			Shows(c, Pop + "PopupLockedTour/Message  \"Finish the tour you started before buying another one.\"");
			Assert.DoesNotContain("PopupBeginTour", c.Show());
		}
		using (GameFixture game = new GameFixture())
		{
			Commands c = Open(game, "luca");
			Tap(c, Tours + "Science tour");
			// This account has 10 T-dollars, below the 20 the tour costs, so the earn popup opens
			// instead and the balance stays as it was.
			Shows(c, "# " + Pop + "PopupEarnsTDollars");
			Assert.DoesNotContain("PopupBeginTour", c.Show());
			Assert.Equal(10, game.Server.FindUser("luca").tdollars);
		}
	}

	[Fact]
	public void ContinuingATourOpensAtTheNextItemWithoutPayingAgain()
	{
		using (GameFixture game = new GameFixture())
		{
			// Tour 3 seeded at its second item shows the intro as 2/2 with a Continue button.
			Playing(game, "mario", 3, 302, 2);
			Commands c = Open(game, "mario");
			Tap(c, Tours + "Science tour");
			Shows(c, Pop + "PopupIntro/NumberOfQuestion  \" 2/2 \"");
			Assert.Contains(Pop + "PopupIntro/ButtonBegin  button \"Continue\"", c.Show());
			Tap(c, Pop + "PopupIntro/ButtonBegin");
			Shows(c, Text + "Question  \"What is 7 x 8?\"");
			// The balance stays at 100: continuing a bought tour charges nothing.
			Assert.Equal(100, game.Server.FindUser("mario").tdollars);
		}
	}

	[Fact]
	public void SkippingATourCostsPointsAndOpensTheSummary()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = Open(game, "giulia");
			Tap(c, Tours + "Science tour");
			Tap(c, Pop + "PopupBeginTour/ButtonSkip");
			Shows(c, Pop + "PopupSkipTour/Message  \"Skip this tour for 50 points?\"");
			Tap(c, Pop + "PopupSkipTour/ButtonSkip");
			Shows(c, Summary + "Points  \"0\"");
			GameServer.UserAccount u = game.Server.FindUser("giulia");
			// Skipping costs 50 points and gives none, so the summary shows 0 and the account
			// holds 370.
			Assert.Equal(370, u.points);
			Assert.True(u.tours.Single(t => t.idTour == 3).skipped);
			// No badge came: the two taps still close it.
			c.Click(Summary + "ButtonContinue");
			c.Click(Summary + "ButtonContinue");
			Assert.False(game.Scene.PanelSummaryQuestions.activeSelf);
		}
	}

	[Fact]
	public void NextQuestionStacksThePanelOfTheItemsType()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = Open(game, "mario");
			Tap(c, Tours + "Starter tour");
			Tap(c, Pop + "PopupBeginTour/ButtonConfirm");
			Tap(c, Pop + "PopupIntro/ButtonBegin");
			Shows(c, Text + "Question  \"What is the capital of Italy?\"");
			// The server's question banner, then the banner of the item's own ad engine.
			Assert.EndsWith("(question-banner)", LastBanner(game));
			string show = c.Show();
			Assert.Contains(Text + "TourTitle  \"Tour di benvenuto\"", show);
			Assert.Contains(Text + "Number  \"01\"", show);
			Assert.Contains(Text + "Lives/Life(Clone)[2]/Sprite  sprite domanda_vita_verde", show);
			// Panel depth checks the stacking order: the first question panel sits at 20 and the
			// next one at 40, above it.
			Assert.Equal(20, c.Find(Text.TrimEnd('/')).GetComponent<UIPanel>().depth);
			Tap(c, Text + "Grid/BtAnswer(Clone) index_0");
			// A right answer opens the correct popup. Its Next button pushes the panel type the
			// next item needs, an image question here.
			Tap(c, Pop + "PopupAnswerCorrect/Panel/ButtonNext");
			const string image = Stack + "PanelQuestionImageMultipleText(Clone)/";
			Shows(c, image + "Question  \"What does the picture show?\"");
			Assert.Contains(image + "Number  \"02\"", c.Show());
			Assert.Equal(40, c.Find(image.TrimEnd('/')).GetComponent<UIPanel>().depth);
			// The banner now follows the new item's ad unit.
			Assert.EndsWith("(photo-banner)", LastBanner(game));
		}
	}

	[Fact]
	public void ARightTextAnswerOpensTheCorrectPopUpAndAWrongOneCostsALife()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = BeginScienceTour(game);
			// Tapping the answer's label counts the same as tapping its button.
			Tap(c, Text + "Grid/BtAnswer(Clone) index_0/Label");
			Shows(c, Pop + "PopupAnswerCorrect/Panel/Info  \"Right answer!\"");
			GameServer.UserAccount u = game.Server.FindUser("mario");
			Assert.Equal(50, u.points);
			// One right answer moves points and T-dollars on the server: 80 after paying plus 5
			// gives 85.
			Assert.Equal(85, u.tdollars);
			Tap(c, Pop + "PopupAnswerCorrect/Panel/ButtonNext");
			Shows(c, Text + "Question  \"What is 7 x 8?\"");
			Tap(c, Text + "Grid/BtAnswer(Clone) index_0");
			Shows(c, Pop + "PopupAnswerWrong/Title  \"Wrong answer!\"");
			// The wrong answer takes a life from 2 to 1. The popup then draws exactly one lamp, so
			// Life(Clone) is listed but no Life(Clone)[1].
			Assert.Equal(1, u.life);
			Assert.Contains(Pop + "PopupAnswerWrong/Lives/Life(Clone)/Sprite  sprite popup_lamp_green", c.Show());
			Assert.DoesNotContain(Pop + "PopupAnswerWrong/Lives/Life(Clone)[1]/Sprite  sprite", c.Show());
		}
	}

	[Fact]
	public void AMultiSelectRetryKeepsTheRightChoicesAndDropsTheWrongOnes()
	{
		using (GameFixture game = new GameFixture())
		{
			// Item 104 is seeded so the tour opens directly at a multiple-choice question with
			// check buttons.
			GameServer.UserAccount u = Playing(game, "mario", 1, 104, 3);
			Commands c = Open(game, "mario");
			Tap(c, Tours + "Starter tour");
			Tap(c, Pop + "PopupIntro/ButtonBegin");
			const string grid = Text + "Grid/BtAnswerCheck(Clone) index_";
			Tap(c, grid + "0");
			// This click does not wait like Tap does; the grid is already on screen after the
			// first tap.
			c.Click(grid + "2/Label");
			Assert.Contains(grid + "2/Check index_2  toggle [x]", c.Show());
			c.Click(Text + "ButtonConfirm");
			Tap(c, Pop + "PopupAnswerWrong/ButtonRetry");
			// After a retry the wrong choice, index 2, is removed from the grid, while the right
			// choice, index 0, stays checked and becomes unclickable.
			Assert.True(c.WaitUntil(() => c.TryFind(grid + "2") == null, 5), c.Show());
			Assert.Contains(grid + "0  button (off)", c.Show());
			Assert.Contains(grid + "0/Check index_0  toggle [x]", c.Show());
			// Adding choices 1 and 3 to the kept 0 completes the right set, and the tour moves on
			// to item 105.
			c.Click(grid + "1");
			c.Click(grid + "3");
			c.Click(Text + "ButtonConfirm");
			Shows(c, Pop + "PopupAnswerCorrect/Panel/Info  \"Right answer!\"");
			Assert.Equal(105, u.tours.Single(t => t.idTour == 1).lastTourItemId);
		}
	}

	[Fact]
	public void AnImageQuestionShowsAReloadWhenTheImageFailsAndStartsTheTimerOnceItLoads()
	{
		using (GameFixture game = new GameFixture())
		{
			GameServer.UserAccount u = Playing(game, "mario", 1, 102, 3);
			GameServer.ImageInfo picture = game.Server.State.images.Single(i => i.id == 403);
			// Marking the image missing makes the server fail its download, which brings up the
			// error popup with a reload button.
			picture.missing = true;
			Commands c = Open(game, "mario");
			Tap(c, Tours + "Starter tour");
			Tap(c, Pop + "PopupIntro/ButtonBegin");
			const string panel = Stack + "PanelQuestionImageMultipleText(Clone)/";
			Shows(c, Pop + "PopupError/ButtonReload  button \"Try again\"");
			c.Wait(2f);
			// While the image is missing the time bar stays full, even after two seconds, so a
			// failed load never runs the clock.
			Assert.Equal(1f, TimeBar(c, panel));
			picture.missing = false;
			c.Click(Pop + "PopupError/ButtonReload");
			// The loaded image shows as 640x480 in the listing; the timer starts only after this.
			Shows(c, "  image 640x480");
			Assert.Contains(panel + "Author  \"Photo: Stand-in Studio\"", c.Show());
			Assert.True(c.WaitUntil(() => TimeBar(c, panel) < 1f, 10), c.Show());
			Tap(c, panel + "Grid/BtAnswer(Clone) index_0");
			Shows(c, Pop + "PopupAnswerCorrect/Panel/Info  \"Right answer!\"");
			Assert.Equal(103, u.tours.Single(t => t.idTour == 1).lastTourItemId);
		}
	}

	[Fact]
	public void ImageAnswersStartTheTimerOnlyWhenEveryImageHasLoaded()
	{
		using (GameFixture game = new GameFixture())
		{
			GameServer.UserAccount u = Playing(game, "mario", 1, 103, 3);
			// A new image is appended to the server list, missing from the start, so one of the
			// answer images fails while the others load.
			GameServer.ImageInfo flag = new GameServer.ImageInfo { id = 412, missing = true };
			game.Server.State.images = game.Server.State.images.Append(flag).ToArray();
			Commands c = Open(game, "mario");
			Tap(c, Tours + "Starter tour");
			Tap(c, Pop + "PopupIntro/ButtonBegin");
			const string panel = Stack + "PanelQuestionTextMultipleImage(Clone)/";
			Shows(c, Pop + "PopupError/ButtonReload");
			// The first answer image has loaded at 256x256, yet the timer stays full because the
			// failing image is still pending.
			Shows(c, panel + "Grid/BtAnswerImage(Clone) index_0  button image 256x256");
			c.Wait(2f);
			Assert.Equal(1f, TimeBar(c, panel));
			flag.missing = false;
			// Once the last image loads after the reload, the time bar starts to drop.
			c.Click(Pop + "PopupError/ButtonReload");
			Assert.True(c.WaitUntil(() => TimeBar(c, panel) < 1f, 10), c.Show());
			Tap(c, panel + "Grid/BtAnswerImage(Clone) index_0");
			Shows(c, Pop + "PopupAnswerCorrect/Panel/Info  \"Right answer!\"");
			Assert.Equal(104, u.tours.Single(t => t.idTour == 1).lastTourItemId);
		}
	}

	[Fact]
	public void WhenTheTimeRunsOutTheTimeoutPopUpShowsAndALifeIsLost()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = BeginScienceTour(game);
			Shows(c, Text + "Question  \"Which planet is called the red planet?\"");
			// Checked right away so the timeout popup is known to come only after the timer runs,
			// not when the question opens.
			Assert.DoesNotContain("PopupAnswerTimeout", c.Show());
			Shows(c, Pop + "PopupAnswerTimeout/Title  \"Time is up!\"");
			GameServer.UserAccount u = game.Server.FindUser("mario");
			Assert.Equal(1, u.life);
			// A timeout costs a life like a wrong answer does, and the saved item stays at 301, so
			// the tour does not move on.
			Assert.Equal(301, u.tours.Single(t => t.idTour == 3).lastTourItemId);
		}
	}

	[Fact]
	public void RetryRestartsTheQuestionWhileLivesRemain()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = BeginScienceTour(game);
			Tap(c, Text + "Grid/BtAnswer(Clone) index_1");
			Tap(c, Pop + "PopupAnswerWrong/ButtonRetry");
			// Retry closes the wrong popup and restarts the question, which the time bar leaving 1
			// within three seconds confirms.
			Assert.True(c.WaitUntil(() => !c.Show().Contains("PopupAnswerWrong"), 5), c.Show());
			Assert.True(c.WaitUntil(() => TimeBar(c, Text) < 1f, 3), c.Show());
			Tap(c, Text + "Grid/BtAnswer(Clone) index_0");
			Shows(c, Pop + "PopupAnswerCorrect/Panel/Info");
			// The last life lost: no retry, a way to earn lives instead.
			Tap(c, Pop + "PopupAnswerCorrect/Panel/ButtonNext");
			Shows(c, Text + "Question  \"What is 7 x 8?\"");
			Tap(c, Text + "Grid/BtAnswer(Clone) index_0");
			// With lives at 0 the wrong popup offers Earn lives and no Retry.
			Shows(c, Pop + "PopupAnswerWrong/ButtonEarnLives  button \"Earn lives\"");
			Assert.DoesNotContain("ButtonRetry", c.Show());
			Assert.Equal(0, game.Server.FindUser("mario").life);
		}
	}

	[Fact]
	public void TheSummaryCountsTheToursGainsShowsTheBadgeAndTwoTapsGoHome()
	{
		using (GameFixture game = new GameFixture())
		{
			GameServer.UserAccount u = Playing(game, "mario", 3, 302, 2);
			// The tour record is seeded with gains already made, so the summary's totals start
			// from known values.
			u.tours[0].points = 10;
			u.tours[0].tdollars = 5;
			Commands c = Open(game, "mario");
			Tap(c, Tours + "Science tour");
			Tap(c, Pop + "PopupIntro/ButtonBegin");
			// On the seeded second item, answer 1 is right and ends the tour, which opens the
			// summary at its badge step.
			Tap(c, Text + "Grid/BtAnswer(Clone) index_1");
			Shows(c, Summary + "Badge  \"Scientist\"");
			Assert.Contains(Summary + "BadgeBonus  \"Bonus: 10 points and 5 T-dollars\"", c.Show());
			// The first Continue moves from the badge to the totals, and the second closes the
			// summary and returns to the tour list.
			c.Click(Summary + "ButtonContinue");
			string show = c.Show();
			Assert.Contains(Summary + "TDollars  \"10\"", show);
			Assert.Contains(Summary + "Points  \"20\"", show);
			c.Click(Summary + "ButtonContinue");
			// This is a prefix match on the points label, so the test does not depend on what
			// follows the number.
			Shows(c, GameFixture.Tours + "/Score/LabelPoints  \"" + u.points);
			Assert.False(game.Scene.PanelSummaryQuestions.activeSelf);
			// Finishing the last item marks the tour completed on the server.
			Assert.True(u.tours[0].completed);
		}
	}
}
