/*
 * Plays the mini-games of the tour with id 2 through GameFixture. Open logs in the seeded account,
 * optionally placing its server progress on a given item first, opens the tour from the platform
 * and begins it; Progress then reads the server's record of that tour. Items 201 to 208 are the
 * eight games in order, so passing or skipping one moves lastTourItemId to the next id. Answers
 * are given by clicks and drags on hierarchy paths, and Shows waits out the animations and server
 * round trips.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>The mini-games of issue 11 (jobs 27-31), each played from the tour of mini-games (tour 2) to the pop-up that follows.</summary>
public class GameTests
{
	const string Stack = "UI Root/PanelStack/PanelHome/HomeStack/";
	/// <summary>
	/// The correct-answer popup keeps its Info label and ButtonNext under an inner Panel.
	/// </summary>
	const string Correct = "UI Root/PopUps/PopupAnswerCorrect/Panel/";
	const string Wrong = "UI Root/PopUps/PopupAnswerWrong/";

	/// <summary>Giulia opens the tour of mini-games at the given item (buying the tour, or going on where the server has her) and begins it; returns the game panel's path.</summary>
	static string Open(GameFixture game, string panel, int itemId = 0)
	{
		Commands c = game.Commands;
		// A given item means the account already owns the tour at that item and has 3 lives, so a
		// failure is seen as a drop to 2.
		if (itemId != 0)
		{
			GameServer.UserAccount giulia = game.Server.FindUser("giulia");
			giulia.tours.Add(new GameServer.UserTour { idTour = 2, lastTourItemId = itemId });
			giulia.life = 3;
		}
		game.LogIn("giulia");
		game.OpenPlatform();
		string tour = GameFixture.Tours + "/ScrollView/GridTours/TourItem(Clone) - Mini-games tour";
		Assert.True(c.WaitUntil(() => c.Show().Contains(tour), 20), c.Show());
		c.Wait(1f);
		c.Click(tour);
		// With no saved progress the tour has to be bought through PopupBeginTour first; with
		// progress it goes straight to the intro.
		if (itemId == 0)
		{
			Assert.True(c.WaitUntil(() => c.Show().Contains("PopupBeginTour/ButtonConfirm"), 10), c.Show());
			c.Click("UI Root/PopUps/PopupBeginTour/ButtonConfirm");
		}
		Assert.True(c.WaitUntil(() => c.Show().Contains("PopupIntro/ButtonBegin"), 10), c.Show());
		c.Click("UI Root/PopUps/PopupIntro/ButtonBegin");
		// The game panel is spawned from a prefab, so its path ends in (Clone).
		string path = Stack + panel + "(Clone)";
		Assert.True(c.WaitUntil(() => c.Show().Contains("# " + path), 10), c.Show());
		c.Wait(1f);
		return path;
	}

	static GameServer.UserTour Progress(GameFixture game)
	{
		return game.Server.FindUser("giulia").Tour(2);
	}

	static void Shows(Commands c, string text, float seconds = 10)
	{
		Assert.True(c.WaitUntil(() => c.Show().Contains(text), seconds), c.Show());
	}

	[Fact]
	public void EachMiniGameIsSkippedWithItsFirstAnswerPostedAsSkipped()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			// The tour's eight games in their order, items 201 to 208.
			string[] games = { "Memo", "Puzzle", "AvoidObstacoles", "Crash", "Simon", "Sudoku", "FruitNinja", "Frog" };
			// With no item the tour starts at its first game, Memo.
			Open(game, "PanelQuestionGameMemo");
			int points = game.Server.FindUser("giulia").points;
			for (int i = 0; i < games.Length; i++)
			{
				string panel = Stack + "PanelQuestionGame" + games[i] + "(Clone)";
				Shows(c, "# " + panel);
				c.Wait(1f);
				c.Click(panel + "/ButtonSkip");
				Shows(c, "PopupSkipMiniGame/Message  \"Skip this game? You will not win its 20 points and 10 T-dollars.\"");
				c.Click("UI Root/PopUps/PopupSkipMiniGame/ButtonSkip");
				// Skipping the last game ends the tour, so no correct popup is awaited for it.
				if (i == games.Length - 1)
				{
					break;
				}
				Shows(c, Correct + "Info  \"Game skipped.\"");
				Assert.DoesNotContain("PopupSkipMiniGame", c.Show());
				// Skipping game i, item 201 + i, moves progress to 202 + i and awards no points.
				Assert.Equal(202 + i, Progress(game).lastTourItemId);
				Assert.Equal(points, game.Server.FindUser("giulia").points);
				c.Click(Correct + "ButtonNext");
			}
			Assert.True(c.WaitUntil(() => Progress(game).completed, 10), c.Show());
		}
	}

	[Fact]
	public void MemoTurnsPairsBackUntilAllMatchThenPasses()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			string grid = Open(game, "PanelQuestionGameMemo", 201) + "/GameController/Grid/";
			// ROW 3 x COLUMN 4; the cards' faces are on the default atlas, as the tour image is missing.
			List<string> cards = Enumerable.Range(0, 12).Select(i => grid + "Card(Clone)" + (i > 0 ? "[" + i + "]" : "")).ToList();
			Dictionary<string, string> face = cards.ToDictionary(p => p, p => c.Find(p + "/Front").GetComponent<UISprite>().spriteName);
			// The mini-game atlas uses the default texture, which the face sprite names come from.
			Assert.Same(game.Scene.Cache.atlasDefaultTexture, game.Scene.Cache.atlasMiniGame.spriteMaterial.mainTexture);

			// A mismatched pair shows both faces, then both turn back to memo_back after about a
			// second and a half.
			string other = cards.First(p => face[p] != face[cards[0]]);
			c.Click(cards[0]);
			c.Wait(0.4f);
			c.Click(other);
			Assert.Contains(other + "/Front  sprite " + face[other], c.Show());
			c.Wait(1.5f);
			Assert.Contains(other + "/Back  sprite memo_back", c.Show());
			Assert.Contains(cards[0] + "/Back  sprite memo_back", c.Show());

			// Clicking cards grouped by face flips matching cards one after another, so each pair
			// is matched.
			foreach (IGrouping<string, string> same in cards.GroupBy(p => face[p]))
			{
				foreach (string card in same)
				{
					c.Click(card);
					c.Wait(0.4f);
				}
			}
			Shows(c, Correct + "Info  \"Game passed!\"");
			Assert.Equal(202, Progress(game).lastTourItemId);
			Assert.Equal(20, Progress(game).points);
		}
	}

	[Fact]
	public void SudokuCountsAMistakeAsALossAndASolvedGridAsAWin()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			string board = Open(game, "PanelQuestionGameSudoku", 206) + "/SudokuManager/";
			SudokuManager manager = c.Find(board.TrimEnd('/')).GetComponent<SudokuManager>();
			// The private matrix field holds the solution, read by reflection.
			SudokuMatrix solution = (SudokuMatrix)typeof(SudokuManager).GetField("matrix", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
			List<int> empty = Enumerable.Range(0, 81).Where(i => c.Find(board + "Numero" + i).GetComponent<UILabel>().text == "").ToList();
			// The easy grid shows 40 clues, at least 3 in each 3x3 box.
			Assert.Equal(81 - 40, empty.Count);
			// Box index of cell i: i % 9 / 3 is the box column and i / 27 * 3 the first box of its
			// row; cell 40 gives 1 + 3 = 4, the centre box.
			Assert.All(Enumerable.Range(0, 9), box => Assert.True(Enumerable.Range(0, 81).Except(empty).Count(i => i % 9 / 3 + i / 27 * 3 == box) >= 3));

			// solution % 9 + 1 is always a different digit from 1 to 9: 9 becomes 1 and 3 becomes
			// 4.
			int first = empty[0], wrongDigit = solution.getElementAt(first) % 9 + 1;
			c.Click(board + "BaseNumber" + (wrongDigit - 1));
			c.Click(board + "Numero" + first);
			Shows(c, Wrong + "ButtonRetry");
			Assert.Equal(2, game.Server.FindUser("giulia").life);
			// The wrong digit is cleared from the cell after the loss.
			Assert.Equal("", c.Find(board + "Numero" + first).GetComponent<UILabel>().text);
			c.Click(Wrong + "ButtonRetry");
			c.Wait(1f);

			// Grouping the empty cells by their solution digit selects each digit once and then
			// fills all its cells.
			foreach (IGrouping<int, int> digit in empty.GroupBy(i => solution.getElementAt(i)))
			{
				c.Click(board + "BaseNumber" + (digit.Key - 1));
				foreach (int cell in digit)
				{
					c.Click(board + "Numero" + cell);
				}
			}
			Shows(c, Correct + "Info  \"Game passed!\"");
			Assert.Equal(207, Progress(game).lastTourItemId);
		}
	}

	/// <summary>The pads lit while the sequence plays, in order, until the pads take touches.</summary>
	static List<int> Watch(Commands c, UIButton[] pads)
	{
		// A pad counts as lit when its Light sprite is not the grey (0.5, 0.5, 0.5).
		System.Func<int, bool> on = i => pads[i].transform.Find("Light").GetComponent<UISprite>().color != new Color(0.5f, 0.5f, 0.5f);
		// Playback has begun once the pads are disabled and none is lit.
		Assert.True(c.WaitUntil(() => !pads[0].enabled && !Enumerable.Range(0, 4).Any(on), 10));
		List<int> seen = new List<int>();
		bool[] lit = new bool[4];
		// Each change from off to lit adds the pad, so a pad lit twice in a row counts twice if it
		// goes dark between; polling ends when the pads are enabled again.
		Assert.True(c.WaitUntil(() =>
		{
			for (int i = 0; i < 4; i++)
			{
				if (on(i) && !lit[i])
				{
					seen.Add(i);
				}
				lit[i] = on(i);
			}
			return pads[0].enabled;
		}, 15));
		return seen;
	}

	[Fact]
	public void SimonFailsOnAWrongPadThenRetriesTheSequenceAndPassesOnTheRightOnes()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			string simon = Open(game, "PanelQuestionGameSimon", 205) + "/SimonManager/";
			string[] names = { "BtSimonTl", "BtSimonTr", "BtSimonBl", "BtSimonBr" };
			UIButton[] pads = names.Select(n => c.Find(simon + n).GetComponent<UIButton>()).ToArray();
			Shows(c, simon + "CountDown  \"");

			List<int> sequence = Watch(c, pads);
			// The sequence starts with three pads.
			Assert.Equal(3, sequence.Count);
			// The answer is checked once as many pads as the sequence holds are played.
			c.Click(simon + names[(sequence[0] + 1) % 4]);
			c.Click(simon + names[sequence[1]]);
			c.Click(simon + names[sequence[2]]);
			Shows(c, Wrong + "ButtonRetry");
			Assert.Equal(2, game.Server.FindUser("giulia").life);

			c.Click(Wrong + "ButtonRetry");
			// A retry replays the same sequence.
			Assert.Equal(sequence, Watch(c, pads));
			// The first round answers three pads and the sequence grows to four; the second
			// answers those four and passes.
			for (int round = 0; round < 2; round++)
			{
				foreach (int pad in sequence)
				{
					c.Click(simon + names[pad]);
				}
				if (round == 0)
				{
					sequence = Watch(c, pads);
					Assert.Equal(4, sequence.Count);
				}
			}
			Shows(c, Correct + "Info  \"Game passed!\"");
			Assert.Equal(206, Progress(game).lastTourItemId);
		}
	}

	// A second puzzle that freezes the frame loop fails the test at the timeout rather than hanging the run.
	[Fact(Timeout = 120000)]
	public async Task PuzzlePiecesDraggedOntoTheirPlacesCompleteThePicture()
	{
		// xUnit applies the Timeout only to async tests, so the body runs inside Task.Run.
		await Task.Run(() =>
		{
			using (GameFixture game = new GameFixture())
			{
				Commands c = game.Commands;
				// The next item is a second puzzle, of 9 pieces.
				GameServer.TourItem next = game.Server.State.tours.First(t => t.id == 2).items.First(i => i.id == 203);
				// Item 203 is turned into a puzzle with DIFFICULT 1 and a 120 s limit.
				next.type = "tour_item_type.puzzle_game";
				next.tourItemParamList = new[] { new GameServer.TourItemParam { tkey = "DIFFICULT", tvalue = "1" }, new GameServer.TourItemParam { tkey = "TIME", tvalue = "120" } };
				string puzzle = Open(game, "PanelQuestionGamePuzzle", 202) + "/GameController/";
				// Piece4 having an image means the four-piece grid is cut and ready.
				Shows(c, puzzle + "Grid/Piece4/Image  image");
				// A piece dropped on the wrong slot stays on the board as Board/Piece1 and is then
				// moved to slot 1.
				c.Run("drag " + puzzle + "Grid/Piece1 to " + puzzle + "Board/Puzzle4(Clone)/Slot4");
				Assert.Contains(puzzle + "Board/Piece1/Image", c.Show());
				c.Run("drag " + puzzle + "Board/Piece1 to " + puzzle + "Board/Puzzle4(Clone)/Slot1");
				for (int i = 2; i <= 4; i++)
				{
					// Run returns an empty string when the drag is accepted.
					Assert.Equal("", c.Run("drag " + puzzle + "Grid/Piece" + i + " to " + puzzle + "Board/Puzzle4(Clone)/Slot" + i));
				}
				// The full picture shows once every piece is in place.
				Shows(c, puzzle + "PuzzleImage");
				Shows(c, Correct + "Info  \"Game passed!\"");
				Assert.Equal(203, Progress(game).lastTourItemId);

				// Next opens item 203 in the same game panel, cut into nine pieces.
				c.Click(Correct + "ButtonNext");
				Shows(c, puzzle + "Grid/Piece9/Image  image");
				for (int i = 1; i <= 9; i++)
				{
					Assert.Equal("", c.Run("drag " + puzzle + "Grid/Piece" + i + " to " + puzzle + "Board/Puzzle9(Clone)/Slot" + i));
				}
				Shows(c, Correct + "Info  \"Game passed!\"");
				Assert.Equal(204, Progress(game).lastTourItemId);
			}
		});
	}

	[Fact]
	public void PuzzleTimeoutStopsTheGameAndCountsAsTimeElapsed()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			// The first puzzle's limit is cut to 5 s so the test sees it run out.
			game.Server.State.tours.First(t => t.id == 2).items.First(i => i.id == 202).tourItemParamList.First(p => p.tkey == "TIME").tvalue = "5";
			string puzzle = Open(game, "PanelQuestionGamePuzzle", 202) + "/GameController/";
			Shows(c, "UI Root/PopUps/PopupAnswerTimeout/ButtonRetry", 15);
			// The timeout disables the puzzle, costs a life and leaves progress on item 202.
			Assert.False(c.Find(puzzle.TrimEnd('/')).GetComponent<GameControllerPuzzleScript>().IsEnabled);
			Assert.Equal(2, game.Server.FindUser("giulia").life);
			Assert.Equal(202, Progress(game).lastTourItemId);

			// A retry cuts the picture again and restarts the clock.
			c.Click("UI Root/PopUps/PopupAnswerTimeout/ButtonRetry");
			// The four pieces are cut again after the retry, and placing them all passes the game
			// within the new time.
			Shows(c, puzzle + "Grid/Piece4/Image  image");
			for (int i = 1; i <= 4; i++)
			{
				Assert.Equal("", c.Run("drag " + puzzle + "Grid/Piece" + i + " to " + puzzle + "Board/Puzzle4(Clone)/Slot" + i));
			}
			Shows(c, Correct + "Info  \"Game passed!\"");
		}
	}
}
