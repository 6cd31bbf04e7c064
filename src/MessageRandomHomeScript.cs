/*
 * Shows a random home message every repeatDelay seconds, starting at once, by setting
 * wordSelector.field to "message_N". N is drawn without repeats until all maxValue indices have
 * been shown, then a new cycle begins. Calling ViewMessage again cancels the running repeat first.
 */
using System.Collections.Generic;
using UnityEngine;

public class MessageRandomHomeScript : MonoBehaviour {

	[Header("Configuration")]
	public float repeatDelay = 6.0f;
	
	//Componets:
	public WordSelector wordSelector;
	
	//Local Properties:
	private HashSet<int> shownIndices = new HashSet<int>();
	private int maxValue;
	
	void Start () {
		ViewMessage();
	}
	
	public void ViewMessage() {
		CancelInvoke("SetMessage");
		
		maxValue = LanguageLoader.instance.GetCountChild(wordSelector.page);
			
		InvokeRepeating("SetMessage", 0.0f, repeatDelay);
	}
	
	private void SetMessage() {
		ChangeMessage();

		// Once every index is in the set, clearing it lets the next pick start a fresh cycle.
		if(shownIndices.Count == maxValue) {
			shownIndices.Clear();
		}
	}
	
	private void ChangeMessage() {
		wordSelector.field = string.Format("message_{0}", RandomUtil.SetRandomIndex(maxValue, shownIndices));
	}
}
