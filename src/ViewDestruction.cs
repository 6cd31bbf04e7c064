/*
 * Animates the removal of a list of items. Each item's first child gets an iTween scale shake, and
 * only the last item's tween calls OnEndedDestructionEvent. That callback clears every item's
 * sprite, plays its particles and a sound, then raises destructionEvent. The list is kept in a
 * field between the two steps, so a second call before the callback replaces it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ViewDestruction : MonoBehaviour {

	public float timeShake;
	public float xScaleShake;
	public float yScaleShake;

    public EndDestructionEvent destructionEvent;

    private List<GameObject> itemsList;

    public void OnDestructionEvent( List<GameObject> itemsList ) {

        this.itemsList = itemsList;

        int count = itemsList.Count;

        for (int i = 0; i < count; i++)
        {
            GameObject child = itemsList[i].transform.GetChild(0).gameObject;

            // All shakes share timeShake and start together, so the last item's callback stands
            // for the whole group. An empty list starts no tween and never raises
            // destructionEvent.
            if (i == count - 1)
            {
                OnLastItemDestruction(child);
            }
            else
            {
                OnItemDestruction(child);
            }
        }
    }

    #region Eventos Destruição

    void OnLastItemDestruction( GameObject child ) {

		iTween.ShakeScale( child, iTween.Hash( 
			"time", timeShake, 
			"x", xScaleShake,
			"y", yScaleShake,
			"oncomplete", "OnEndedDestructionEvent", 
			"oncompletetarget", this.gameObject) );
	}

	void OnItemDestruction( GameObject child ) {
		
		iTween.ShakeScale( child, iTween.Hash( 
			"time", timeShake, 
			"x", xScaleShake,
			"y", yScaleShake) );
		
	}
	#endregion

    ItemCandyScript GetItemCandy(GameObject itemCandy)
    {
        return itemCandy.GetComponent<ItemCandyScript>();
    }

    void OnEndedDestructionEvent() {

        foreach (GameObject item in itemsList)
        {
            ItemCandyScript it = GetItemCandy(item);
            // Works on the items themselves, not their children, so each item needs an
            // ItemCandyScript.
            it.RemoveChildSpriteName();
            it.particles.Play();
        }

        MusicManagerScript.instance.PlaySound(MusicManagerScript.instance.POWER_UP);

		destructionEvent.Invoke ();
    }
}

[System.Serializable]
public class EndDestructionEvent : UnityEngine.Events.UnityEvent {}
