/*
 * One of the four Simon pads. Its position type sets a tone frequency, and the tone is a streamed
 * clip whose samples are computed on demand as a square wave. Play lights the sprite and plays the
 * tone when sound is on, and Update turns the light off after 0.3 s. A press on an enabled button
 * plays the pad and reports it to the manager.
 */
using System;
using UnityEngine;

public class SimonItemScript : MonoBehaviour
{
	public enum SimonItemEnum
	{
		SimonItemTl = 0,
		SimonItemTr = 1,
		SimonItemBl = 2,
		SimonItemBr = 3
	}

	public Color colorSwitchOff;

	public Color colorSwitchOn;

	public SimonManagerScript manager;

	public SimonItemEnum simonItemType;

	public UISprite ownSprite;

	private UIButton ownButton;

	private AudioSource audioSource;

	private int position;

	private float frequency;

	/// <summary>
	/// Samples per second of the generated clip; it is also the divisor in the wave formula.
	/// </summary>
	private int samplerate = 44100;

	private static int STATE_PLAY = 1;

	private static int STATE_NORMAL = 0;

	private static float SECONDS_TO_WAIT = 0.3f;

	/// <summary>
	/// Either STATE_PLAY, while the light is on, or STATE_NORMAL.
	/// </summary>
	private int currentState = STATE_NORMAL;

	private float currentTime;

	private void Start()
	{
		audioSource = base.GetComponent<AudioSource>();
		ownButton = base.GetComponent<UIButton>();
		if (simonItemType == SimonItemEnum.SimonItemTl)
		{
			frequency = 261.63f;
			// The clip is 44100 / 6 = 7350 mono samples, about 1/6 s, created as a stream so
			// OnAudioRead supplies the samples.
			audioSource.clip = AudioClip.Create("MySinusoid", samplerate / 6, 1, samplerate, true, OnAudioRead, OnAudioSetPosition);
		}
		if (simonItemType == SimonItemEnum.SimonItemTr)
		{
			frequency = 329.63f;
			audioSource.clip = AudioClip.Create("MySinusoid", samplerate / 6, 1, samplerate, true, OnAudioRead, OnAudioSetPosition);
		}
		if (simonItemType == SimonItemEnum.SimonItemBl)
		{
			frequency = 392f;
			audioSource.clip = AudioClip.Create("MySinusoid", samplerate / 6, 1, samplerate, true, OnAudioRead, OnAudioSetPosition);
		}
		if (simonItemType == SimonItemEnum.SimonItemBr)
		{
			frequency = 440f;
			audioSource.clip = AudioClip.Create("MySinusoid", samplerate / 6, 1, samplerate, true, OnAudioRead, OnAudioSetPosition);
		}
	}

	/// <summary>
	/// The light turns off 0.3 s after the last Play. A new Play restarts the light and its time.
	/// </summary>
	private void Update()
	{
		if (currentState == STATE_PLAY)
		{
			currentTime += Time.deltaTime;
			if (currentTime >= SECONDS_TO_WAIT)
			{
				currentTime = 0f;
				ownSprite.color = colorSwitchOff;
				currentState = STATE_NORMAL;
			}
		}
	}

	private void OnAudioRead(float[] data)
	{
		for (int i = 0; i < data.Length; i++)
		{
			// The sign of the sine gives a square wave of ±1. Position counts samples, so at 440
			// Hz one period lasts about 44100 / 440 ≈ 100 samples.
			data[i] = Mathf.Sign(Mathf.Sin((float)Math.PI * 2f * frequency * (float)position / (float)samplerate));
			position++;
		}
	}

	private void OnAudioSetPosition(int newPosition)
	{
		// Unity calls this when the stream is repositioned, so the wave restarts from the new
		// sample index.
		position = newPosition;
	}

	public void Play()
	{
		currentState = STATE_PLAY;
		currentTime = 0f;
		ownSprite.color = colorSwitchOn;
		if (MusicManagerScript.instance.IsSoundOn())
		{
			audioSource.Play();
		}
	}

	private void OnPress(bool press)
	{
		// Only the press-down edge counts, and only while the button is active and enabled. The
		// pad lights before the manager records the tap.
		if (press && ownButton.isActiveAndEnabled)
		{
			Play();
			manager.onClick(this);
		}
	}
}
