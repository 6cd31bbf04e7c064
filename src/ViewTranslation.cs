/*
 * Exchanges the child sprites of paired cells. For each index, the children of itemsCandyFrom[i]
 * and itemsCandyTo[i] swap parents and tween to their new parents. Only the last pair's tween
 * calls OnEndedTranslate, which raises translateEvent. TranslateItem separately moves one child in
 * from generationStart's height back to its cell, with no callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class ViewTranslation : MonoBehaviour {

	public float translateTime;

	public EndTranslateEvent translateEvent;

	public GameObject generationStart;

	public void OnTranslationEvent(List<GameObject> itemsCandyFrom, List<GameObject> itemsCandyTo) {

		// Exceto ultimo item
		int count = itemsCandyFrom.Count - 1;
		// count is the index of the last pair, and this loop handles every pair before it.
		// Example: three pairs run indices 0 and 1 here and 2 below. The lists must be non-empty
		// and at least as long as itemsCandyFrom, or indexing throws.
		for (int i = 0; i < count; i++) {
			Translate (itemsCandyFrom[i], itemsCandyTo[i]);
		}

		// Ultimo item
		GameObject childFrom = itemsCandyFrom[count].transform.GetChild(0).gameObject;
		GameObject childTo = itemsCandyTo[count].transform.GetChild(0).gameObject;

        // Troca os pais para ficarem invertidos
        childFrom.transform.SetParent(itemsCandyTo[count].transform);
        // Parents are swapped before the tweens, so each child's new parent is its destination.
        childTo.transform.SetParent(itemsCandyFrom[count].transform);

        // All tweens share translateTime and start together, so the last pair's callback marks the
        // end of the batch.
        iTween.MoveTo(childFrom, iTween.Hash(
            "position", childFrom.transform.parent,
            "time", translateTime));

        iTween.MoveTo(childTo, iTween.Hash(
            "position", childTo.transform.parent,
            "time", translateTime,
            "oncomplete", "OnEndedTranslate",
            "oncompletetarget", this.gameObject));
	}

	void Translate( GameObject candyFrom, GameObject candyTo ) {

		GameObject childFrom = candyFrom.transform.GetChild(0).gameObject;

		GameObject childTo = candyTo.transform.GetChild(0).gameObject;
		
		// Troca os pais para ficarem invertidos
		childFrom.transform.SetParent(candyTo.transform);
		childTo.transform.SetParent(candyFrom.transform);
		
		iTween.MoveTo(childFrom, iTween.Hash(
			"position", childFrom.transform.parent,
			"time", translateTime));

		iTween.MoveTo( childTo, iTween.Hash(
			"position", childTo.transform.parent,
			"time", translateTime) );
	}

	public void TranslateItem( GameObject candy ) {

		GameObject child = candy.transform.GetChild(0).gameObject;

		float targetY = generationStart.transform.position.y;
		Vector3 newChildPosition = child.transform.position;
		newChildPosition.y -= targetY;
		// Example: with generationStart at y 5, a child at y 1 is placed at y -4, then moves back
		// to local zero over 1 second.
		child.transform.position = newChildPosition;

		iTween.MoveTo(child, iTween.Hash(
			"position", Vector3.zero,
			"isLocal", true,
			"time", 1 ));
	}

	void OnEndedTranslate() {
		translateEvent.Invoke ();
	}
}

[System.Serializable]
public class EndTranslateEvent : UnityEngine.Events.UnityEvent {}
