/*
 * Tests survey packs offered in the home list: buying one, answering through to the summary,
 * cancelling, and being blocked while another pack is in progress. Home logs in and waits for the
 * pack entry; Begin confirms the purchase and the intro, then waits until the first item's title
 * and both answer buttons are on screen. The tests check the server's pack record through Pack(1)
 * after the UI steps.
 */
using Xunit;

/// <summary>Issue 14: survey packs from the home list (jobs 44-46).</summary>
public class SurveyPackTests
{
	const string Tours = GameFixture.Tours + "/ScrollView/GridTours/";
	const string Pack = Tours + "TourItem(Clone) - Tell us about you";
	const string Survey = "UI Root/PanelSurveyGeneric/";
	/// <summary>
	/// With no index suffix this path finds the first answer button; "[1]" finds the second.
	/// </summary>
	const string Answer = Survey + "ScrollView/Grid/ButtonSurveyAnswer(Clone)";

	/// <summary>Logs in and opens the first platform's home list.</summary>
	static Commands Home(GameFixture game, string user)
	{
		Commands c = game.Commands;
		game.LogIn(user);
		game.OpenPlatform();
		// Waits on the object itself with TryFind, not on the listing text.
		Assert.True(c.WaitUntil(() => c.TryFind(Pack) != null, 20), c.Show());
		c.Wait(1f);
		return c;
	}

	static void Begin(Commands c)
	{
		c.Click(Pack);
		Assert.True(c.WaitUntil(() => c.Show().Contains("# UI Root/PopUps/PopupBeginSurveyPack"), 10), c.Show());
		c.Click("UI Root/PopUps/PopupBeginSurveyPack/ButtonConfirm");
		Assert.True(c.WaitUntil(() => c.Show().Contains("# UI Root/PopUps/PopupSurveyPackIntro"), 10), c.Show());
		c.Click("UI Root/PopUps/PopupSurveyPackIntro/ButtonBegin");
		// Both the title and the second button are required, so a click never lands on a
		// half-built answer list.
		Assert.True(c.WaitUntil(() => c.Show().Contains(Survey + "Title  \"Do you like quizzes?\"") && c.TryFind(Answer + "[1]") != null, 10), c.Show());
		c.Wait(0.5f);
	}

	[Fact]
	public void APackIsBoughtFromTheHomeListAndOpensAtItsFirstItem()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = Home(game, "mario");
			string home = c.Show();
			// The pack has to be listed before the first tour, which the order of the two matches
			// in the listing shows.
			Assert.True(home.IndexOf(Pack + "  button") < home.IndexOf("Starter tour"), home);
			Begin(c);
			Assert.Contains(Answer + "  button \"Yes\"", c.Show());
			Assert.Equal(1001, game.Server.FindUser("mario").Pack(1).lastSurveyPackItemId);
		}
	}

	[Fact]
	public void EachAnswerMovesToTheNextItemAndTheLastOpensTheSummary()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = Home(game, "mario");
			Begin(c);
			c.Click(Answer + "[1]");
			// Answering the first item shows the second item's title and answers.
			Assert.True(c.WaitUntil(() => c.Show().Contains(Survey + "Title  \"Would you recommend the game?\"") && c.TryFind(Answer) != null, 10), c.Show());
			c.Wait(0.5f);
			c.Click(Answer);
			GameServer.UserAccount mario = game.Server.FindUser("mario");
			// The last answer completes the pack on the server before the summary shows 10
			// T-dollars and 15 points.
			Assert.True(c.WaitUntil(() => mario.Pack(1).completed, 10), c.Show());
			const string Summary = "UI Root/PanelSummaryQuestions/";
			Assert.True(c.WaitUntil(() => c.Show().Contains(Summary + "TDollars  \"10\"") && c.Show().Contains(Summary + "Points  \"15\""), 20), c.Show());
			Assert.Equal(15, mario.Pack(1).points);
			Assert.DoesNotContain("# " + Survey.TrimEnd('/'), c.Show());
		}
	}

	[Fact]
	public void CancellingAPackClearsItsProgressAndRefreshesHome()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = Home(game, "mario");
			Begin(c);
			c.Click(Survey + "ButtonCancel");
			Assert.True(c.WaitUntil(() => !c.Show().Contains("# " + Survey.TrimEnd('/')), 10), c.Show());
			// Cancelling deletes the pack record, and calling Begin again shows the pack can be
			// bought once more.
			Assert.Null(game.Server.FindUser("mario").Pack(1));
			Assert.Contains(Pack + "  button", c.Show());
			Begin(c);
		}
	}

	[Fact]
	public void AnotherPackInProgressOpensTheLockPopup()
	{
		using (GameFixture game = new GameFixture())
		{
			// This account already has another pack in progress, so the lock popup opens and no
			// record for pack 1 is made.
			Commands c = Home(game, "luca");
			c.Click(Pack);
			Assert.True(c.WaitUntil(() => c.Show().Contains("# UI Root/PopUps/PopupLockedTour"), 10), c.Show());
			Assert.Null(game.Server.FindUser("luca").Pack(1));
		}
	}
}
