/*
 * Drops a new sprite into a grid cell. The cell's child is shifted by generationStart's world y,
 * given its new sprite name, and moved back to its parent with iTween. Only a call with count 0
 * attaches the OnGenerationEnded callback, which raises generationEvent when that move finishes.
 */
using UnityEngine;

public class ViewGeneration : MonoBehaviour {
	public GameObject generationStart;

	public float generationTime;
	
	public EndGenerationEvent generationEvent;
	
	public void OnGenerationEvent( GameObject itemCandy, string spriteName, int count ) {

        ItemCandyScript ics = itemCandy.GetComponent<ItemCandyScript>();
        GameObject child = ics.GetChildSprite().gameObject;

        float targetY = generationStart.transform.position.y;
        Vector3 newChildPosition = child.transform.position;
        // Example: with generationStart at y 5 and the child at y 1, the child is placed at y -4
        // before the move.
        newChildPosition.y -= targetY;
        child.transform.position = newChildPosition;

        ics.SetChildSpriteName(spriteName);
		
		if( count != 0 ) {

            // Passing a Transform as position makes iTween move the child to that transform's
            // position.
            iTween.MoveTo(child, iTween.Hash(
                "position", child.transform.parent,
				"time", generationTime ) );
		} else {

            iTween.MoveTo(child, iTween.Hash(
                "position", child.transform.parent,
				"time", generationTime,
				"oncomplete", "OnGenerationEnded",
				"oncompletetarget", this.gameObject ) );
		}
	}

    public void SetTypeGameObject(GameObject candy)
    {
        GameObject child = candy.transform.GetChild(0).gameObject;

        float targetY = generationStart.transform.position.y;
        Vector3 newChildPosition = child.transform.position;
        newChildPosition.y -= targetY;
        child.transform.position = newChildPosition;

        // Unlike OnGenerationEvent, this returns the child to local zero over 1 second, with no
        // callback and no sprite change.
        iTween.MoveTo(child, iTween.Hash(
                "position", Vector3.zero,
                "isLocal", true,
                "time", 1 ));
    }
	
	void OnGenerationEnded() {
		generationEvent.Invoke ();
	}
}

[System.Serializable]
public class EndGenerationEvent : UnityEngine.Events.UnityEvent {}
