/*
 * Checks the app's start: the login screen that shows first, a login that reaches home with the
 * server's categories and the account's score, and an empty password that the client rejects
 * without calling the server. Each test uses a fresh GameFixture and reads the screen through the
 * Show listing.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The start (issue 7): the first screen, a login that reaches home, and the invalid-input path.</summary>
public class StartTests
{
	const string Login = GameFixture.Login;

	[Fact]
	public void LoginReachesHomeWithTheUsersScoreAndTheServersCategories()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			string first = c.Show();
			Assert.Contains("# " + Login.TrimEnd('/'), first);
			Assert.Contains(Login + "ButtonLogin  button", first);
			Assert.DoesNotContain("PanelHome", first);

			// LogIn leaves the login panel closed; the English category names below must all show
			// on home.
			game.LogIn("Mario", "mario123");
			Assert.False(game.Scene.PanelLogin.activeSelf);

			string home = c.Show();
			GameServer.PlatformCategory root = game.Server.State.categories[0];
			foreach (GameServer.PlatformCategory category in root.platformCategories)
			{
				Assert.Contains("\"" + category.categoryNames.First(n => n.languagePK.code == "en").word + "\"", home);
			}

			// The score shows with the tours of a platform.
			game.OpenPlatform();
			GameServer.UserAccount user = game.Server.FindUser("mario");
			Assert.NotNull(user);
			// The labels are matched as prefixes with no closing quote, so only the number's start
			// is compared.
			Assert.True(c.WaitUntil(() => c.Show().Contains("PanelTours/Score/LabelTDollars  \"" + user.tdollars), 20), c.Show());
			Assert.Contains("PanelTours/Score/LabelPoints  \"" + user.points, c.Show());
		}
	}

	[Fact]
	public void AnEmptyPasswordTakesTheInvalidInputPath()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			// The vibration count is read first, so the test checks that it rises by exactly one.
			int vibrations = Handheld.VibrateCount;
			c.Type(Login + "Form/InputUsername", "luigi");
			c.Click(Login + "ButtonLogin");
			c.Wait(2f);

			Assert.Equal(vibrations + 1, Handheld.VibrateCount);
			Assert.True(game.Scene.LoginInvalid.GetComponent<iTweenEvent>().enabled);
			Assert.Contains(Login + "Form/InputPassword  input \"\" (Password) red", c.Show());
			Assert.True(game.Scene.PanelLogin.activeSelf);
			// No account exists afterwards, so the empty password never reached the server.
			Assert.Null(game.Server.FindUser("luigi"));
		}
	}
}
