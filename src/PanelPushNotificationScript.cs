/*
 * Lists cached push notifications in a scrollable NGUI grid and lets the user select and delete
 * them. TogglePanel loads the cached list into InitialListPushNotification when opening and pushes
 * or pops the panel on the stack. PopulateListPushNotification rebuilds one grid item per entry.
 * DeleteMessage removes selected items from the grid and from that list, then writes the list back
 * to the cache. Each grid change sets WaitEndOfFrame, so the next Update repositions the grid and
 * resets the scroll view once, a frame after the children changed.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PanelPushNotificationScript : MonoBehaviour {
	
	[Header("Prefab")]
	public GameObject	itemPushNotification;
	[Header("Component")]
	public GameObject	panelPopUpOverlay;
	public UIGrid		grid;
	public UIScrollView scrollView;
	public UIToggle		toggleSelectAll;

	[HideInInspector]
	public List<PushNotification> InitialListPushNotification;

	/// <summary>
	/// Holds notifications already shown by this component, which is how an entry not found here
	/// gets the new marker. Every populate adds all entries to it again.
	/// </summary>
	List<PushNotification> listNotificationView = new List<PushNotification>();

	bool WaitEndOfFrame;
	bool isOpen;
	
	PanelStackButtonScript panelStackButton;
	
	void Awake() {
		panelStackButton = GetComponent<PanelStackButtonScript>(); 
	}

	void OnEnable() {
		// The select-all toggle starts unchecked each time the panel is enabled.
		toggleSelectAll.value = false;
	}

	void Update() {
		if (WaitEndOfFrame) {
			RepositionGridAndScrollView();
			WaitEndOfFrame = false;
		}
	}

	public void PopulateListPushNotification() {
		// Clears the grid first, so repeated calls do not duplicate items. With an empty list, the
		// clear alone has already scheduled the reposition.
		ClearAllChildIntoGrid();
		if (InitialListPushNotification.Count != 0) {
			foreach (PushNotification pushNotification in InitialListPushNotification) {
				GameObject itemMessagePush = NGUITools.AddChild(grid.gameObject, itemPushNotification);
				itemMessagePush.SetActive(true);
				PopulatePushNotificationScript populatePushNotification = itemMessagePush.GetComponent<PopulatePushNotificationScript>();
				populatePushNotification.idPushNotification = pushNotification.id;
				populatePushNotification.title = pushNotification.title;
				populatePushNotification.message = pushNotification.message;
				populatePushNotification.PopulatePushNotification(!listNotificationView.Contains(pushNotification));
				listNotificationView.Add(pushNotification);
			}
			WaitEndOfFrame = true;
		}
	}

	public void ClearAllChildIntoGrid() {
		ServiceInput.DestroyChildGrid(grid);
		WaitEndOfFrame = true;
	}
	
	public void DeleteMessage() {
		PopulatePushNotificationScript[] populatePushNotificationArray = grid.GetComponentsInChildren<PopulatePushNotificationScript>();
		foreach (PopulatePushNotificationScript populatePushNotification in populatePushNotificationArray) {
			if (populatePushNotification.isSelect) {
				ClearPushNotificationIntoCache(populatePushNotification.idPushNotification);
				NGUITools.Destroy(populatePushNotification.gameObject);
			}
		}
		// Saves the pruned list back to the cache so deleted notifications stay gone after the
		// panel is reopened.
		NorvoTorCache.instance.SetListPushNotification(InitialListPushNotification);
		WaitEndOfFrame = true;
	}
	
	void ClearPushNotificationIntoCache(int idPushNotification) {
		// Walks backwards, so a removal does not shift the entries still to be checked. Every
		// entry with the matching id is removed, duplicates included.
		for (int i = InitialListPushNotification.Count - 1; i >= 0; i--) {
			PushNotification pushNotification = InitialListPushNotification[i];
			if (pushNotification.id == idPushNotification) 
				InitialListPushNotification.Remove(pushNotification);
		}
	}
	
	void RepositionGridAndScrollView() {
		grid.Reposition();
		scrollView.ResetPosition();
	}

	void CleanCacheListPushNotification() {
		InitialListPushNotification = null;
	}

	public void SelectAllPushNotification() {
		PopulatePushNotificationScript[] populatePushNotificationArray = grid.GetComponentsInChildren<PopulatePushNotificationScript>();
		foreach (PopulatePushNotificationScript populatePushNotification in populatePushNotificationArray) {
			UIToggle.current=null;
			// Copies the select-all toggle's state onto each item's toggle; the second argument
			// asks the toggle to notify its listeners.
			populatePushNotification.toggle.Set(toggleSelectAll.value,true);
		}
	}

	public void TogglePanel() {
		if (!isOpen) {
			// Reloads from the cache on every open, so the list reflects deletions saved earlier.
			InitialListPushNotification = NorvoTorCache.instance.GetPushNotification();
			panelStackButton.AddToStack();
		} else {
			panelStackButton.panelStack.RemoveFromStack();
		}
		isOpen = !isOpen;
	}

	public void PressBtBackAndroid() {
		if (gameObject.activeInHierarchy) {
			if (gameObject.GetComponent<PanelAnchor>().IsAnimationComplete() && !panelPopUpOverlay.activeInHierarchy) {
				BackAndroidManagerScript.instance.TurnOnOffButtons(gameObject);
				TogglePanel();
			}
		}
	}
}
