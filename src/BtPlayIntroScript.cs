/*
 * Starts the cloud entry animation from the intro button, then pushes the login panel if a
 * standard or Facebook login flag is stored, and the tutorial otherwise.
 */
using UnityEngine;

public class BtPlayIntroScript : MonoBehaviour 
{
	[Header ("PanelStackButtonScript")]
	public PanelStackButtonScript panelTutorial; 
	public PanelStackButtonScript panelLogin; 
	[Header ("Panel Cloud")]
	public CloudOrchestrator cloudOrchestrator;

	void Start () 
	{
		
	}

	void Update () 
	{
		
	}

	public void IsLogged()
	{
		cloudOrchestrator.EnterClouds();
		if(PlayerPrefUtil.Equals("isLogged", "1") || PlayerPrefUtil.Equals("FB_USER_LOGGED", "1"))
		{
			panelLogin.AddToStack();
		}
		else
		{
			panelTutorial.AddToStack();
		}
	}
}
