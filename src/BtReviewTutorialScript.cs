using UnityEngine;

/// <summary>
/// BtReviewTutorialScript manage the functionalities of the video tutorial review button.
/// </summary>
public class BtReviewTutorialScript : MonoBehaviour {

	[Header("Panel")]
	/// <summary>
	/// Cloud orchestrator componet.
	/// </summary>
	public CloudOrchestrator cloudOrchestrator;
	
	/// <summary>
	/// The panel profile script componet.
	/// </summary>
	public PanelProfileScript panelProfile;
	
	/// <summary>
	/// The panel dashboard script componet.
	/// </summary>
	public PanelDashBoardScript panelDashboard;

    /// <summary>
    /// The return to panel script componet.
    /// </summary>
    public ReturnToPanelScript returnToPanel;
	
	/// <summary>
	/// The panel home script componet.
	/// </summary>
	public PanelHomeScript panelHome;
	
	/// <summary>
	/// The ads engine helper script componet.
	/// </summary>
	public AdsEngineHelper adsEngineHelper;
	
	/// <summary>
	/// The invoke delay.
	/// </summary>
	public float delay = 0.7f;
	
	/// <summary>
	/// Review the tutorial.
	/// </summary>
	public void ReViewTutorial() {
		// The clouds cover the screen first so the panel swaps in the delayed call happen out of
		// view; delay should match the cloud animation.
		cloudOrchestrator.EnterClouds();
		Invoke("ReViewTutorialDelayed", delay);
	}
	
	/// <summary>
	/// Review the tutorial and toggle the panels after the delay time.
	/// </summary>
	private void ReViewTutorialDelayed() {
		//Panels.TogglePanel:
		panelProfile.TogglePanel();
		// The order hides the dashboard popup and home panel before the panel stack is reset and
		// the chosen panel is pushed again.
		panelDashboard.TogglePopUp();
		panelHome.RemovePanel();
		returnToPanel.ReturnToPanel();
		adsEngineHelper.HideAllBanner();
	}
}
