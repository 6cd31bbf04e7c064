/*
 * Shows a hint by looping an iTween punch-scale on a list of objects, and ends it by stopping
 * those tweens and restoring the saved scale.
 */
using UnityEngine;
using System.Collections.Generic;

public class ViewHelpSwipe : MonoBehaviour {

	private List<GameObject> candyList;
	private Vector3 scaleObject;

	public float timeScale;
	public float delayScale;
	public Vector3 amount;

	public void OnEndHelpSwipe() {

		// With no active hint, nothing is touched.
		if( candyList != null ) {

			foreach (GameObject candy in candyList) {
				candy.transform.localScale = scaleObject;
				iTween.Stop(candy);
			}	
		}

		candyList = null;
	}

	public void OnHelpSwipe( List<GameObject> candyList ) {

		this.candyList = candyList;
		// Only the first object's scale is saved and then restored to all of them, so they must
		// share one scale; an empty list throws here.
		scaleObject = candyList[0].transform.localScale;

		foreach (GameObject candy in this.candyList) {
			
			iTween.PunchScale(candy, iTween.Hash(
				"time", timeScale,
				"delay", delayScale,
				"amount", amount,
				"looptype", iTween.LoopType.loop));
		}
	}
}
