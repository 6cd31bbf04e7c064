/*
 * Drives the instant-win slot and its contest form from the dashboard menu. Results are checked in
 * the rendered screen, the handheld vibration counter and the fixture server's user record and
 * contest state. OpenInstantWin is the shared entry: it waits until either the slot or the form
 * appears, so each test then knows which one the server chose for that user. Server state changed
 * before that call, such as prizes left, shapes how the slot opens. State changed after it, such
 * as points or a refusal without data, only affects the next spin.
 */
using UnityEngine;
using Xunit;

/// <summary>Instant win (issue 17, jobs 58-61): the slot machine and its contest, from the dashboard.</summary>
public class InstantWinTests
{
	const string Slot = "UI Root/PanelInstantWin/";
	const string Form = "UI Root/PanelInfoInstantWin/FormGrid/";

	/// <summary>Logs in, opens a platform and the dashboard and taps "Instant win"; returns the screen once the slot or the form is in.</summary>
	static string OpenInstantWin(GameFixture game, string user)
	{
		Commands c = game.Commands;
		game.LogIn(user);
		game.OpenMenu("ButtonInstantWin");
		// Either the slot panel or the form counts as arrival. The long 60-second limit covers
		// logging in, opening the platform and loading the contest.
		Assert.True(c.WaitUntil(() => c.Show().Contains("# UI Root/PanelInstantWin") || c.Show().Contains(Form + "BoolField"), 60), c.Show());
		c.Wait(1f);
		return c.Show();
	}

	[Fact]
	public void ADisabledUserGetsTheSlotInItsErrorStateWithTheTextForTheCode()
	{
		using (GameFixture game = new GameFixture())
		{
			string screen = OpenInstantWin(game, "anna");
			// 131: the label shows this code's text, not the one it had before.
			Assert.Contains(Slot + "Error  \"Your account cannot play the instant win.\"", screen);
			// The coin button is disabled and the per-game cost line is absent, so no spin can
			// start.
			Assert.Contains(Slot + "SlotMoney  button (off)", screen);
			Assert.DoesNotContain(Slot + "EachGame", screen);
		}
	}

	[Fact]
	public void TheContestFormIsCheckedThenConfirmedAndOpensTheSlot()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			string screen = OpenInstantWin(game, "mario");
			Assert.Contains(Form + "FormField(Clone)  input \"\" (Email)", screen);
			Assert.Contains(Form + "BoolField(Clone)  toggle [ ] \"I accept the privacy policy\"", screen);

			// The counter is read first so that exactly one vibration can be required for the
			// failed confirm.
			int vibrations = Handheld.VibrateCount;
			// Fields are typed by index. Index 0 is saved as email, 2 as gender and 3 as district,
			// as the saved form below shows.
			c.Type(Form + "FormField(Clone)", "mario@example");
			c.Type(Form + "FormField(Clone)[1]", "12-05-1990");
			c.Type(Form + "FormField(Clone)[2]", "x");
			c.Type(Form + "FormField(Clone)[3]", "zz");
			c.Click(Form + "ParentBtConfirm(Clone)/ButtonConfirm");
			c.Wait(1f);
			Assert.Equal(vibrations + 1, Handheld.VibrateCount);
			// The gender field displays the typed value upper-cased and marks it red as invalid.
			// The confirmation pop-up stays closed.
			Assert.Contains(Form + "FormField(Clone)[2]  input \"X\" red", c.Show());
			Assert.DoesNotContain("PopupConfirmInstantWin", c.Show());

			c.Type(Form + "FormField(Clone)", "mario@example.com");
			// Lower-case input is accepted here and saved upper-cased as "M" and "GE".
			c.Type(Form + "FormField(Clone)[2]", "m");
			c.Type(Form + "FormField(Clone)[3]", "ge");
			// Ticking the privacy toggle is required and is saved as "1".
			c.Click(Form + "BoolField(Clone)");
			c.Click(Form + "ParentBtConfirm(Clone)/ButtonConfirm");
			Assert.True(c.WaitUntil(() => c.Show().Contains("PopupConfirmInstantWin/Message  \"I have read and accept the rules\""), 60), c.Show());
			c.Click("UI Root/PopUps/PopupConfirmInstantWin/ButtonConfirm");
			// The coin sprite on the slot button shows the slot is ready after confirming. The
			// form panel is gone.
			Assert.True(c.WaitUntil(() => c.Show().Contains(Slot + "SlotMoney  button sprite coin"), 60), c.Show());
			Assert.DoesNotContain("# UI Root/PanelInfoInstantWin", c.Show());

			GameServer.UserAccount user = game.Server.FindUser("mario");
			Assert.True(user.contestAccepted);
			Assert.Equal("mario@example.com", user.contestForm["email"]);
			Assert.Equal("M", user.contestForm["gender"]);
			Assert.Equal("GE", user.contestForm["district"]);
			Assert.Equal("1", user.contestForm["privacy"]);
		}
	}

	[Fact]
	public void TheSlotSpinsByTapOrSwipeAndStopsOnTheServersLossOrWin()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			OpenInstantWin(game, "giulia");
			GameServer.UserAccount user = game.Server.FindUser("giulia");
			// The money is read before the plays so the final win can be checked as exactly +5.
			float money = user.money;

			// The server's contest wins every third play: two losses (tap, then swipes), then a win.
			for (int play = 1; play <= 3; play++)
			{
				if (play == 2)
				{
					// A swipe up on the coin, then a swipe down on the handle, stands in for the
					// two taps.
					c.Drag(Slot + "SlotMoney", 0, 200);
					c.Wait(1f);
					c.Drag(Slot + "SlotHandle", 0, -200);
				}
				else
				{
					c.Click(Slot + "SlotMoney");
					c.Wait(1f);
					c.Click(Slot + "SlotHandle");
				}
				string popup = play < 3 ? "PopupLoseInstantWin" : "PopupWinInstantWin";
				Assert.True(c.WaitUntil(() => c.Show().Contains("# UI Root/PopUps/" + popup), 60), c.Show());
				// Each play costs 10 points from 420, so the labels read 410, 400 and then 390
				// after the win.
				Assert.Contains(Slot + "Points/Value  \"" + (420 - 10 * play) + "\"", c.Show());
				Assert.Equal(420 - 10 * play, user.points);
				if (play < 3)
				{
					// The lose pop-up must be closed before the next play can start.
					c.Click("UI Root/PopUps/PopupLoseInstantWin/ButtonClose");
					c.Wait(1f);
				}
			}
			Assert.Contains("PopupWinInstantWin/Message  \"You won: a 5 euro voucher!\"", c.Show());
			Assert.Equal(money + 5, user.money);
			c.Click("UI Root/PopUps/PopupWinInstantWin/ButtonVoucher");
			// The voucher button leads to the request panel, which lists a voucher of value 5, and
			// closes the win pop-up.
			Assert.True(c.WaitUntil(() => c.Show().Contains("UI Root/PanelRequestVoucher/ScrollView/Grid/ItemVoucher(Clone)/Value  \"5\""), 10), c.Show());
			Assert.DoesNotContain("# UI Root/PopUps/PopupWinInstantWin", c.Show());
		}
	}

	[Fact]
	public void ASpinWithNoPrizesLeftShowsTheCodeInlineAndInThePopup()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			// With no prizes left set before the slot opens, the first spin is refused.
			game.Server.State.contest.prizesLeft = 0;
			OpenInstantWin(game, "giulia");
			c.Click(Slot + "SlotMoney");
			c.Wait(1f);
			c.Click(Slot + "SlotHandle");
			Assert.True(c.WaitUntil(() => c.Show().Contains("# UI Root/PopUps/PopupError"), 60), c.Show());
			// The extra wait lets the inline error label catch up with the pop-up before both are
			// read.
			c.Wait(2f);
			string screen = c.Show();
			Assert.Contains("PopupError/Message  \"The contest is not available right now.\"", screen);
			Assert.Contains(Slot + "Error  \"The contest is not available right now.\"", screen);
			Assert.Contains(Slot + "SlotMoney  button (off)", screen);
			// The refused spin leaves the points at 420, with nothing spent.
			Assert.Equal(420, game.Server.FindUser("giulia").points);
		}
	}

	[Fact]
	public void ASpinRefusedWithNoPlayInTheReplyStopsAndShowsTheCode()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			OpenInstantWin(game, "giulia");
			// The points went elsewhere since the slot opened; the server's refusal carries no play.
			game.Server.SlotErrorsWithoutData = true;
			game.Server.FindUser("giulia").points = 0;
			c.Click(Slot + "SlotMoney");
			c.Wait(1f);
			c.Click(Slot + "SlotHandle");
			Assert.True(c.WaitUntil(() => c.Show().Contains(Slot + "Error  \"You don't have enough points to play.\""), 10), c.Show());
			// The refusal alone disables the coin button, with no pop-up needed.
			Assert.Contains(Slot + "SlotMoney  button (off)", c.Show());
		}
	}

	[Fact]
	public void ContestInfoShowsTheContestTextWithoutTheForm()
	{
		using (GameFixture game = new GameFixture())
		{
			Commands c = game.Commands;
			OpenInstantWin(game, "giulia");
			c.Click(Slot + "ButtonInfo");
			c.Wait(1f);
			string screen = c.Show();
			Assert.Contains("UI Root/PanelInfoInstantWin/Info  \"Play the slot machine and win shopping vouchers!\"", screen);
			// Opened from the slot's info button, the panel shows only the contest text, with no
			// form rows.
			Assert.DoesNotContain(Form, screen);
			c.Click("UI Root/PanelInfoInstantWin/ButtonBack");
			c.Wait(1f);
			Assert.DoesNotContain("# UI Root/PanelInfoInstantWin", c.Show());
		}
	}
}
