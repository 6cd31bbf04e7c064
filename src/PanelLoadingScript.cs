using UnityEngine;

/// <summary>
/// PanelLoadingScript is the load indicator for the components.
/// </summary>
public class PanelLoadingScript : MonoBehaviour {
	
    /// <summary>
    /// The instance.
    /// </summary>
	static PanelLoadingScript _panelLoadingScript = null;
	
	/// <summary>
	/// Gets the instance.
	/// </summary>
	public static PanelLoadingScript Instance {
		get {return _panelLoadingScript;}
	}
	
	/// <summary>
	/// Raises the awake event.
	/// </summary>
	void Awake() {
		// The first instance is kept, and ShowIndicator on this object toggles its visibility.
		if(_panelLoadingScript == null) {
			_panelLoadingScript = this;
		}
	}
	
    /// <summary>
    /// Shows the indicator.
    /// </summary>
    /// <param name="value">If set to <c>true</c>, shows the indicator, otherwise, hides.</param>
	public void ShowIndicator(bool value) {
		gameObject.SetActive(value);
	}
}
