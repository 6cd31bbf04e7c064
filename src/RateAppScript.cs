using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// RateAppScript handles the click of the button that lets you earn a rating life.
/// </summary>
[RequireComponent(typeof(UIButton))]
public class RateAppScript : MonoBehaviour {

    /// <summary>
    /// Analytics Manager key
    /// </summary>
	public const string GAIN_LIFE_RATE_APP = "Guadagna vite : Vota app";

	[Header("Component")]
	public PopUpEarnsLifeScript popUpEarnsLife;

	public DoGainUserScoreScript doGainUserScore;

    public AppRating appRating;
	
    /// <summary>
    /// The button rate application.
    /// </summary>
    private UIButton buttonRateApp;
	
	/// <summary>
	/// Raises the awake event.
	/// </summary>
	void Awake (){
		buttonRateApp = GetComponent<UIButton>();
	}
	
	/// <summary>
	/// Raises the click event.
	/// </summary>
	public void DoClick (){

		AnalyticsManager.instance.LogEvent(GAIN_LIFE_RATE_APP, new Dictionary<string, object> { 
			{ "platformid", NorvoTorService.instance.PLATFORM_ID.ToString() }
		});

        // The flag is stored and the button disabled before the reward call, so the button stays
        // disabled even when the reward or rating page fails.
        PlayerPrefUtil.Merge("voteAPP", "true");
        DisableButton();

        // The rating page opens only from the reward callback.
        doGainUserScore.DoGainLife (delegate {
            RateApp ();
        });
	}
	
	/// <summary>
	/// Rates the app.
	/// </summary>
	public void RateApp() {
		appRating.Open ();
	}
	
	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable() {
		DisableButton();
	}
	
	/// <summary>
	/// Disable the button.
	/// </summary>
	public void DisableButton () {
		// Only the key's presence is checked, not its value.
		if (PlayerPrefUtil.Exits ("voteAPP")) {
			buttonRateApp.SetState (UIButtonColor.State.Disabled, true);
			buttonRateApp.enabled = false;
		}
	}
}
