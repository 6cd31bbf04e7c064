using UnityEngine;

/// <summary>
/// IconAnimationScript fail animation of the icons of the home and related.
/// </summary>
public class IconAnimationScript : MonoBehaviour {
	
	/// <summary>
	/// Starts the icon animation.
	/// </summary>
	public void StartIconAnimation() {
		// Ping-pong loop keeps scaling between the current size and 1.1 until the tween is
		// stopped.
		iTween.ScaleTo(gameObject, iTween.Hash(
			"x", 1.1f, 
			"y", 1.1f,
			"speed", 0.2f, 
			"easetype", iTween.EaseType.spring,
			"looptype", iTween.LoopType.pingPong
		));
	}
}
