/*
 * Extends NGUI's UIDragDropItem so that starting, moving and ending a drag also raise UnityEvents
 * assigned in the Inspector, each after the base handling has run. Starting a drag also plays the
 * TAP sound through MusicManagerScript.
 */
using UnityEngine;

public class UIDragDropItemEvents : UIDragDropItem {

	public StartDragEvent startDragEvent;
	public OnDragEvent ondragEvent;
	public EndDragEvent endDragEvent;
	
	protected override void OnDragDropEnd ()
	{
		base.OnDragDropEnd ();
		endDragEvent.Invoke ();
	}
	
	protected override void OnDragDropMove (Vector2 delta)
	{
		base.OnDragDropMove (delta);
		ondragEvent.Invoke ();
	}
	
	protected override void OnDragDropStart ()
	{
		base.OnDragDropStart ();
		startDragEvent.Invoke ();
		MusicManagerScript.instance.PlaySound (MusicManagerScript.instance.TAP);
	}
	
	/// <summary>
	/// Removes any drag restriction, so the item can be dragged in every direction.
	/// </summary>
	public void ResetRestriction ()
	{
		restriction = Restriction.None;
	}	
		
	public void SetVerticalRestriction (){
		Debug.Log ("SetVerticalRestriction DEPRECATED");
	}
}

/// <summary>
/// Marked Serializable so the events can be assigned in the Inspector.
/// </summary>
[System.Serializable]
public  class StartDragEvent : UnityEngine.Events.UnityEvent
{
}
[System.Serializable]
public  class OnDragEvent : UnityEngine.Events.UnityEvent
{
}
[System.Serializable]
public  class EndDragEvent : UnityEngine.Events.UnityEvent
{
}
