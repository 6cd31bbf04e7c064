/*
 * Counts clouds that report to the shared CloudOrchestrator and switches it off once
 * NUMBER_OF_EXTERNAL_CLOUDS (2 by default) have reported.
 */
using UnityEngine;


public class CounterOfCloudsScript : MonoBehaviour 
{
	public GameObject container;
	public CloudOrchestrator cloudOrchestrator;
	public int NUMBER_OF_EXTERNAL_CLOUDS = 2;

	public void CountNumberOfClouds()
	{
		cloudOrchestrator.counter++;
		if(cloudOrchestrator.counter == NUMBER_OF_EXTERNAL_CLOUDS)
		{
			cloudOrchestrator.SwitchOff();
		}
	}
}
