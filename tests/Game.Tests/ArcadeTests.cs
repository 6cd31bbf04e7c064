using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The arcade mini-games (issue 12, jobs 32-35), each played from its own tour of the Arcade platform to a win or a loss.</summary>
public class ArcadeTests
{
	const string Stack = "UI Root/PanelStack/PanelHome/HomeStack/";
	const string Tours = GameFixture.Tours + "/ScrollView/GridTours/TourItem(Clone) - ";

	/// <summary>Logs in as mario, opens the Games category, the Arcade platform and the tour, and begins its one mini-game.</summary>
	static string Open(GameFixture game, string tour, string panel)
	{
		Commands c = game.Commands;
		game.LogIn("mario");
		game.OpenPlatform(1);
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
		Assert.Equal(2, game.Server.FindUser("mario").life);
	}

	/// <summary>The won answer completes the tour on the server, with its points.</summary>
	static void AssertWon(GameFixture game, int tourId, int points)
	{
		Commands c = game.Commands;
		Assert.True(c.WaitUntil(() => game.Server.FindUser("mario").Tour(tourId).completed, 10), c.Show());
		Assert.True(game.Server.FindUser("mario").points > points);
	}

	/// <summary>Where the screen shows the pieces whose path holds the name ("at (x, y)").</summary>
	static Vector2[] At(Commands c, string name)
	{
		return Regex.Matches(c.Show(), Regex.Escape(name) + @"[^ ]*  .* at \((\S+), (\S+)\)").Select(m =>
			new Vector2(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture))).ToArray();
	}

	// ---------------------------------------------------------------- Frog (job 35)

	/// <summary>Whether a piece of the layer covers the point, within margin across (a cell's sprite is placed by its top-left corner).</summary>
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
			// The screen shows where the frog and the logs are, as they move.
			Vector2 start = At(c, "/Board/Frog")[0];
			Vector2[] logs = At(c, "/logs/");
			for (int i = 0; i < 4; i++)
			{
				c.Click(p + "ButtonUp");
				c.Wait(0.5f);
			}
			Assert.Equal(start + new Vector2(0, 4 * Scene.FrogCell), At(c, "/Board/Frog")[0]);
			Assert.NotEqual(logs, At(c, "/logs/"));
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
			// The screen shows where the bird is and where each obstacle falls.
			Vector2 bird = At(c, "/Player")[0], o = Vector2.zero;
			Assert.True(c.WaitUntil(() => (o = At(c, "/Obstacle(").FirstOrDefault(v => v.x != 0 && v.y - bird.y > 200 && v.y - bird.y < 600)) != Vector2.zero, 20));
			c.Key(o.x < 0 ? KeyCode.LeftArrow : KeyCode.RightArrow);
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
			// The screen shows where the thrown fruit flies.
			Vector2[] thrown = At(c, "/Fruit(");
			c.Wait(0.1f);
			Assert.NotEqual(thrown, At(c, "/Fruit("));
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
			Assert.True(c.WaitUntil(() => Slice(c, p, false), 90), c.Show());
			AssertLost(game, 14);
		}
	}

	// ---------------------------------------------------------------- Crash (job 33)

	/// <summary>The sprite shown in each cell of the 6x6 grid ("Item row,col").</summary>
	static string[,] Cells(Commands c, string p)
	{
		string[,] cells = new string[6, 6];
		for (int r = 0; r < 6; r++)
		{
			for (int k = 0; k < 6; k++)
			{
				cells[r, k] = c.Find(p + "Grid/Item " + r + "," + k).GetComponentInChildren<UISprite>().spriteName;
			}
		}
		return cells;
	}

	static int Line(string[,] g, int r, int k)
	{
		int best = 0;
		foreach (int[] d in new[] { new[] { 0, 1 }, new[] { 1, 0 } })
		{
			int n = 1;
			for (int i = 1; r + d[0] * i < 6 && k + d[1] * i < 6 && g[r + d[0] * i, k + d[1] * i] == g[r, k]; i++) n++;
			for (int i = 1; r - d[0] * i >= 0 && k - d[1] * i >= 0 && g[r - d[0] * i, k - d[1] * i] == g[r, k]; i++) n++;
			best = Math.Max(best, n >= 3 ? n : 0);
		}
		return best;
	}

	/// <summary>Swipes the move that lines up the most pieces of a target still open (as a player reading the grid would).</summary>
	static void Move(Commands c, string p, Func<string, int> left)
	{
		string[,] g = Cells(c, p);
		int bestScore = -1, br = 0, bk = 0, dr = 0, dk = 0;
		for (int r = 0; r < 6; r++)
		{
			for (int k = 0; k < 6; k++)
			{
				foreach (int[] d in new[] { new[] { 0, 1 }, new[] { 1, 0 } })
				{
					int r2 = r + d[0], k2 = k + d[1];
					if (r2 > 5 || k2 > 5) continue;
					string t = g[r, k];
					g[r, k] = g[r2, k2];
					g[r2, k2] = t;
					int a = Line(g, r, k), b = Line(g, r2, k2);
					int score = (a > 0 ? a * (left(g[r, k]) > 0 ? 10 : 1) : 0) + (b > 0 ? b * (left(g[r2, k2]) > 0 ? 10 : 1) : 0);
					g[r2, k2] = g[r, k];
					g[r, k] = t;
					if (score > bestScore)
					{
						bestScore = score;
						br = r; bk = k; dr = d[0]; dk = d[1];
					}
				}
			}
		}
		Assert.True(bestScore > 0);
		c.Drag((Vector2)Commands.ScreenPoint(c.Find(p + "Grid/Item " + br + "," + bk)), dk * Scene.CrashCell, -dr * Scene.CrashCell + dk * 10);
	}

	[Fact]
	public void CrashIsPlayedBySwipesUntilTheTargetsOrTheMovesRunOut()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			int points = game.Server.FindUser("mario").points;
			string p = Open(game, "Match three", "PanelQuestionGameCrash");
			GameObject swipe = c.Find(p + "Swipe");
			Assert.True(c.WaitUntil(() => swipe.activeSelf, 10), c.Show());
			c.Wait(1.5f);
			// The easy difficulty: 6 of each of the four pieces in 10 moves; the hint pulses the pieces of a move.
			string screen = c.Show();
			Assert.Contains(p + "Moves  \"Moves: 10\"", screen);
			Assert.Equal(4, screen.Split('\n').Count(l => l.Contains("/Score  \"6\"")));
			Assert.Equal(3, c.Find(p + "Grid").GetComponentsInChildren<iTween>().Length);
			string[] names = { "Ampoule", "Helmet", "Sun", "Atom" };
			Func<string, int> left = sprite => names.Select(n => c.Find(p + "Targets/Target" + n)).Where(t => t.GetComponent<UISprite>().spriteName == sprite)
				.Select(t => int.Parse(t.GetComponentInChildren<UILabel>().text)).First();
			Func<bool> over = () => game.Server.FindUser("mario").Tour(13).completed || c.Show().Contains("# UI Root/PopUps/PopupAnswerWrong");
			for (int moves = 10; moves > 0 && !over(); moves--)
			{
				Move(c, p, left);
				Assert.True(c.WaitUntil(() => swipe.activeSelf || over(), 20), c.Show());
				Assert.Contains(p + "Moves  \"Moves: " + (moves - 1) + "\"", c.Show());
			}
			Assert.True(c.WaitUntil(over, 10));
			if (names.All(n => c.Find(p + "Targets/Target" + n + "/Score").GetComponent<UILabel>().text == "0"))
			{
				AssertWon(game, 13, points);
			}
			else
			{
				Assert.Contains(p + "Moves  \"Moves: 0\"", c.Show());
				AssertLost(game, 13);
			}
		}
	}
}
