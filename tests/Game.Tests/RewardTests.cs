using System;
using System.Linq;
using Xunit;

/// <summary>Earning lives and T-dollars, and in-tour ads and sponsor items (issue 13, jobs 26 and 36-43).</summary>
public class RewardTests
{
	const string Tours = GameFixture.Tours + "/ScrollView/GridTours/TourItem(Clone) - ";
	const string EarnsT = "UI Root/PopUps/PopupEarnsTDollars/";
	const string EarnedT = "UI Root/PopUps/PopupEarnedTDollars/";
	const string EarnsLife = "UI Root/PopUps/PopupEarnsLife/";
	const string Question = "UI Root/PanelStack/PanelHome/HomeStack/PanelQuestionTextMultipleAnswer(Clone)/";

	/// <summary>Logs in and opens the tours of the first platform.</summary>
	static void ToTours(GameFixture game, string user)
	{
		Commands c = game.Commands;
		game.LogIn(user);
		game.OpenPlatform();
		Assert.True(c.WaitUntil(() => c.Show().Contains(Tours + "Mini-games tour  button"), 20), c.Show());
		c.Wait(1f);
	}

	/// <summary>luca (10 T-dollars) asks for the 30 T-dollar tour: error 3 opens the earn pop-up.</summary>
	static GameFixture ShortOfTDollars(string fbAccount = null)
	{
		GameFixture game = new GameFixture(false, fbAccount);
		ToEarnsTDollars(game);
		return game;
	}

	/// <summary>luca logs in and asks for the 30 T-dollar tour, which opens the earn pop-up.</summary>
	static void ToEarnsTDollars(GameFixture game)
	{
		ToTours(game, "luca");
		game.Commands.Click(Tours + "Mini-games tour");
		Assert.True(game.Commands.WaitUntil(() => game.Commands.Show().Contains("# " + EarnsT.TrimEnd('/')), 10), game.Commands.Show());
		game.Commands.Wait(1f);
	}

	/// <summary>A reward button of the earn pop-up gives luca the server's 20 T-dollars.</summary>
	static void EarnsTDollarsWith(GameFixture game, string button)
	{
		Commands c = game.Commands;
		c.Click(button);
		Assert.True(c.WaitUntil(() => c.Show().Contains(EarnedT + "Info  \"You now have 30 T-dollars.\""), 10), c.Show());
		Assert.Equal(30, game.Server.FindUser("luca").tdollars);
	}

	/// <summary>Waits until the pop-up is on top, then taps its button.</summary>
	static void ClickOnPopUp(Commands c, string popup, string button)
	{
		Assert.True(c.WaitUntil(() => c.Show().Contains("# UI Root/PopUps/" + popup), 10), c.Show());
		c.Wait(1f);
		c.Click("UI Root/PopUps/" + popup + "/" + button);
	}

	/// <summary>anna, with 3 lives, begins the starter tour after the item lastTourItemId.</summary>
	static GameServer.UserAccount BeginStarterTour(GameFixture game, int lastTourItemId)
	{
		GameServer.UserAccount anna = game.Server.FindUser("anna");
		anna.tours.Add(new GameServer.UserTour { idTour = 1, lastTourItemId = lastTourItemId });
		anna.life = 3;
		Commands c = game.Commands;
		ToTours(game, "anna");
		c.Click(Tours + "Starter tour");
		ClickOnPopUp(c, "PopupIntro", "ButtonBegin");
		return anna;
	}

	[Fact]
	public void Job26_TheTourSponsorVideoIsDownloadedPlayedAndAnsweredThenTheAdItem()
	{
		using (GameFixture game = new GameFixture())
		{
			// anna is at the sponsor video of the starter tour (then an ad, then a question).
			GameServer.UserAccount anna = BeginStarterTour(game, 105);
			Commands c = game.Commands;
			Assert.True(c.WaitUntil(() => c.Show().Contains("UI Root/PanelMessagePromo/Message  \"A word from our sponsor\""), 5), c.Show());
			Assert.True(c.WaitUntil(() => !string.IsNullOrEmpty(game.Scene.Video.playingPath), 10), c.Show());
			string file = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "Video", "acme-spot.mp4");
			Assert.Equal("file://" + file, game.Scene.Video.playingPath);
			Assert.True(System.IO.File.Exists(file));
			Assert.True(c.WaitUntil(() => c.Show().Contains(Question + "Question  \"How many days are in a leap year?\""), 15), c.Show());
			Assert.Equal(107, anna.Tour(1).lastTourItemId);
			Assert.Equal(1, anna.sponsorViews[3]);
		}
	}

	[Fact]
	public void Job26_AnAdGoneByTheTimeTheAnswerIsPostedMovesOnToTheQuestion()
	{
		using (GameFixture game = new GameFixture())
		{
			// anna is at the ad of the starter tour.
			BeginStarterTour(game, 106);
			Commands c = game.Commands;
			// The ad is ready when asked for, and no longer once the answer's post comes back.
			Assert.True(c.WaitUntil(() => game.Log.ToString().Contains("Unity Interstitial"), 10), c.Show());
			UnityEngine.Advertisements.Advertisement.noFill = true;
			Assert.True(c.WaitUntil(() => c.Show().Contains(Question + "Question  \"How many days are in a leap year?\""), 15), c.Show());
			Assert.DoesNotContain("PanelLoadingAds", c.Show());
		}
	}

	/// <summary>Answers the question on screen with its n-th answer; waits for the pop-up that follows.</summary>
	static void Answer(Commands c, int n, string popup)
	{
		Assert.True(c.WaitUntil(() => c.TryFind(Question + "Grid/BtAnswer(Clone)[" + n + "]") != null, 10), c.Show());
		c.Wait(1f);
		c.Click(Question + "Grid/BtAnswer(Clone)[" + n + "]");
		Assert.True(c.WaitUntil(() => c.Show().Contains("# UI Root/PopUps/" + popup), 10), c.Show());
		c.Wait(1f);
	}

	/// <summary>mario buys the Science tour (2 lives) and answers wrong twice, then asks to earn lives.</summary>
	static GameFixture OutOfLives(bool sponsorContent = true)
	{
		GameFixture game = new GameFixture();
		Commands c = game.Commands;
		ToTours(game, "mario");
		c.Click(Tours + "Science tour");
		ClickOnPopUp(c, "PopupBeginTour", "ButtonConfirm");
		ClickOnPopUp(c, "PopupIntro", "ButtonBegin");
		Answer(c, 1, "PopupAnswerWrong");
		c.Click("UI Root/PopUps/PopupAnswerWrong/ButtonRetry");
		Answer(c, 1, "PopupAnswerWrong");
		Assert.DoesNotContain("PopupAnswerWrong/ButtonRetry", c.Show());
		Assert.Equal(0, game.Server.FindUser("mario").life);
		game.Server.State.rewards.hasSponsorContent = sponsorContent;
		c.Click("UI Root/PopUps/PopupAnswerWrong/ButtonEarnLives");
		Assert.True(c.WaitUntil(() => c.Show().Contains("# " + EarnsLife.TrimEnd('/')), 10), c.Show());
		c.Wait(1f);
		return game;
	}

	[Fact]
	public void Job36_OutOfLivesEarnsALifeAndRetries()
	{
		using (GameFixture game = OutOfLives(false))
		{
			Commands c = game.Commands;
			// The buttons follow the server's rewards type.
			Assert.Contains(EarnsLife + "ButtonSponsor  button \"Watch sponsor content\" (off)", c.Show());
			Assert.Contains(EarnsLife + "ButtonAdvertising  button \"Watch a video\"\n", c.Show());
			c.Click(EarnsLife + "ButtonAdvertising");
			Assert.True(c.WaitUntil(() => c.Show().Contains("UI Root/PopUps/PopupEarnedLives/Info  \"You now have 1 life.\""), 10), c.Show());
			Assert.Equal(1, game.Server.FindUser("mario").life);
			// That was the last life to gain: out of lives again, the pop-up says so in place of the earn button.
			game.Server.State.settings.maxLivesToGain = 1;
			c.Click("UI Root/PopUps/PopupEarnedLives/ButtonRetry");
			Answer(c, 1, "PopupAnswerWrong");
			Assert.Contains("UI Root/PopUps/PopupAnswerWrong/NoEarnLives  \"You cannot gain more lives on this tour.\"", c.Show());
			Assert.DoesNotContain("ButtonEarnLives", c.Show());
		}
	}

	[Fact]
	public void Job43_RatingTheAppGivesALifeOnce()
	{
		using (GameFixture game = OutOfLives())
		{
			Commands c = game.Commands;
			c.Click(EarnsLife + "ButtonRateApp");
			// The button is off at once: a second tap before the answer comes asks for nothing more.
			Assert.Contains(EarnsLife + "ButtonRateApp  button \"Rate the app\" (off)", c.Show());
			c.Click(EarnsLife + "ButtonRateApp");
			Assert.True(c.WaitUntil(() => c.Show().Contains("UI Root/PopUps/PopupEarnedLives/Info  \"You now have 1 life.\""), 10), c.Show());
			c.Wait(1f);
			Assert.Equal(1, game.Server.FindUser("mario").tours.Sum(t => t.livesGained));
			Assert.Equal("true", UnityEngine.PlayerPrefs.GetString("voteAPP"));
			Assert.Equal("http://127.0.0.1:" + game.Port + "/app/android", UnityEngine.Application.LastOpenedURL);
			c.Click("UI Root/PopUps/PopupEarnedLives/ButtonRetry");
			Answer(c, 1, "PopupAnswerWrong");
			c.Click("UI Root/PopUps/PopupAnswerWrong/ButtonEarnLives");
			Assert.True(c.WaitUntil(() => c.Show().Contains(EarnsLife + "ButtonRateApp  button \"Rate the app\" (off)"), 10), c.Show());
		}
	}

	[Fact]
	public void Job37_ShortOfTDollarsEarnsThemThenBuysTheTour()
	{
		using (GameFixture game = ShortOfTDollars())
		{
			Commands c = game.Commands;
			// The daily countdown runs to 23:59:59.
			DateTime now = DateTime.Now;
			string shown = string.Concat(new[] { "H0", "H1", "M0", "M1" }.Select(n => game.Scene.EarnsTDollars.transform.Find("CountDown/" + n).GetComponent<UILabel>().text));
			Assert.True(shown == (23 - now.Hour).ToString("00") + (59 - now.Minute).ToString("00") || now.Second == 59, shown);
			EarnsTDollarsWith(game, EarnsT + "ButtonAdvertising");
			c.Click(EarnedT + "ButtonRetry");
			c.Wait(1f);
			c.Click(Tours + "Mini-games tour");
			Assert.True(c.WaitUntil(() => c.Show().Contains("PopupBeginTour/Message  \"This tour costs 30 T-dollars."), 10), c.Show());
		}
	}

	[Fact]
	public void Job38_ARewardSurveyAnsweredGivesTDollars()
	{
		using (GameFixture game = ShortOfTDollars())
		{
			Commands c = game.Commands;
			const string Answer = "UI Root/PanelSurveyGeneric/ScrollView/Grid/ButtonSurveyAnswer(Clone)[1]";
			c.Click(EarnsT + "ButtonSurvey");
			Assert.True(c.WaitUntil(() => c.Show().Contains("UI Root/PanelSurveyGeneric/Title  \"How often do you play?\"") && c.TryFind(Answer) != null, 10), c.Show());
			c.Wait(1f);
			c.Click(Answer);
			Assert.True(c.WaitUntil(() => c.Show().Contains(EarnedT + "Info  \"You now have 30 T-dollars.\""), 10), c.Show());
			GameServer.UserAccount luca = game.Server.FindUser("luca");
			Assert.Equal(30, luca.tdollars);
			Assert.Contains(20, luca.rewardSurveysDone);
		}
	}

	[Fact]
	public void Job38_40_WithNoSurveyOrNoAdTheEarnPopupSaysSo()
	{
		GameServer.State state = null;
		GameServer.Banner reward = null;
		using (GameFixture game = new GameFixture())
		{
			// The rewarded ad is not in the banners the game loads at home, but is added later.
			state = game.Server.State;
			reward = state.banners.First(b => b.view == "REWARD");
			state.banners = state.banners.Where(b => b != reward).ToArray();
			Commands c = game.Commands;
			ToTours(game, "luca");
			state.banners = state.banners.Append(reward).ToArray();
			c.Click(Tours + "Mini-games tour");
			Assert.True(c.WaitUntil(() => c.Show().Contains("# " + EarnsT.TrimEnd('/')), 10), c.Show());
			c.Wait(1f);
			// Meanwhile every reward survey got answered.
			foreach (GameServer.Survey survey in state.rewardSurveys)
			{
				game.Server.FindUser("luca").rewardSurveysDone.Add(survey.id);
			}
			c.Click(EarnsT + "ButtonSurvey");
			Assert.True(c.WaitUntil(() => c.Show().Contains(EarnsT + "BoxErrorGain  \"No survey available right now.\""), 5), c.Show());
			c.Wait(4f);
			Assert.DoesNotContain("BoxErrorGain", c.Show());
			c.Click(EarnsT + "ButtonAdvertising");
			Assert.True(c.WaitUntil(() => c.Show().Contains(EarnsT + "BoxErrorGain  \"No video available right now.\""), 5), c.Show());
			Assert.Equal(10, game.Server.FindUser("luca").tdollars);
		}
	}

	[Fact]
	public void Job37_WithNoUnityAdReadyTheEarnPopupSaysSo()
	{
		using (GameFixture game = ShortOfTDollars())
		{
			Commands c = game.Commands;
			UnityEngine.Advertisements.Advertisement.noFill = true;
			c.Click(EarnsT + "ButtonAdvertising");
			Assert.True(c.WaitUntil(() => c.Show().Contains(EarnsT + "BoxErrorGain  \"No video available right now.\""), 5), c.Show());
		}
	}

	[Fact]
	public void Job37_WhenTheAdMobVideoFailsToLoadTheEarnPopupSaysSo()
	{
		using (GameFixture game = new GameFixture())
		{
			game.Server.State.banners.First(b => b.view == "REWARD").adsEngineId = new GameServer.AdsEngine { id = 2, adsType = "ADMOB", configParams = "INTERSTITIALANDROIDID=reward-video" };
			Commands c = game.Commands;
			ToEarnsTDollars(game);
			SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.noFill = true;
			c.Click(EarnsT + "ButtonAdvertising");
			Assert.True(c.WaitUntil(() => c.Show().Contains(EarnsT + "BoxErrorGain  \"No video available right now.\""), 5), c.Show());
			Assert.DoesNotContain("PanelLoadingAds", c.Show());
		}
	}

	[Fact]
	public void Job39_SponsorContentSeenGivesTDollars()
	{
		using (GameFixture game = ShortOfTDollars())
		{
			Commands c = game.Commands;
			c.Click(EarnsT + "ButtonSponsor");
			Assert.True(c.WaitUntil(() => c.Show().Contains("UI Root/PanelBannerImage/BannerImage"), 10), c.Show());
			Assert.DoesNotContain("PanelBannerImage/ButtonClose", c.Show());
			// The close button comes after the content's duration (5 s).
			Assert.True(c.WaitUntil(() => c.Show().Contains("UI Root/PanelBannerImage/ButtonClose  button"), 8), c.Show());
			EarnsTDollarsWith(game, "UI Root/PanelBannerImage/ButtonClose");
			Assert.Equal(1, game.Server.FindUser("luca").sponsorViews[1]);
		}
	}

	[Fact]
	public void Job39_ASponsorVideoWatchedToItsEndGivesTDollars()
	{
		using (GameFixture game = ShortOfTDollars())
		{
			// luca has seen both sponsor images, so the server sends the video.
			GameServer.UserAccount luca = game.Server.FindUser("luca");
			luca.sponsorViews[1] = luca.sponsorViews[2] = 1;
			EarnsTDollarsWith(game, EarnsT + "ButtonSponsor");
			Assert.Equal(1, luca.sponsorViews[3]);
		}
	}

	[Fact]
	public void Job41_SharingOnFacebookGivesTDollars()
	{
		using (GameFixture game = ShortOfTDollars("99,fan@example.com,Fan,Tastic"))
		{
			EarnsTDollarsWith(game, EarnsT + "ButtonShare");
		}
	}

	[Fact]
	public void Job42_InvitingFriendsOnFacebookGivesTDollars()
	{
		using (GameFixture game = ShortOfTDollars())
		{
			EarnsTDollarsWith(game, EarnsT + "ButtonInvite");
		}
	}
}
