using UnityEngine;

/// <summary>
/// FeedBackClickAnswerButtonScript handles the visual effects when the button is clicked.
/// </summary>
[RequireComponent(typeof(iTweenEvent))]
public class FeedBackClickAnswerButtonScript : MonoBehaviour {
	
	/// <summary>
	/// The itween event script.
	/// </summary>
	private iTweenEvent itweenEvent;
	
	/// <summary>
	/// Raises the awake event.
	/// </summary>
	void Awake () {
		itweenEvent = GetComponent<iTweenEvent>();
	}
	
	/// <summary>
	/// Raises the play feed back event.
	/// </summary>
	public void PlayFeedBack(){
		// Plays the tween set up on the required iTweenEvent, so the component is present once
		// Awake has run.
		itweenEvent.Play();
	}

}
