using UnityEngine;

/// <summary>
/// ClickToggleScript manager the sound effect.
/// </summary>
public class ClickToggleScript : MonoBehaviour {
	
    /// <summary>
    /// The image Toggle.
    /// </summary>
	private UISprite spboxToggle;
	
	/// <summary>
	/// Raises the awake event.
	/// </summary>
	void Awake() {
		// May be null, so the click still plays its sound when no sprite sits on this object.
		spboxToggle = GetComponent<UISprite>();	
	}
	
	/// <summary>
	/// Raises the click toggle event.
	/// </summary>
	public void OnClickToggle() {
		if(spboxToggle != null)
			spboxToggle.color = Color.white;
			
		MusicManagerScript.instance.PlaySound(MusicManagerScript.instance.SELECTION_CLICK);
	}
}
