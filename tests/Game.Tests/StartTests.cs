using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The start (issue 7): the first screen, a login that reaches home, and the invalid-input path.</summary>
public class StartTests
{
	const string Login = "UI Root/PanelStack/PanelLogin/";
	const string Categories = "UI Root/PanelStack/PanelHome/HomeStack/PanelCategories/CategoryStack/";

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

			c.Type(Login + "Form/InputUsername", "Mario");
			c.Type(Login + "Form/InputPassword", "mario123");
			c.Click(Login + "ButtonLogin");
			Assert.True(c.WaitUntil(() => c.Show().Contains(Categories + "PanelCategoryRoot/Grid/BtCategory"), 20), c.Show());
			Assert.False(game.Scene.PanelLogin.activeSelf);

			string home = c.Show();
			GameServer.PlatformCategory root = game.Server.State.categories[0];
			foreach (GameServer.PlatformCategory category in root.platformCategories)
			{
				Assert.Contains("\"" + category.categoryNames.First(n => n.languagePK.code == "en").word + "\"", home);
			}

			// The score shows with the tours of a platform (a panel takes a moment to come in).
			c.Wait(1f);
			c.Click(Categories + "PanelCategoryRoot/Grid/BtCategory");
			Assert.True(c.WaitUntil(() => c.TryFind(Categories + "PanelCategory(Clone)/Grid/BtPlatform") != null && c.Show().Contains("PanelCategory(Clone)/Grid/BtPlatform"), 10), c.Show());
			c.Wait(1f);
			c.Click(Categories + "PanelCategory(Clone)/Grid/BtPlatform");
			GameServer.UserAccount user = game.Server.FindUser("mario");
			Assert.NotNull(user);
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
			int vibrations = Handheld.VibrateCount;
			c.Type(Login + "Form/InputUsername", "luigi");
			c.Click(Login + "ButtonLogin");
			c.Wait(2f);

			Assert.Equal(vibrations + 1, Handheld.VibrateCount);
			Assert.True(game.Scene.LoginInvalid.GetComponent<iTweenEvent>().enabled);
			Assert.Contains(Login + "Form/InputPassword  input \"\" (Password) red", c.Show());
			Assert.True(game.Scene.PanelLogin.activeSelf);
			Assert.Null(game.Server.FindUser("luigi"));
		}
	}
}
