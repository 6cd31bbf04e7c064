using UnityEngine;

/// <summary>
/// InnvalidInput manages the behavior when data entered are incorrect.
/// </summary>
public class InvalidInput : MonoBehaviour {
	
	/// <summary>
	/// The method that play animation when the values are invalid.
	/// </summary>
	public void PlayAnimationInvalid() {
		// Enabling the component is what starts its tween, so it must be disabled again before it
		// can play a second time.
		GetComponent<iTweenEvent>().enabled = true;
	}
}
