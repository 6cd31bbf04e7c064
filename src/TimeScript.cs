/*
 * Counts down on a UISlider. StartTimer refills the bar and schedules DecreaseTime once a second
 * through Invoke. Each tick removes 1/TimeSecond; when the bar reaches zero it sends
 * TIME_ELAPSED_MESSAGE to GameObjectToNotify and stops rescheduling. StopTimer clears the flag and
 * cancels the pending tick.
 */
using UnityEngine;

public class TimeScript : MonoBehaviour
{
    public const string TIME_ELAPSED_MESSAGE = "TimeElapsedMessage";

    [Header("Configuration")]
    public UISlider timeBar;

    private bool timeStarted = false;

    [HideInInspector]
    public GameObject GameObjectToNotify { get; set; }

    [HideInInspector]
    public float TimeSecond { get; set; }

	// Use this for initialization
	void Start ()
    {	
        timeBar.value = 1.0F;
    }
	
	public void StartTimer()
    {
        // A TimeSecond of 0 starts nothing, which also keeps the division below from running with
        // zero.
        if (TimeSecond != 0.0F)
        {
            MusicManagerScript.instance.PlaySoundLoop(MusicManagerScript.instance.TICTAC);

            timeBar.value = 1.0F;
            CancelInvoke();
            timeStarted = true;
            Invoke("DecreaseTime", 1.0F);
        }
    }

    private void DecreaseTime()
    {
        if (timeStarted)
        {
            // With TimeSecond 10, each tick removes 0.1 from the bar.
            float percent = 1.0F / TimeSecond;
            timeBar.value -= percent;
            if (timeBar.value <= 0.0F)
            {
                Debug.Log("GameObjectToNotify: " + GameObjectToNotify);
                GameObjectToNotify.SendMessage(TIME_ELAPSED_MESSAGE);
            }
            else
            {
                Invoke("DecreaseTime", 1.0F);
            }
        }
    }

    public void StopTimer()
    {
        timeStarted = false;
        CancelInvoke("DecreaseTime");
    }
}
