/*
 * Logs the user out in two steps. Logout starts the cloud transition. After logoutDelayedSec,
 * LogoutDelayed closes the settings and dashboard pop-ups and unwinds to the return panel. It then
 * clears the stored login keys and the Facebook session, marks the cached user invalid, and resets
 * the push-registration state.
 */
using UnityEngine;

public class BtLogOutScript : MonoBehaviour
{
	public PanelHomeScript panelHome;
	public CloudOrchestrator cloudOrchestrator;
	public ReturnToPanelScript returnToPanel;
	public PanelSettingScript panelSetting;
	public PanelDashBoardScript panelDashBoard;
	/// <summary>
	/// Seconds between EnterClouds and the teardown in LogoutDelayed.
	/// </summary>
	public float logoutDelayedSec = 0.8f;
	public FacebookLogin facebookLogin;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Logout()
	{
		cloudOrchestrator.EnterClouds ();
		Invoke ("LogoutDelayed", logoutDelayedSec);		
	}

	private void LogoutDelayed()
	{
		panelSetting.TogglePopUp();
		panelDashBoard.TogglePopUp();
		panelHome.RemovePanel();
		returnToPanel.ReturnToPanel ();		
		DeletePlayerPrefData ();
		
		NorvoTorCache.instance.userEntityValid = false;
		PushServiceScript.instance.ResetRegisterSent();

	}
	
	private void DeletePlayerPrefData()
	{		
		PlayerPrefUtil.Delete ("isLogged");
		PlayerPrefUtil.Delete ("username");
		PlayerPrefUtil.Delete ("password");
		facebookLogin.Logout ();
	}
}
