using UnityEngine;

/// <summary>
/// PanelLoadingAdsScript is the load indicator for the ads.
/// </summary>
public class PanelLoadingAdsScript : MonoBehaviour {
	
    /// <summary>
    /// The instance.
    /// </summary>
	static PanelLoadingAdsScript _panelLoadingScript = null;
	
	/// <summary>
	/// Gets the instance.
	/// </summary>
	public static PanelLoadingAdsScript Instance {
		get {return _panelLoadingScript;}
	}
	
	/// <summary>
	/// Raises the awake event.
	/// </summary>
	void Awake() {
		// The first instance is kept; it stays reachable while hidden because Awake has already
		// run.
		if(_panelLoadingScript == null) {
			_panelLoadingScript = this;
		}
	}
	
    /// <summary>
    /// Shows the indicator.
    /// </summary>
    /// <param name="value">If set to <c>true</c>, shows the indicator, otherwise, hides.</param>
	public void ShowIndicator(bool value) {
		// Showing and hiding turn the whole object on and off.
		gameObject.SetActive(value);
	}
}
