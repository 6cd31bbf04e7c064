/*
 * Drives the home screen end to end through a GameFixture. Each test logs in, walks categories and
 * platforms with Commands clicks and waits, then checks the text that Show() renders against the
 * fixture server's State, PlayerPrefs and the scene's services. The path constants must match the
 * hierarchy paths that Show() prints, so renaming a panel breaks every lookup built from Header or
 * Stack. Restart builds a second scene on the same port and data folder, which is how the tests
 * check what survives a new start. Each fixture is disposed when its using block ends.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Home (issue 9): categories, platforms, the tour list, backing out, the platform radio and the ads per screen.</summary>
public class HomeTests
{
	const string Header = "UI Root/PanelStack/PanelHome/HomeStack/PanelCategories/Header/";
	const string Stack = "UI Root/PanelStack/PanelHome/HomeStack/PanelCategories/CategoryStack/";
	const string Root = Stack + "PanelCategoryRoot/";
	/// <summary>
	/// Points at the first platform button in the cloned category grid. Appending "[1]" selects the
	/// second button, as the later tests do.
	/// </summary>
	const string Category = Stack + "PanelCategory(Clone)/Grid/BtPlatform(Clone)";
	const string Tours = Stack + "PanelTours/";

	/// <summary>Category "Quiz", then its first platform (General Knowledge); a second more for the tour list to come in.</summary>
	static void OpenPlatform(GameFixture game)
	{
		game.OpenPlatform();
		game.Commands.Wait(1f);
	}

	/// <summary>The app started again on the same data folder (PlayerPrefs kept), then the intro's play.</summary>
	static Commands Restart(GameFixture game)
	{
		// The engine loop is reset before the new Scene is built. The new Settings use the
		// fixture's port and data folder, so only what was saved there carries over.
		EngineLoop.Reset();
		Settings settings = new Settings { ServerUrl = "http://127.0.0.1:" + game.Port, DataFolder = game.DataFolder };
		Commands c = new Commands(Scene.Build(settings));
		c.Wait(1f);
		// A rebuilt scene opens on the intro panel, so play must be tapped before the home can
		// appear.
		c.Click("UI Root/PanelStack/PanelIntro/ButtonPlay");
		return c;
	}

	static string Word(GameServer.Language[] names)
	{
		// First throws InvalidOperationException if no name has the "en" code, which fails the
		// test rather than comparing against a missing word.
		return names.First(n => n.languagePK.code == "en").word;
	}

	[Fact]
	public void ACategoryListsItsPlatformsAndTheSavedPathReplaysOnTheNextStart()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			game.LogIn("mario");
			game.OpenCategory();
			// Polls for up to 10 seconds until the first platform's icon is rendered. On failure
			// the message is the whole screen dump.
			Assert.True(c.WaitUntil(() => c.Show().Contains(Category + "/Icon"), 10), c.Show());
			// The first platform category of the server's first category is taken as the one on
			// screen. The title and each platform button are then checked against it.
			GameServer.PlatformCategory quiz = game.Server.State.categories[0].platformCategories[0];
			string shown = c.Show();
			Assert.Contains(Header + "HeaderCategory/Title  \"" + Word(quiz.categoryNames) + "\"", shown);
			foreach (GameServer.Platform p in quiz.platforms)
			{
				Assert.Contains("button \"" + p.description + "\"", shown);
			}
			Assert.Contains(Category + "/Icon index_1  image 256x256", shown);

			c.Wait(1f);
			c.Click(Category);
			c.Wait(2f);
			// The saved stack lists category then platform ids, each followed by ';'. For example,
			// category 2 and platform 1 give "CATEGORY_ID:2;PLATFORM_ID:1;".
			Assert.Equal("CATEGORY_ID:" + quiz.id + ";PLATFORM_ID:" + quiz.platforms[0].id + ";", PlayerPrefs.GetString(CategoryPanelScript.PP_CATEGORY_STACK));

			// Started again: the saved login and the saved path bring back the same tour list.
			c = Restart(game);
			// The wait is longer here because the restart must replay the saved login and then the
			// saved path before any tour row appears.
			Assert.True(c.WaitUntil(() => c.Show().Contains(Tours + "ScrollView/GridTours/TourItem"), 20), c.Show());
			Assert.Contains(Header + "HeaderPlatform/Title  \"" + quiz.platforms[0].description + "\"", c.Show());
		}
	}

	[Fact]
	public void APlatformOpensItsToursSavesThePathAndLoadsTheBanners()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			game.LogIn("mario");
			OpenPlatform(game);
			Assert.Equal(1, game.Scene.Service.PLATFORM_ID);
			Assert.Equal("CATEGORY_ID:2;PLATFORM_ID:1;", PlayerPrefs.GetString(CategoryPanelScript.PP_CATEGORY_STACK));
			Assert.Contains(Header + "HeaderPlatform/Title  \"Questions on everything\"", c.Show());
			// Once a platform is open, its header replaces the category header.
			Assert.False(game.Scene.HeaderCategory.activeSelf);
			// The mascot bundle is asked for at the platform's bundle address.
			Assert.Equal("mascotte_default", game.Scene.Service.PLATFORM_ASSETBUNDLE_MASCOTTE);
			// Bundles are requested from the fixture server's /bundles path on its own port.
			Assert.Equal("http://127.0.0.1:" + game.Port + "/bundles", AssetBundleMagic.Instance.BundlesBaseUrl);
			Assert.True(c.WaitUntil(() => game.Scene.Cache.bannerResponseLoaded, 5));
			// The expected count is the banners whose platformId is 0 plus those for platform 1,
			// the platform just opened.
			Assert.Equal(game.Server.State.banners.Count(b => b.platformId == 0 || b.platformId == 1), game.Scene.Cache.Banners.Length);
		}
	}

	[Fact]
	public void TheHomeListShowsPacksThenToursWithTheUsersScoreAndAnErrorReloads()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			game.LogIn("giulia");
			// The password changes on the server meanwhile: the list is refused (not authorized).
			GameServer.UserAccount user = game.Server.FindUser("giulia");
			// Changing the password on the server after login makes the next authenticated request
			// fail.
			user.password = "changed";
			// The last refill comes as epoch milliseconds.
			user.lastRefillTimestampMs = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			OpenPlatform(game);
			Assert.True(c.WaitUntil(() => c.Show().Contains("PopupError/Message  \"You are not allowed to play this tour.\""), 10), c.Show());
			// A refused list must leave the grid without any tour rows.
			Assert.DoesNotContain("GridTours/TourItem", c.Show());

			// Restoring the password before Reload lets the same request succeed on its second
			// try.
			user.password = "giulia123";
			c.Click("UI Root/PopUps/PopupError/ButtonReload");
			// Survey packs first, then the tours, each cell named after its item.
			GameServer.State st = game.Server.State;
			// This is the order of the user's level, not its id. Tours are kept when their level
			// order is at most this value.
			int level = st.LevelById(user.levelId).order;
			// Survey packs of platform 1 come first, then its tours within reach. For example,
			// with a user at order 3, a tour at order 4 is left out. Each name gets the
			// "TourItem(Clone) - " prefix that the cells carry.
			string[] expected = st.surveyPacks.Where(p => p.platformId == 1).Select(p => p.descriptions.en)
				.Concat(st.tours.Where(t => t.platformId == 1 && t.levelId.order <= level).Select(t => t.descriptions.en))
				.Select(n => "TourItem(Clone) - " + n).ToArray();
			// Only children whose names start with "TourItem" are read, so other objects in the
			// grid don't affect the comparison.
			Func<string[]> items = () => game.Scene.Home.gridTours.GetChildList().Select(t => t.name).Where(n => n.StartsWith("TourItem")).ToArray();
			// SequenceEqual also checks order, so packs must come before tours.
			Assert.True(c.WaitUntil(() => items().SequenceEqual(expected), 10), string.Join(", ", items()));
			string shown = c.Show();
			Assert.Contains(Tours + "Score/LabelTDollars  \"" + user.tdollars + " T-dollars\"", shown);
			Assert.Contains(Tours + "Score/LabelPoints  \"" + user.points + " points\"", shown);
			Assert.Contains(Tours + "Levels/Level  \"" + level + "\"", shown);
			// LevelNext3 shows the level three above the current one. For example, level 2 shows
			// "5".
			Assert.Contains(Tours + "Levels/LevelNext3  \"" + (level + 3) + "\"", shown);

			// A platform without tours: the error pop-up without reload.
			c.Click(Header + "ButtonBack");
			c.Wait(1f);
			c.Click(Category + "[1]");
			Assert.True(c.WaitUntil(() => c.Show().Contains("PopupError/Message  \"No tours available right now. Come back soon!\""), 10), c.Show());
			// The "no tours" error has no reload button, unlike the refused-list error above.
			Assert.DoesNotContain("ButtonReload", c.Show());
		}
	}

	[Fact]
	public void BackLeavesThePlatformThenTheCategory()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			game.LogIn("mario");
			OpenPlatform(game);
			c.Click(Header + "ButtonBack");
			c.Wait(1f);
			// Leaving the platform sets PLATFORM_ID to -1 and deletes the saved path key outright.
			Assert.Equal(-1, game.Scene.Service.PLATFORM_ID);
			Assert.False(PlayerPrefs.HasKey(CategoryPanelScript.PP_CATEGORY_STACK));
			string shown = c.Show();
			// An open panel appears in Show() as a line starting with "# " and its path.
			Assert.Contains("# " + Stack + "PanelCategory(Clone)", shown);
			Assert.Contains(Header + "HeaderCategory/Title  \"Quiz\"", shown);
			Assert.DoesNotContain("HeaderPlatform", shown);

			c.Click(Header + "ButtonBack");
			c.Wait(1f);
			shown = c.Show();
			// Root ends in '/', while a panel's own line has no trailing slash, so the slash is
			// trimmed.
			Assert.Contains("# " + Root.TrimEnd('/'), shown);
			// At the root the back button is still rendered but is off.
			Assert.Contains(Header + "ButtonBack  button \"Back\" (off)", shown);
		}
	}

	[Fact]
	public void ThePlatformRadioKeepsItsChoiceForTheNextStart()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			game.LogIn("mario");
			// Picking a radio sets the platform at once, without opening a category. The Check
			// child then moves from Radio1 to Radio3.
			c.Click(Root + "PlatformChoice/Radio3");
			Assert.Contains(Root + "PlatformChoice/Radio3/Check", c.Show());
			Assert.DoesNotContain(Root + "PlatformChoice/Radio1/Check", c.Show());
			Assert.Equal(3, game.Scene.Service.PLATFORM_ID);

			c = Restart(game);
			// After a restart the chosen platform is still 3.
			Assert.Equal(3, c.Scene.Service.PLATFORM_ID);
		}
	}

	[Fact]
	public void EachPlatformsToursScreenShowsItsOwnBannerAndInterstitialThroughTheAdStandIns()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			game.LogIn("mario");
			OpenPlatform(game);
			// The video is logged once the tours screen appears; the whole log is the failure
			// message.
			Assert.True(c.WaitUntil(() => game.Log.ToString().Contains("[Ads] show video"), 10), game.Log.ToString());
			Assert.Contains(" BANNER at LowerCenter (test-banner)", game.Log.ToString());
			// The ad loading overlay must be hidden again once the ads have run.
			Assert.False(game.Scene.LoadingAds.gameObject.activeSelf);

			// Another platform shows its own interstitial, not the first one's again.
			c.Click(Header + "ButtonBack");
			c.Wait(1f);
			c.Click(Category + "[1]");
			Assert.True(c.WaitUntil(() => game.Log.ToString().Contains("[Ad] interstitial (soon-interstitial) shown"), 10), game.Log.ToString());
			// Exactly one "[Ads] show video" line may exist in the whole log, so the second
			// platform's screen must not replay the first one's video.
			Assert.Single(game.Log.ToString().Split('\n'), l => l.Contains("[Ads] show video"));
		}
	}
}
