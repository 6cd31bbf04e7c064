using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// CountDownScript have the entire logic if the countdown.
/// </summary>
public class CountDownScript : MonoBehaviour {

	[Header("Component")]
    /// <summary>
    /// If the logs are required.
    /// </summary>
	public bool isDebug;
	
	/// <summary>
	/// Maximum number of hours.
	/// </summary>
	public int hours = 23;
	
    /// <summary>
    /// Maximum number of minutes.
    /// </summary>
	public int minutes = 59;
	
    /// <summary>
    /// Maximum number of seconds.
    /// </summary>
	public int seconds = 59;
	
    /// <summary>
    /// The labels time.
    /// </summary>
	public UILabel[] lblsTime;
	
    /// <summary>
    /// Remaining time of hours.
    /// </summary>
	private int hoursToRefill;
	
    /// <summary>
    /// Remaining time of minutes.
    /// </summary>
	private int minutesToRefill;
	
    /// <summary>
    /// Remaining time of seconds.
    /// </summary>
	private int secondsToRefill;
	
    /// <summary>
    /// The current time.
    /// </summary>
	private DateTime currentTimer;

	/// <summary>
	/// The event when the countdown ends.
	/// </summary>
	public OnCountDownEnd onCountDownEnd;

	/// <summary>
	/// Gets the time now.
	/// </summary>
	private void GetTimeNow() {
		currentTimer = DateTime.Now;
		
		if(isDebug)
			Debug.Log("Current Time: " + currentTimer);
	}
	
	/// <summary>
	/// Gets the minutes difference date time.
	/// </summary>
	private void GetMinutesDifferenceDateTime() {
		// What was left at the tick before; more is left now only when the end passed between the two ticks.
		int secondsLeftBefore = hoursToRefill * 3600 + minutesToRefill * 60 + secondsToRefill;
		GetTimeNow();

		// Counts down to 23:59:59 of the current day, not to true midnight; at 14:05:30 this gives
		// 9 h 54 min 29 s.
		hoursToRefill = hours - currentTimer.Hour;
		minutesToRefill = minutes - currentTimer.Minute;
		secondsToRefill = seconds - currentTimer.Second;

		// The end event fires in the second all three values are zero, or at the first tick after it when
		// a late tick skipped that second; the repeating invoke keeps running afterwards.
		if (hoursToRefill == 0 && minutesToRefill == 0 && secondsToRefill == 0
			|| secondsLeftBefore > 0 && hoursToRefill * 3600 + minutesToRefill * 60 + secondsToRefill > secondsLeftBefore) {
			onCountDownEnd.Invoke();
		} else {
            PopulateCountDown();
        }
		 
		if(isDebug)
			Debug.Log("Hours: " + hoursToRefill + " Minutes : " + minutesToRefill + " Second : " + secondsToRefill);
	}
	
	/// <summary>
	/// Updates the countdown.
	/// </summary>
	private void PopulateCountDown(){
        // Pads single digits to two characters so each label gets one digit; a value of 7 becomes
        // "07".
        string numHours = string.Format(hoursToRefill < 10 ? "0{0}" : "{0}", hoursToRefill);
        string numMinutes = string.Format(minutesToRefill < 10 ? "0{0}" : "{0}", minutesToRefill);
        string numSeconds = string.Format(secondsToRefill < 10 ? "0{0}" : "{0}", secondsToRefill);
        
        lblsTime[0].text = numHours.ToCharArray()[0].ToString();
        lblsTime[1].text = numHours.ToCharArray()[1].ToString();
        lblsTime[2].text = numMinutes.ToCharArray()[0].ToString();
        lblsTime[3].text = numMinutes.ToCharArray()[1].ToString();
        lblsTime[4].text = numSeconds.ToCharArray()[0].ToString();
        lblsTime[5].text = numSeconds.ToCharArray()[1].ToString();
	}
	
	/// <summary>
	/// Sets the count down.
	/// </summary>
	public void SetCountDown() {
		// Starts at once and repeats every second; calling it again restarts the one repeating
		// invoke, so the end event fires once.
		CancelInvoke("GetMinutesDifferenceDateTime");
		InvokeRepeating("GetMinutesDifferenceDateTime", 0f, 1f);
	}
}
/// <summary>
/// This event occurs when the refresh timer has expired.
/// </summary>
[System.Serializable]
public class OnCountDownEnd : UnityEvent{}
