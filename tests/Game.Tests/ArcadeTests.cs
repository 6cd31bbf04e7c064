using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The arcade mini-games (issue 12, jobs 32-35), each played from its own tour of the Arcade platform to a win or a loss.</summary>
public class ArcadeTests
{
	const string Stack = "UI Root/PanelStack/PanelHome/HomeStack/";
	const string Tours = Stack + "PanelCategories/CategoryStack/PanelTours/ScrollView/GridTours/TourItem(Clone) - ";

	/// <summary>Logs in as mario, opens the Games category, the Arcade platform and the tour, and begins its one mini-game.</summary>
	static string Open(GameFixture game, string tour, string panel)
	{
		Commands c = game.Commands;
		c.Type("UI Root/PanelStack/PanelLogin/Form/InputUsername", "mario");
		c.Type("UI Root/PanelStack/PanelLogin/Form/InputPassword", "mario123");
		c.Click("UI Root/PanelStack/PanelLogin/ButtonLogin");
		Until(c, Stack + "PanelCategories/CategoryStack/PanelCategoryRoot/Grid/BtCategory(Clone)[1]");
		Until(c, Stack + "PanelCategories/CategoryStack/PanelCategory(Clone)/Grid/BtPlatform(Clone)");
		Until(c, Tours + tour);
		Until(c, "UI Root/PopUps/PopupBeginTour/ButtonConfirm");
		Until(c, "UI Root/PopUps/PopupIntro/ButtonBegin");
		string path = Stack + panel + "(Clone)/";
		Assert.True(c.WaitUntil(() => c.TryFind(path) != null, 10), c.Show());
		c.Wait(1.5f);
		return path;
	}

	/// <summary>Clicks the object once it shows and takes the touch.</summary>
	static void Until(Commands c, string path)
	{
		Assert.True(c.WaitUntil(() => c.Show().Contains(path), 20), c.Show());
		c.Wait(0.5f);
		c.Click(path);
	}

	/// <summary>The lost answer's pop-up, and the server keeps the tour open with a life less.</summary>
	static void AssertLost(GameFixture game, int tourId)
	{
		Commands c = game.Commands;
		Assert.True(c.WaitUntil(() => c.Show().Contains("# UI Root/PopUps/PopupAnswerWrong"), 10), c.Show());
		Assert.False(game.Server.FindUser("mario").Tour(tourId).completed);
	}

	/// <summary>The won answer completes the tour on the server and opens the summary.</summary>
	static void AssertWon(GameFixture game, int tourId, int points)
	{
		Commands c = game.Commands;
		Assert.True(c.WaitUntil(() => game.Server.FindUser("mario").Tour(tourId).completed, 10), c.Show());
		Assert.True(game.Server.FindUser("mario").points > points);
	}

	// ---------------------------------------------------------------- Frog (job 35)

	/// <summary>World centre of the cell (layer sprites are placed by their top-left corner).</summary>
	static bool Covered(GameObject board, string layer, Vector3 at, float margin)
	{
		Transform l = board.transform.Find(layer);
		return l != null && l.GetComponentsInChildren<FrogSpriteScript>().Any(s =>
			Math.Abs(s.transform.position.x + Scene.FrogCell / 2 - at.x) < margin && Math.Abs(s.transform.position.y - Scene.FrogCell / 2 - at.y) < 10);
	}

	[Fact]
	public void FrogCrossesTheRoadAndRidesALogHome()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			int points = game.Server.FindUser("mario").points;
			string p = Open(game, "Frog pond", "PanelQuestionGameFrog");
			GameObject board = c.Find(p + "Board");
			Transform frog = c.Find(p + "Board/Frog").transform;
			Func<Vector3> above = () => frog.position + new Vector3(0, Scene.FrogCell, 0);
			// The level file of the easy difficulty: home, water with logs, grass, road, grass.
			Assert.True(Covered(board, "home", frog.position + new Vector3(0, 6 * Scene.FrogCell, 0), 10));
			c.Click(p + "ButtonUp");
			c.Wait(0.5f);
			Assert.True(c.WaitUntil(() => !Covered(board, "cars", above(), 200), 20));
			for (int i = 0; i < 3; i++)
			{
				c.Click(p + "ButtonUp");
				c.Wait(0.5f);
			}
			Assert.True(c.WaitUntil(() => Covered(board, "logs", above(), 20), 20));
			c.Click(p + "ButtonUp");
			c.Wait(0.5f);
			c.Click(p + "ButtonUp");
			AssertWon(game, 15, points);
		}
	}

	[Fact]
	public void FrogHoppingIntoTheWaterDrowns()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			string p = Open(game, "Frog pond", "PanelQuestionGameFrog");
			GameObject board = c.Find(p + "Board");
			Transform frog = c.Find(p + "Board/Frog").transform;
			Assert.True(c.WaitUntil(() => !Covered(board, "cars", frog.position + new Vector3(0, 2 * Scene.FrogCell, 0), 250), 20));
			for (int i = 0; i < 4; i++)
			{
				c.Click(p + "ButtonUp");
				c.Wait(0.5f);
			}
			Assert.True(c.WaitUntil(() => !Covered(board, "logs", frog.position + new Vector3(0, Scene.FrogCell, 0), 160), 20));
			c.Click(p + "ButtonUp");
			AssertLost(game, 15);
		}
	}

	// ---------------------------------------------------------------- Avoid Obstacles (job 32)

	/// <summary>Steers the bird by the arrow keys: away from what falls in its lane, else back to the centre lane where the goal falls.</summary>
	static void Dodge(Commands c, string p, Func<bool> over)
	{
		Transform bird = c.Find(p + "GameController/Player").transform;
		GameObject game = c.Find(p + "GameController");
		Func<int, float, bool> threat = (lane, ahead) => game.GetComponentsInChildren<ObstacolesControllerScript>().Any(o => !o.isCorrect
			&& Math.Abs(o.transform.position.x - (lane - 1) * 300) < 10 && o.transform.position.y - bird.position.y > -140 && o.transform.position.y - bird.position.y < ahead);
		int at = 1;
		Assert.True(c.WaitUntil(() =>
		{
			if (Math.Abs(bird.position.x - (at - 1) * 300) < 5)
			{
				int to = threat(at, 420) ? (at != 1 ? 1 : threat(0, 260) ? 2 : 0) : at;
				to = to == at && at != 1 && !threat(1, 420) ? 1 : to;
				if (to != at && !threat(to, 260))
				{
					c.Key(to < at ? KeyCode.LeftArrow : KeyCode.RightArrow);
					at = to;
				}
			}
			return over();
		}, 40), c.Show());
	}

	[Fact]
	public void AvoidObstaclesRunsTheTutorialThenTheBirdDodgesAndCatchesThePicture()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			int points = game.Server.FindUser("mario").points;
			string p = Open(game, "Obstacle run", "PanelQuestionGameAvoidObstacoles");
			Assert.Contains(p + "Tutorial/Step1  \"Tap the arrows to change lane.\"", c.Show());
			Assert.False(PlayerPrefs.HasKey("tutorialAvoidObstacoles"));
			Assert.Empty(c.Find(p + "GameController").GetComponentsInChildren<ObstacolesControllerScript>());
			Assert.True(c.WaitUntil(() => PlayerPrefs.HasKey("tutorialAvoidObstacoles"), 10));
			Dodge(c, p, () => game.Server.FindUser("mario").Tour(12).completed);
			AssertWon(game, 12, points);
		}
	}

	[Fact]
	public void AvoidObstaclesEndsWhenTheBirdFliesIntoAnObstacle()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			string p = Open(game, "Obstacle run", "PanelQuestionGameAvoidObstacoles");
			GameObject controller = c.Find(p + "GameController");
			ObstacolesControllerScript o = null;
			Assert.True(c.WaitUntil(() => (o = controller.GetComponentsInChildren<ObstacolesControllerScript>().FirstOrDefault(x => x.transform.position.x != 0)) != null, 20));
			c.Key(o.transform.position.x < 0 ? KeyCode.LeftArrow : KeyCode.RightArrow);
			AssertLost(game, 12);
		}
	}

	// ---------------------------------------------------------------- Fruit Ninja (job 34)

	/// <summary>Swipes across the first whole piece (fruit or bomb) at the top of its throw, on the screen and away from the other kind.</summary>
	static bool Slice(Commands c, string p, bool fruit)
	{
		Fruit[] all = c.Find(p + "FruitNinjaManager").GetComponentsInChildren<Fruit>().Where(f => !f.isTween && f.GetComponent<CircleCollider2D>().enabled).ToArray();
		Fruit target = all.FirstOrDefault(f => f.isFruit == fruit && Math.Abs(f.GetComponent<Rigidbody2D>().velocity.y) < 800 && Math.Abs(f.transform.position.y) < 800
			&& all.All(o => o.isFruit == fruit || Vector3.Distance(o.transform.position, f.transform.position) > 300));
		if (target != null)
		{
			c.Drag((Vector2)Commands.ScreenPoint(target.gameObject), 40, 0);
		}
		return target != null;
	}

	[Fact]
	public void FruitNinjaIsWonByCuttingTenFruit()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			int points = game.Server.FindUser("mario").points;
			string p = Open(game, "Fruit slicer", "PanelQuestionGameFruitNinja");
			Assert.Contains(p + "FruitsToCut  \"Fruits to cut: 10\"", c.Show());
			Assert.True(c.WaitUntil(() => Slice(c, p, true) && c.Show().Contains("Fruits to cut: 9\""), 10), c.Show());
			Assert.True(c.WaitUntil(() => Slice(c, p, true) && game.Server.FindUser("mario").Tour(14).completed, 60), c.Show());
			AssertWon(game, 14, points);
		}
	}

	[Fact]
	public void FruitNinjaIsLostByCuttingABomb()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			string p = Open(game, "Fruit slicer", "PanelQuestionGameFruitNinja");
			Assert.True(c.WaitUntil(() => Slice(c, p, false), 30), c.Show());
			AssertLost(game, 14);
		}
	}
}
