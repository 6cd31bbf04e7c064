/*
 * Shows a message box for a limited time: Show opens it with a message key and plays its tween,
 * and Update closes it again once timeElapsed seconds have passed.
 */
using UnityEngine;

public class BoxErrorGainScript : MonoBehaviour 
{
	public const string MESSAGE_ERROR_VIDEO = "impossible_watch_video";
	public const string MESSAGE_ERROR_SURVEY = "impossible_get_survey";
	public const string MESSAGE_NOT_FINISHED_VIDEO = "not_finished_video";


	public WordSelector wordSelector;
	private iTweenEvent itween;
	private bool isOpen;
	private float timeStart;

	[Header("Configuration")]
	public float timeElapsed = 3f;

	void Awake()
	{
		gameObject.SetActive(false);
		itween = GetComponent<iTweenEvent>();
	}
	
	/// <summary>
	/// While the box is open, any call hides it and ignores the message; Update relies on this when
	/// it passes null.
	/// </summary>
	public void Show(string message)
	{
		if(!isOpen)
		{
			timeStart = Time.time;
			wordSelector.field = message;
			gameObject.SetActive(true);
			itween.Play();
		}
		else
		{
			gameObject.SetActive(false);
		}
		isOpen =! isOpen;
	}

	void Update () 
	{
		if(isOpen && (Time.time - timeStart) > timeElapsed)
		{
			Show(null);
		}
	}
}
