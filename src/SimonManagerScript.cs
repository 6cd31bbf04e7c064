/*
 * Runs a Simon memory game on four pads. StartGame picks the round lengths from the difficulty,
 * shows a countdown and then builds NUM_SHOTS random rounds, each one step longer than the one
 * before. Update runs a small state machine: SEQUENCE_PLAY disables the pads and starts playBeeps,
 * which plays the round and moves to WAIT_FOR, where the pads are enabled. onClick collects taps;
 * a full round is compared with the sequence. A mismatch raises onGameFailed. A match moves to the
 * next round after another countdown, or raises onGameComplete after the last round.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class SimonManagerScript : MonoBehaviour
{
	public UIButton BtSimonTl;

	public UIButton BtSimonTr;

	public UIButton BtSimonBl;

	public UIButton BtSimonBr;

	public UILabel lblCountDown;

	public int durationCountDown;

	/// <summary>
	/// Countdown ticks left. It starts at durationCountDown, and CountDown lowers it once per
	/// second.
	/// </summary>
	private int _durationCountDown;

	public GameDifficult difficult = GameDifficult.Hard;

	public OnGameComplete onGameComplete;

	public OnGameFailed onGameFailed;

	/// <summary>
	/// Length of the first round. StartGameImpl adds one per round it builds, so this ends at the
	/// starting length plus NUM_SHOTS.
	/// </summary>
	private int NUM_COMBINATION;

	private int NUM_SHOTS;

	private const float SECONDS_TO_WAIT = 3f;

	private const float SECONDS_BETWEEN_BEEP = 0.5f;

	private const int STATE_PAUSE = 0;

	private const int STATE_SEQUENCE_PLAY = 1;

	private const int STATE_PLAYING = 2;

	private const int STATE_WAIT_FOR = 3;

	private const int STATE_CHECK_SEQUENCE = 4;

	/// <summary>
	/// Starts at 0, which is STATE_PAUSE, so the first StartGameImpl call builds the rounds.
	/// </summary>
	private int currentState;

	private int currentSequence;

	private int currentClick;

	private int[][] sequence;

	private int[][] sequenceResponse;

	private bool isStoppedGame;

	private void Start()
	{
		lblCountDown.gameObject.SetActive(false);
	}

	public void StartGame()
	{
		SetDifficult();
		StartCountDown();
		// The delay matches the countdown. With durationCountDown 3, the label shows 3, 2, 1, then
		// the count_down_0 text, and it is hidden at 4 s, when the rounds are built.
		Invoke("StartGameImpl", durationCountDown + 1);
	}

	public void RestartGame()
	{
		StartCountDown();
		Invoke("RestartGameImpl", durationCountDown + 1);
	}

	private void RestartGameImpl()
	{
		// The stored sequence and currentSequence stay the same, so a restart replays the round
		// that was being played. Nothing happens once StopGame has run.
		if (!isStoppedGame)
		{
			currentState = STATE_PAUSE;
			currentState = STATE_SEQUENCE_PLAY;
		}
	}

	private void StartCountDown()
	{
		_durationCountDown = durationCountDown;
		lblCountDown.gameObject.SetActive(true);
		lblCountDown.text = durationCountDown.ToString();
		InvokeRepeating("CountDown", 1f, 1f);
	}

	private void StartGameImpl()
	{
		// Rounds are built only from the paused state, so a call arriving during play leaves the
		// current game alone.
		if (currentState == STATE_PAUSE)
		{
			sequence = new int[NUM_SHOTS][];
			sequenceResponse = new int[NUM_SHOTS][];
			SetButtonReact(false);
			currentState = STATE_PAUSE;
			currentSequence = 0;
			currentClick = 0;
			for (int i = 0; i < NUM_SHOTS; i++)
			{
				sequence[i] = new int[NUM_COMBINATION];
				sequenceResponse[i] = new int[NUM_COMBINATION];
				for (int j = 0; j < NUM_COMBINATION; j++)
				{
					// The upper bound 4 is exclusive, so ids are 0 to 3, matching the pad cases in
					// getButtonFromId and the SimonItemEnum values. Easy gives rounds of 3 and 4
					// taps, Medium 4 and 5, Hard 4, 5 and 6.
					sequence[i][j] = UnityEngine.Random.Range(0, 4);
				}
				NUM_COMBINATION++;
			}
			currentState = STATE_SEQUENCE_PLAY;
		}
	}

	private void SetDifficult()
	{
		// Any difficulty outside these three cases leaves both counts as they were.
		switch (difficult)
		{
		case GameDifficult.Easy:
			NUM_COMBINATION = 3;
			NUM_SHOTS = 2;
			break;
		case GameDifficult.Medium:
			NUM_COMBINATION = 4;
			NUM_SHOTS = 2;
			break;
		case GameDifficult.Hard:
			NUM_COMBINATION = 4;
			NUM_SHOTS = 3;
			break;
		}
	}

	private void Update()
	{
		if (currentState == STATE_PAUSE)
		{
			// While paused, the pads are kept disabled; the top-left button is checked on behalf
			// of all four.
			if (BtSimonTl.isActiveAndEnabled)
			{
				SetButtonReact(false);
			}
		}
		else if (currentState == STATE_SEQUENCE_PLAY)
		{
			SetButtonReact(false);
			// playBeeps sets STATE_PLAYING before its first yield, so the coroutine starts only
			// once per round.
			StartCoroutine("playBeeps");
		}
		else if (currentState == STATE_WAIT_FOR && !BtSimonTl.isActiveAndEnabled)
		{
			SetButtonReact(true);
		}
	}

	private IEnumerator playBeeps()
	{
		currentState = STATE_PLAYING;
		for (int i = 0; i < sequence[currentSequence].Length; i++)
		{
			getButtonFromId(sequence[currentSequence][i]).GetComponent<SimonItemScript>().Play();
			// Beeps are 0.5 s apart, and each pad's light goes off after 0.3 s.
			yield return new WaitForSeconds(SECONDS_BETWEEN_BEEP);
		}
		currentState = STATE_WAIT_FOR;
	}

	private void SetButtonReact(bool value)
	{
		ServiceInput.EnableButton(BtSimonTl, value);
		ServiceInput.EnableButton(BtSimonTr, value);
		ServiceInput.EnableButton(BtSimonBl, value);
		ServiceInput.EnableButton(BtSimonBr, value);
	}

	private UIButton getButtonFromId(int id)
	{
		// Ids outside 0 to 3 return null.
		UIButton result = null;
		switch (id)
		{
		case 0:
			result = BtSimonTl;
			break;
		case 1:
			result = BtSimonTr;
			break;
		case 2:
			result = BtSimonBl;
			break;
		case 3:
			result = BtSimonBr;
			break;
		}
		return result;
	}

	public void onClick(SimonItemScript simonItem)
	{
		// The pad's enum value is stored, and it uses the same 0 to 3 numbering as the generated
		// ids.
		sequenceResponse[currentSequence][currentClick] = (int)simonItem.simonItemType;
		currentClick++;
		// The answer is checked only when the round's last tap arrives, so an early wrong tap is
		// reported at the end of the round.
		if (currentClick == sequenceResponse[currentSequence].Length)
		{
			// Update ignores STATE_CHECK_SEQUENCE, so the pads stay off until a new state is set.
			currentState = STATE_CHECK_SEQUENCE;
			SetButtonReact(false);
			currentClick = 0;
			bool failed = false;
			for (int i = 0; i < sequence[currentSequence].Length; i++)
			{
				if (sequence[currentSequence][i] != sequenceResponse[currentSequence][i])
				{
					Debug.Log("onGameFailed");
					// After a failure, the state and currentSequence stay as they are, so
					// RestartGame replays the same round.
					onGameFailed.Invoke();
					failed = true;
					break;
				}
			}
			if (!failed)
			{
				currentSequence++;
				if (currentSequence == NUM_SHOTS)
				{
					GameCompleted();
				}
				else
				{
					// The next round starts 1 s after the check, once a fresh countdown of
					// durationCountDown + 1 s has run.
					StartCoroutine(changeState(STATE_SEQUENCE_PLAY, durationCountDown + 1));
				}
			}
		}
	}

	private IEnumerator changeState(int newState, int nsecs)
	{
		yield return new WaitForSeconds(1f);
		StartCountDown();
		yield return new WaitForSeconds(nsecs);
		if (!isStoppedGame)
		{
			// Skipped if StopGame ran during the wait.
			currentState = newState;
		}
	}

	private void GameCompleted()
	{
		currentSequence = 0;
		// Going back to PAUSE lets a later StartGame build new rounds.
		currentState = STATE_PAUSE;
		Debug.Log("onGameComplete");
		onGameComplete.Invoke();
	}

	private void CountDown()
	{
		_durationCountDown--;
		// Example with durationCountDown 2: the label shows 2, then 1 after 1 s, the count_down_0
		// text after 2 s, and it is hidden at 3 s, when the repeating call is cancelled.
		if (_durationCountDown == 0)
		{
			lblCountDown.text = LanguageLoader.instance.GetWordByPageField("simonGame", "count_down_0");
		}
		else if (_durationCountDown == -1)
		{
			lblCountDown.gameObject.SetActive(false);
			CancelInvoke("CountDown");
		}
		else
		{
			lblCountDown.text = _durationCountDown.ToString();
		}
	}

	/// <summary>
	/// State 4 stops Update from replaying or re-enabling the pads. isStoppedGame blocks pending
	/// restarts; the coroutines (the beeps and a pending round change) are stopped and the
	/// countdown is hidden.
	/// </summary>
	public void StopGame()
	{
		currentState = STATE_CHECK_SEQUENCE;
		isStoppedGame = true;
		SetButtonReact(false);
		CancelInvoke("CountDown");
		lblCountDown.gameObject.SetActive(false);
		StopCoroutine("playBeeps");
		StopAllCoroutines();
	}
}
