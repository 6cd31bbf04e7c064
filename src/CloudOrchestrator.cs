/*
 * Plays the "in" or "out" iTween event on every child cloud after activating this object. counter
 * is advanced by CounterOfCloudsScript and reset when SwitchOff hides the object.
 */
using UnityEngine;

public class CloudOrchestrator : MonoBehaviour 
{
	[Header ("List Clouds")]
	public iTweenEvent[] clouds;
	[HideInInspector]
	public int counter;

	public void EnterClouds()
	{
		PlayClouds(true);
	}
	public void ExitClouds()
	{
		PlayClouds(false);
	}
	void PlayClouds(bool enterExit)
	{
		gameObject.SetActive(true);
		// Collected again on each play, which replaces whatever the Inspector array held.
		clouds = GetComponentsInChildren<iTweenEvent>(); 
		foreach(var cloud in clouds)
		{
			if(enterExit)
			{
				var cloudIn = iTweenEvent.GetEvent(cloud.gameObject, "in");
				cloudIn.Play();
			}
			else
			{
				var cloudOut = iTweenEvent.GetEvent(cloud.gameObject, "out");
				cloudOut.Play();
			}
		}	
	}
	public void SwitchOff()
	{
		gameObject.SetActive(false);
		counter = 0;	
	}
}
