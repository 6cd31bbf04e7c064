/*
 * Covers app-wide behaviour: sound and music settings that survive a restart, switching language,
 * push notifications merged into the cache, the error popup's reload and back-home paths, the back
 * key walking down the panel stack, and quitting. Most tests log in on a fresh GameFixture and
 * drive the UI with Commands. Some stop and restart the fake server, or change its state partway
 * through, to force a given path. Quitting is seen through EngineLoop.QuitRequested, not by ending
 * the process.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Issue 16: settings (sound, music, language), push notifications, the error pop-up's reload, the back key and quit.</summary>
public class SystemTests
{
	const string Categories = "UI Root/PanelStack/PanelHome/HomeStack/PanelCategories/";
	const string Dashboard = "UI Root/PanelStack/PanelHome/PanelDashboard/";
	const string Setting = Dashboard + "PanelSetting/";

	[Fact]
	public void SwitchingMusicAndSoundOffSilencesThemAcrossARestart()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			game.LogIn("mario");
			Assert.True(game.Scene.Music.music.isPlaying);
			game.OpenMenu("ButtonSettings");
			c.Click(Setting + "ButtonMusic");
			c.Click(Setting + "ButtonSound");
			Assert.False(game.Scene.Music.music.isPlaying);
			Assert.Contains(Setting + "ButtonMusic/Off  sprite checkbox_off", c.Show());
			Assert.Contains(Setting + "ButtonSound/Off  sprite checkbox_off", c.Show());

			// The program starts again on the same data folder.
			EngineLoop.Reset();
			Settings settings = new Settings();
			settings.ServerUrl = "http://127.0.0.1:" + game.Port;
			settings.DataFolder = game.DataFolder;
			Scene scene = Scene.Build(settings);
			Commands again = new Commands(scene);
			again.Wait(2f);
			Assert.False(scene.Music.music.isPlaying);
			Assert.False(scene.Music.IsSoundOn());
			// After the restart both toggles show off: the music Off sprite is active and the
			// sound On sprite is not.
			Assert.True(again.Find(Setting + "ButtonMusic/Off").activeSelf);
			Assert.False(again.Find(Setting + "ButtonSound/On").activeSelf);
		}
	}

	[Fact]
	public void ChoosingPortugueseRelabelsWhatIsOnScreen()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			game.LogIn("mario");
			game.OpenMenu("ButtonSettings");
			Assert.Contains(Setting + "Title  \"Settings\"", c.Show());
			c.Click(Setting + "ButtonLanguagePT");
			string shown = c.Show();
			Assert.Contains(Setting + "Title  \"Definições\"", shown);
			Assert.Contains(Setting + "ButtonLogout  button \"Sair\"", shown);
			Assert.Contains("DashboardMenu/ButtonProfile  button \"Perfil\"", shown);
			// The choice is saved in PlayerPrefs under the language key, which is what a later
			// start reads.
			Assert.Equal("PT", PlayerPrefs.GetString(LanguageLoader.LANGUAGE_KEY));
			Assert.Equal("Português", c.Find(Setting + "LanguageCurrent").GetComponent<BtLanguage>().label.text);
		}
	}

	[Fact]
	public void APushAfterLoginLoadsTheNewNotificationsIntoCockadeAndPopUp()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			game.LogIn("mario");
			game.OpenPlatform();
			GameServer.UserAccount user = game.Server.FindUser("mario");
			// The push is sent only after the device token reaches the server; otherwise it would
			// have nowhere to go.
			Assert.True(c.WaitUntil(() => user.deviceToken.Length > 0, 20));
			Assert.Equal(0, game.Scene.Cache.GetPushNotification().Count);

			c.Run("push New tours");
			Assert.True(c.WaitUntil(() => c.Show().Contains("\"You have 2 new notifications\""), 30), c.Show());
			// After the push the cache holds the server's whole notification list, two entries
			// here, which the menu badge shows.
			Assert.Equal(game.Server.State.notifications.Length, game.Scene.Cache.GetPushNotification().Count);
			c.Click(GameFixture.MenuButton);
			c.Wait(1f);
			Assert.Contains("ButtonNotifications/Cockade/Label  \"2\"", c.Show());
		}
	}

	[Fact]
	public void APushWhoseListRepeatsTheCachedNotificationsAddsOnlyTheNewOne()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			game.LogIn("mario");
			game.OpenPlatform();
			c.Run("push New tours");
			Assert.True(c.WaitUntil(() => game.Scene.Cache.GetPushNotification().Count == 2, 30), c.Show());
			c.Wait(6f);
			// A third notification, and the server sends the whole list again.
			GameServer.State st = game.Server.State;
			st.notifications = st.notifications.Append(new GameServer.PushNotification { id = 3, title = "Art tour", message = "A new tour is out." }).ToArray();
			// Clearing the seen list makes the server send all three notifications again, the two
			// cached ones included.
			game.Server.FindUser("mario").notificationsSeen.Clear();
			c.Run("push Art tour");
			Assert.True(c.WaitUntil(() => c.Show().Contains("\"You have 1 new notification\""), 30), c.Show());
			// Only id 3 is added: the cache keeps ids 1, 2, 3 once each, and the popup counts a
			// single new notification.
			Assert.Equal(new[] { 1, 2, 3 }, game.Scene.Cache.GetPushNotification().Select(n => n.id));
		}
	}

	[Fact]
	public void ReloadRepeatsTheHomeListOnceTheServerIsBackAndBackHomeLeavesAnUnpublishedTour()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			game.LogIn("mario");
			// The server is stopped after login, so opening the platform fails and shows the error
			// popup instead of tours.
			game.Server.Stop();
			game.OpenCategory();
			c.Click(GameFixture.Platform);
			Assert.True(c.WaitUntil(() => c.Show().Contains("PopupError/ButtonReload  button \"Try again\""), 20), c.Show());
			Assert.DoesNotContain("GridTours/TourItem", c.Show());

			game.Server.Start(game.Port);
			// Reload repeats the failed request against the restarted server, and the tour list
			// fills.
			c.Click("UI Root/PopUps/PopupError/ButtonReload");
			string tour = Categories + "CategoryStack/PanelTours/ScrollView/GridTours/TourItem(Clone) - Starter tour";
			Assert.True(c.WaitUntil(() => c.TryFind(tour) != null, 20), c.Show());
			Assert.DoesNotContain("PopupError", c.Show());

			// The tour is withdrawn meanwhile: the error offers only the way back home.
			c.Wait(1f);
			int id = c.Find(tour).GetComponent<TourPopulate>().Tour.id;
			// Unpublishing the tour on the server makes the next request fail in a way that offers
			// only Back home, with no reload.
			game.Server.State.tours.First(t => t.id == id).published = false;
			c.Click(tour);
			Assert.True(c.WaitUntil(() => c.Show().Contains("PopupError/ButtonBackHome"), 20), c.Show());
			Assert.DoesNotContain("PopupError/ButtonReload", c.Show());
			c.Wait(1f);
			c.Click("UI Root/PopUps/PopupError/ButtonBackHome");
			// Back home rebuilds the list without the withdrawn tour.
			Assert.True(c.WaitUntil(() => !game.Scene.UIRoot.GetComponentsInChildren<TourPopulate>().Any(t => t.Tour != null && t.Tour.id == id), 20), c.Show());
			Assert.DoesNotContain("PopupError", c.Show());
			Assert.Contains("# " + Categories + "CategoryStack/PanelTours", c.Show());
		}
	}

	[Fact]
	public void ReloadResendsAnAnswerThatFailedWhileTheServerWasDown()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			game.LogIn("mario");
			game.OpenPlatform();
			string answer = "UI Root/PanelStack/PanelHome/HomeStack/PanelQuestionTextMultipleAnswer(Clone)/Grid/BtAnswer(Clone) index_0/Label";
			foreach (string step in new[] { GameFixture.Tours + "/ScrollView/GridTours/TourItem(Clone) - Science tour", "UI Root/PopUps/PopupBeginTour/ButtonConfirm", "UI Root/PopUps/PopupIntro/ButtonBegin", answer })
			{
				game.WaitFor(step, 20);
				c.Wait(1f);
				if (step == answer)
				{
					// The server goes down only just before the answer click, so the tour was
					// already bought and only the answer request fails.
					game.Server.Stop();
				}
				c.Click(step);
			}
			game.WaitFor("UI Root/PopUps/PopupError/ButtonReload", 20);
			// Points are still at 40 while the answer is unsent; after the reload they reach 50,
			// so the resent answer counts once.
			Assert.Equal(40, game.Server.FindUser("mario").points);

			game.Server.Start(game.Port);
			c.Click("UI Root/PopUps/PopupError/ButtonReload");
			Assert.True(c.WaitUntil(() => c.Show().Contains("UI Root/PopUps/PopupAnswerCorrect/Panel/Info  \"Right answer!\""), 20), c.Show());
			Assert.Equal(50, game.Server.FindUser("mario").points);
		}
	}

	[Fact]
	public void TheBackKeyClosesTheTopPanelAndOnTheRootAsksToQuit()
	{
		// The fixture starts at the intro screen, so the tutorial path is part of this test.
		using (GameFixture game = new GameFixture(atIntro: true))
		{
			Commands c = game.Commands;
			c.Click("UI Root/PanelStack/PanelIntro/ButtonPlay");
			c.Wait(1.5f);
			c.Key(KeyCode.Escape);
			c.Wait(1f);
			// Back on the tutorial leaves it open and shows no exit popup.
			Assert.Contains("# UI Root/PanelStack/PanelTutorial", c.Show());
			Assert.DoesNotContain("PopupExit", c.Show());
			c.Click("UI Root/PanelStack/PanelTutorial/ButtonStart");
			c.Wait(1f);
			game.LogIn("mario");
			game.OpenPlatform();
			Assert.True(c.WaitUntil(() => c.Show().Contains("GridTours/TourItem"), 20), c.Show());
			c.Click(GameFixture.MenuButton);
			c.Wait(1f);

			// Dashboard, tours, platforms: one layer a press.
			string[] tops = { "PanelHome/PanelDashboard", "CategoryStack/PanelTours", "CategoryStack/PanelCategory(Clone)", "CategoryStack/PanelCategoryRoot" };
			// Each press removes tops[i] and uncovers tops[i+1]. The loop stops one short, so the
			// last press, on the root, is handled after it.
			for (int i = 0; i < tops.Length - 1; i++)
			{
				Assert.Contains(tops[i], c.Show());
				c.Key(KeyCode.Escape);
				c.Wait(1f);
				Assert.DoesNotContain(tops[i], c.Show());
				Assert.Contains("# UI Root/PanelStack/PanelHome/HomeStack/PanelCategories/" + tops[i + 1], c.Show());
				Assert.DoesNotContain("PopupExit", c.Show());
			}
			c.Key(KeyCode.Escape);
			c.Wait(1f);
			Assert.Contains("PopupExit/ButtonQuit", c.Show());
			// The exit popup only asks; no quit has been requested yet.
			Assert.False(EngineLoop.QuitRequested);
		}
	}

	[Fact]
	public void TwoBackPressesUnderASecondApartLeaveTheFirstPanelsButtonsOn()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			game.LogIn("giulia");
			game.OpenMenu("ButtonInstantWin");
			game.WaitFor("UI Root/PanelInstantWin/ButtonInfo", 20);
			c.Wait(1f);
			c.Click("UI Root/PanelInstantWin/ButtonInfo");
			c.Wait(2f);
			// The contest info closes, then the slot under it, 0.85 s later.
			c.Key(KeyCode.Escape);
			// The second press comes 0.85 seconds after the first, less than a second apart.
			c.Wait(0.85f);
			c.Key(KeyCode.Escape);
			c.Wait(3f);
			Assert.DoesNotContain("# UI Root/PanelInstantWin", c.Show());
			c.Click(Dashboard + "DashboardStack/DashboardMenu/ButtonInstantWin");
			game.WaitFor("UI Root/PanelInstantWin/ButtonInfo", 20);
			c.Wait(1f);
			c.Click("UI Root/PanelInstantWin/ButtonInfo");
			c.Wait(2f);
			c.Click("UI Root/PanelInfoInstantWin/ButtonBack");
			c.Wait(2f);
			// The reopened info panel's Back button still closes it, so the quick double press
			// left the buttons usable.
			Assert.DoesNotContain("# UI Root/PanelInfoInstantWin", c.Show());
		}
	}

	[Fact]
	public void ConfirmingTheExitPopUpQuits()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			game.LogIn("mario");
			c.Key(KeyCode.Escape);
			c.Wait(1f);
			c.Click("UI Root/PopUps/PopupExit/ButtonCancel");
			c.Wait(1f);
			// Cancel closes the exit popup without quitting, and the next back press opens it
			// again.
			Assert.DoesNotContain("PopupExit", c.Show());
			c.Key(KeyCode.Escape);
			c.Wait(1f);
			c.Click("UI Root/PopUps/PopupExit/ButtonQuit");
			Assert.True(EngineLoop.QuitRequested);
		}
	}
}
