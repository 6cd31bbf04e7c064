/*
 * Exercises the dashboard and account panels, each test starting from a fresh GameFixture.
 * Dashboard logs in, opens a platform and waits for its score labels before tapping the menu
 * button, since the dashboard reads what the platform loads. Open, Under and Has are screen
 * helpers. Open clicks and waits for a panel's "# " line, Under filters Show() to lines below a
 * path, and Has asserts with the whole screen as its failure message. Results are compared with
 * the fixture server's user records, PlayerPrefs and the scene's cache. PushArrives feeds a
 * message into the messaging singleton and waits until the app has taken it.
 */
using System.Linq;
using SA.Common.Pattern;
using UnityEngine;
using Xunit;

/// <summary>Dashboard and account (issue 15): jobs 47-55 and 64, each from a fresh start through the dashboard.</summary>
public class ProfileTests
{
	const string Dash = "UI Root/PanelStack/PanelHome/PanelDashboard/";
	const string Menu = Dash + "DashboardStack/DashboardMenu/";
	const string Stack = Dash + "DashboardStack/";

	/// <summary>Logs in (with the user's password, or Facebook for none), opens a platform (its tours bring the score), then the dashboard.</summary>
	static Commands Dashboard(GameFixture game, string user)
	{
		Commands c = game.Commands;
		// A null user means the social login button is tapped instead of a password login. The
		// fixture then waits for the category screen.
		if (user != null)
		{
			game.LogIn(user);
		}
		else
		{
			c.Click(GameFixture.Login + "ButtonFacebook");
			game.AtCategories();
		}
		// The menu is on a platform's header: the dashboard's panels read what the platform loads.
		Assert.DoesNotContain("ButtonDashboard", c.Show());
		game.OpenPlatform();
		// The dashboard is opened only after the tours' T-dollar label appears, which shows the
		// score has loaded.
		Assert.True(c.WaitUntil(() => c.Show().Contains("PanelTours/Score/LabelTDollars"), 20), c.Show());
		c.Click(GameFixture.MenuButton);
		c.Wait(1f);
		return c;
	}

	static void Open(Commands c, string button, string panel)
	{
		c.Click(button);
		// The panel counts as open when its "# " line appears within 10 seconds. The short wait
		// after that lets its contents fill in.
		Assert.True(c.WaitUntil(() => c.Show().Contains("# " + panel), 10), c.Show());
		c.Wait(0.5f);
	}

	/// <summary>The lines of the screen under a path (the home's tours below are left out).</summary>
	static string Under(Commands c, string path)
	{
		// Leading '#' and spaces are trimmed before matching, so a line such as "# UI Root/Panel"
		// and one such as "UI Root/Panel/Label" are both kept.
		return string.Join("\n", c.Show().Split('\n').Where(l => l.TrimStart('#', ' ').StartsWith(path)));
	}

	static void Has(string part, string screen)
	{
		Assert.True(screen.Contains(part), "missing: " + part + "\n" + screen);
	}

	/// <summary>A push message reaches the device (what Google's service would deliver).</summary>
	static void PushArrives(Commands c)
	{
		Singleton<GoogleCloudMessageService>.Instance.lastMessage = "news";
		// The message is set on the singleton, then the test waits up to 10 seconds for the app to
		// clear it, which shows it was picked up.
		Assert.True(c.WaitUntil(() => Singleton<GoogleCloudMessageService>.Instance.lastMessage == "", 10));
	}

	[Fact]
	public void DashboardShowsTheScoreTheVoucherButtonAndTheNewNotificationsCockade()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = Dashboard(game, "giulia");
			string dash = c.Show();
			Has(Menu + "LabelTDollars  button \"250 T-dollars\"", dash);
			Has(Menu + "LabelPoints  \"420 points\"", dash);
			Has(Menu + "LabelCash  \"15 euro\"", dash);
			// Carriage returns are removed and a newline is required right after the label. This
			// means the line must end there, without an "(off)" suffix.
			Has(Menu + "ButtonVoucher  button \"Vouchers\"\n", dash.Replace("\r", ""));
			// No badge may show before any push has arrived.
			Assert.DoesNotContain("Cockade", dash);

			// A push arriving on home marks the notifications button the next time the dashboard opens.
			c.Click(Menu + "ButtonBack");
			c.Wait(1f);
			// The push arrives while the dashboard is closed. The badge must show when it is
			// opened again.
			PushArrives(c);
			c.Click(GameFixture.MenuButton);
			c.Wait(1f);
			Has(Menu + "ButtonNotifications/Cockade/Label  \"2\"", c.Show());
		}
	}

	[Fact]
	public void WithoutMoneyTheVoucherButtonIsOff()
	{
		using (GameFixture game = new GameFixture())
		{
			// This user has no money, so the voucher button is rendered but off.
			Commands c = Dashboard(game, "luca");
			Has(Menu + "ButtonVoucher  button \"Vouchers\" (off)", c.Show());
		}
	}

	[Fact]
	public void ProfileShowsNameAndToursAndAFacebookUserCannotChangeThePassword()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = Dashboard(game, "giulia");
			Open(c, Menu + "ButtonProfile", Stack + "PanelProfile");
			string profile = c.Show();
			Has(Stack + "PanelProfile/NameSurname  \"Giulia Bianchi\"", profile);
			Has(Stack + "PanelProfile/ToursCompleted  \"Tours completed: 0/4\"", profile);
			// A newline is appended so the check still works if this is the screen's last line.
			Has(Stack + "PanelProfile/ButtonChangePassword  button \"Change password\"\n", profile.Replace("\r", "") + "\n");
		}
		// A second fixture is built with a social account. Passing null to Dashboard logs in
		// through that account.
		using (GameFixture game = new GameFixture(fbAccount: "123,giulia@example.com,Giulia,Bianchi"))
		{
			Commands c = Dashboard(game, null);
			Open(c, Menu + "ButtonProfile", Stack + "PanelProfile");
			Has(Stack + "PanelProfile/ButtonChangePassword  button \"Change password\" (off)", c.Show());
		}
	}

	[Fact]
	public void ChangePasswordMarksAMismatchThenSavesTheNewPasswordForTheNextLogin()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = Dashboard(game, "giulia");
			Open(c, Menu + "ButtonProfile", Stack + "PanelProfile");
			Open(c, Stack + "PanelProfile/ButtonChangePassword", Dash + "PanelChangePassword");
			string form = Dash + "PanelChangePassword/";
			// The repeat field differs from the new password. The save must vibrate once, mark the
			// repeat field red and leave the server password unchanged.
			int vibrations = Handheld.VibrateCount;
			c.Type(form + "InputOldPassword", "giulia123");
			c.Type(form + "InputNewPassword", "secret9");
			c.Type(form + "InputRepeatPassword", "secret8");
			c.Click(form + "ButtonSave");
			c.Wait(1f);
			Assert.Equal(vibrations + 1, Handheld.VibrateCount);
			Has(form + "InputRepeatPassword  input \"secret8\" red", c.Show());
			Assert.Equal("giulia123", game.Server.FindUser("giulia").password);

			c.Type(form + "InputRepeatPassword", "secret9");
			c.Click(form + "ButtonSave");
			// A successful save is detected when the change-password panel deactivates.
			Assert.True(c.WaitUntil(() => !game.Scene.Profile.panelChangePassword.activeSelf, 10), c.Show());
			Assert.Equal("secret9", game.Server.FindUser("giulia").password);
			Assert.Equal("secret9", PlayerPrefs.GetString("password"));
			// The stored header is "Basic " followed by the Base64 of "user:password" in ASCII, so
			// it must be rebuilt with the new password.
			Assert.Equal("Basic " + System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes("giulia:secret9")), PlayerPrefs.GetString("pp.auth"));
		}
	}

	[Fact]
	public void ChangePersonalInfoRejectsABadEmailThenSavesCityEmailAndGender()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = Dashboard(game, "giulia");
			Open(c, Menu + "ButtonProfile", Stack + "PanelProfile");
			Open(c, Stack + "PanelProfile/ButtonChangePersonalInfo", Dash + "PanelChangePersonalInfo");
			string form = Dash + "PanelChangePersonalInfo/";
			// The birth date is displayed as day-month-year but stored on the server as
			// year-month-day, as the check further down shows.
			Has(form + "InputBirthDate  input \"03-11-1992\"", c.Show());
			Has(form + "ButtonWoman/Selected", c.Show());
			int vibrations = Handheld.VibrateCount;
			c.Type(form + "InputEmail", "giulia@");
			// An email with nothing after '@' is rejected with one vibration and a red field, and
			// no save happens.
			c.Click(form + "ButtonSave");
			c.Wait(1f);
			Assert.Equal(vibrations + 1, Handheld.VibrateCount);
			Has(form + "InputEmail  input \"giulia@\" red", c.Show());

			c.Type(form + "InputEmail", "giulia@mail.it");
			c.Type(form + "InputCity", "Bologna");
			c.Click(form + "ButtonMan");
			c.Click(form + "ButtonSave");
			Assert.True(c.WaitUntil(() => !game.Scene.Profile.panelChangePersonalInfo.activeSelf, 10), c.Show());
			GameServer.UserAccount user = game.Server.FindUser("giulia");
			// The values are compared in the order city, email, gender, birth date. Tapping Man
			// saves gender "M".
			Assert.Equal(new[] { "Bologna", "giulia@mail.it", "M", "1992-11-03" }, new[] { user.city, user.email, user.gender, user.birthDate });
			// The client's cached user is updated as well, not only the server record.
			Assert.Equal("M", game.Scene.Cache.User.gender);
		}
	}

	[Fact]
	public void RankingListsThePodiumAndAppendsTheUsersOwnRow()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = Dashboard(game, "luca");
			Open(c, Menu + "ButtonRanking", Stack + "PanelRanking");
			string grid = Stack + "PanelRanking/Grid/ItemRanking(Clone)";
			// The check waits for a third row, which is where the user's own row goes.
			Assert.True(c.WaitUntil(() => c.Show().Contains(grid + "[2]"), 5), c.Show());
			string daily = c.Show();
			// The top rows come first, holding the first and second entries. The user's own row is
			// appended third, showing position 4 and the marker sprite.
			Has(grid + "/Username  \"giulia\"", daily);
			Has(grid + "/CupPosition  \"1\"", daily);
			Has(grid + "[1]/Username  \"mario\"", daily);
			Has(grid + "[2]/Username  \"luca\"", daily);
			Has(grid + "[2]/Position  \"4\"", daily);
			Has(grid + "[2]/MyPosition  sprite my_position", daily);
			// Only one row may carry the own-position marker.
			Assert.Single(daily.Split('\n'), l => l.Contains("MyPosition"));

			c.Click(Stack + "PanelRanking/ButtonMonthly");
			c.Wait(0.5f);
			string monthly = c.Show();
			// On the monthly tab there is no fourth row. The user's name and marker each appear
			// exactly once.
			Assert.DoesNotContain(grid + "[3]", monthly);
			Assert.Single(monthly.Split('\n'), l => l.Contains("/Username  \"luca\""));
			Assert.Single(monthly.Split('\n'), l => l.Contains("MyPosition"));
		}
	}

	[Fact]
	public void BadgesShowTheTourExperienceAndCupTabs()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = Dashboard(game, "giulia");
			Open(c, Menu + "ButtonBadges", Stack + "PanelBadges");
			string grid = Stack + "PanelBadges/ScrollView/Grid/ItemBadge(Clone)";
			Has(grid + "/Title  \"Starter tour completed\"", c.Show());
			c.Click(Stack + "PanelBadges/ButtonExperience");
			c.Wait(0.5f);
			Has(grid + "[1]/Title  \"Level 3 reached\"", c.Show());
			// Under limits the check to dashboard lines, so the same text in the home's tour list
			// behind it can't match.
			Assert.DoesNotContain("Starter tour", Under(c, Stack));
			c.Click(Stack + "PanelBadges/ButtonCup");
			c.Wait(0.5f);
			Has(grid + "/Title  \"Weekly runner-up\"", c.Show());
			// The cup tab holds a single badge, so no second grid row exists.
			Assert.DoesNotContain(grid + "[1]", c.Show());
		}
	}

	[Fact]
	public void DraggingToAVoucherAndSendingRequestsItAndSpendsTheMoney()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = Dashboard(game, "giulia");
			Open(c, Menu + "ButtonVoucher", "UI Root/PanelRequestVoucher");
			string panel = Under(c, "UI Root/PanelRequestVoucher");
			Has("UI Root/PanelRequestVoucher/ScrollView/Grid/ItemVoucher(Clone)/Value  \"5\"", panel);
			Has("ItemVoucher(Clone)[1]/Value  \"10\"", panel);
			// With 15 euro, vouchers of 5 and 10 are offered, but 20 is out of reach.
			Assert.DoesNotContain("\"20\"", panel);

			// Dragging the second voucher 250 to the left selects the 10 voucher. Sending it
			// leaves 15 − 10 = 5 on the server.
			c.Drag("UI Root/PanelRequestVoucher/ScrollView/Grid/ItemVoucher(Clone)[1]", -250, 0);
			c.Wait(1f);
			c.Click("UI Root/PanelRequestVoucher/ButtonSend");
			Assert.True(c.WaitUntil(() => c.Show().Contains("# UI Root/PopUps/PopupInfo"), 10), c.Show());
			Has("We sent you an email", c.Show());
			Assert.Equal(5, game.Server.FindUser("giulia").money);
			c.Click("UI Root/PopUps/PopupInfo/ButtonClose");
			// Closing the info pop-up also closes the request panel and refreshes the cash label
			// to 5.
			Assert.True(c.WaitUntil(() => !game.Scene.PanelRequestVoucher.activeSelf && c.Show().Contains(Menu + "LabelCash  \"5 euro\""), 5), c.Show());
		}
	}

	[Fact]
	public void WithNoVoucherWithinReachTheNoVoucherRowShowsWithoutSend()
	{
		using (GameFixture game = new GameFixture())
		{
			// Three euro is set before the dashboard loads, below the smallest voucher of 5.
			game.Server.FindUser("giulia").money = 3;
			Commands c = Dashboard(game, "giulia");
			Open(c, Menu + "ButtonVoucher", "UI Root/PanelRequestVoucher");
			string panel = c.Show();
			Has("Grid/ItemNoVoucher(Clone)  \"No voucher available yet: keep playing!\"", panel);
			Assert.DoesNotContain("ButtonSend", panel);
		}
	}

	[Fact]
	public void APromoCodeFromTheHiddenButtonRaisesTheScore()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = Dashboard(game, "giulia");
			Assert.DoesNotContain("ButtonRedeemCode", c.Show());
			// The redeem button is absent until the T-dollar label has been tapped four times.
			for (int i = 0; i < 4; i++)
			{
				c.Click(Menu + "LabelTDollars");
			}
			Open(c, Menu + "ButtonRedeemCode", "UI Root/PanelPromoCode");
			int vibrations = Handheld.VibrateCount;
			// Sending an empty code vibrates once and marks the input red.
			c.Click("UI Root/PanelPromoCode/ButtonSend");
			Assert.Equal(vibrations + 1, Handheld.VibrateCount);
			Has("UI Root/PanelPromoCode/InputPromoCode  input \"\" (Promo code) red", c.Show());

			c.Type("UI Root/PanelPromoCode/InputPromoCode", "promo10");
			c.Click("UI Root/PanelPromoCode/ButtonSend");
			Assert.True(c.WaitUntil(() => c.Show().Contains("# UI Root/PopUps/PopupInfo"), 10), c.Show());
			Has("You got 10 points and 10 T-dollars on Arcade. Welcome to the arcade", c.Show());
			// The code adds 10 to each score: points go from 420 to 430 and T-dollars from 250 to
			// 260.
			Assert.Equal(430, game.Server.FindUser("giulia").points);
			c.Click("UI Root/PopUps/PopupInfo/ButtonClose");
			c.Click("UI Root/PanelPromoCode/ButtonBack");
			// The dashboard's T-dollar label shows the new total only after both the pop-up and
			// the promo panel are closed.
			Assert.True(c.WaitUntil(() => c.Show().Contains(Menu + "LabelTDollars  button \"260 T-dollars\""), 5), c.Show());
		}
	}

	[Fact]
	public void TheNotificationListSelectsAndDeletes()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = Dashboard(game, "giulia");
			PushArrives(c);
			Open(c, Menu + "ButtonNotifications", Stack + "PanelPushNotification");
			string grid = Stack + "PanelPushNotification/ScrollView/Grid/ItemPushNotification(Clone)";
			Has(grid + "/Title  \"Welcome\"", c.Show());
			Has(grid + "[1]/Title  \"Instant win\"", c.Show());

			// Only the second item is ticked, so Delete removes it and the first stays, in both
			// the grid and the cached list.
			c.Click(grid + "[1]/Toggle");
			c.Click(Stack + "PanelPushNotification/ButtonDelete");
			c.Wait(0.5f);
			Has(grid + "/Title  \"Welcome\"", c.Show());
			Assert.DoesNotContain("Instant win", Under(c, Stack));
			Assert.Single(game.Scene.Cache.GetPushNotification());

			// Select all ticks every remaining row. Delete then empties both the grid and the
			// cache.
			c.Click(Stack + "PanelPushNotification/ToggleSelectAll");
			Has(grid + "/Toggle  toggle [x]", c.Show());
			c.Click(Stack + "PanelPushNotification/ButtonDelete");
			c.Wait(0.5f);
			Assert.DoesNotContain("ItemPushNotification", c.Show());
			Assert.Empty(game.Scene.Cache.GetPushNotification());
		}
	}

	[Fact]
	public void ANewNotificationPopsUpAndGoesAwayAfterItsTime()
	{
		using (GameFixture game = new GameFixture())
		{
			// On a platform's tours, the dashboard not yet opened in this run.
			Commands c = game.Commands;
			game.LogIn("giulia");
			game.OpenPlatform();
			// The push arrives before the dashboard has been opened, so it shows as the floating
			// notification pop-up.
			PushArrives(c);
			c.Wait(0.5f);
			Has("UI Root/PanelNotifications/ScrollView/Grid/ItemListPushNotification(Clone)/Message  \"You have 2 new notifications\"", c.Show());
			// A tap on it opens the dashboard's list; the pop-up still goes away on its own.
			c.Click("UI Root/PanelNotifications/ScrollView/Grid/ItemListPushNotification(Clone)");
			// The pop-up must hide by itself within 6 seconds even after being tapped.
			Assert.True(c.WaitUntil(() => !game.Scene.Notifications.gameObject.activeSelf, 6), c.Show());
			Has(Stack + "PanelPushNotification/ScrollView/Grid/ItemPushNotification(Clone)/Title  \"Welcome\"", c.Show());
			// Once hidden, the pop-up's grid has no rows left.
			Assert.Equal(0, game.Scene.Notifications.grid.transform.childCount);
		}
	}
}
