/*
 * Manages the notification popup. Level, experience badge and push-count items are created as
 * children of the grid, the popup opens through PanelAnchorButtonScript if it is closed, and a
 * sound plays. Because new or removed children are not laid out at once, WaitEndOfFrame defers
 * grid.Reposition to the next Update. Update also closes the popup when it is open with an empty
 * grid, and closing destroys every item. AnimateParticleSystem only sets playOnAwake on the
 * particle system's main module.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class PanelPopUpNotificationScript : MonoBehaviour
{
	[Header("Component")]
	public GameObject itemBadgeExperience;
	public GameObject itemPushNotification;
	public GameObject itemListPushNotification;
	public GameObject itemLevel;

	public UIGrid grid;
	public UIScrollView scrollView;
	public ParticleSystem _particleSystem;
	public PanelDashBoardScript panelDashboard;

	public GameObject panelHome;
	public GameObject panelInstantWin;
	public GameObject platformToursPanel;
	public GameObject panelTutorial;
	/// <summary>
	/// Open state; it changes only in TogglePopup, which chooses between animating open and
	/// resetting the anchor from it.
	/// </summary>
	bool isOpen;
	PanelAnchorButtonScript panelAnchorButton;

	bool WaitEndOfFrame;
	const string FIELD_NEW_LIST_PUSH_NOTIFICATION = "list_new_notification";
	const string FIELD_NEW_LIST_PUSH_NOTIFICATIONS = "list_new_notifications";

	void Awake()
	{
	 	// Requires a PanelAnchorButtonScript on the same object; TogglePopup uses it for every
	 	// open and close.
	 	panelAnchorButton = GetComponent<PanelAnchorButtonScript>(); 
	}
	void Update()
	{
		if(WaitEndOfFrame)
		{
			RepositionGridAndScroll();
			WaitEndOfFrame = false;
		}
		// Closes the popup automatically once the last item is gone; closing also clears the grid.
		if(isOpen && grid.GetChildList().Count == 0)
		{
			TogglePopup();
		}
	}

	public void AddLevelNotificationItem(int levelOrder)
	{
		AnimateParticleSystem(true);
		GameObject gb = NGUITools.AddChild(grid.gameObject, itemLevel);
		gb.SetActive(true);
		PushNotificationScript item = gb.GetComponent<PushNotificationScript>();
		item.PopulatePushNotification(levelOrder);
		AnimatePanel();
		MusicManagerScript.instance.PlaySoundAchievement(MusicManagerScript.instance.NEW_BADGE);
	}

	public void UserBadgeListMessage(UserBadge[] userBadges)
	{
		bool hasAnimated = false;
		foreach(UserBadge badge in userBadges)
		{
			// Only badges whose type is "badge_type.name.experience" get an item; if none match,
			// the panel is not animated.
			if(badge.badgeId.badgeTypeId.type.Equals("badge_type.name.experience"))
			{
				AddBadgeExperienceNotificationItem(badge);
				hasAnimated = true;
			}
		}
		if(hasAnimated)
		{
			AnimateParticleSystem(true);
			AnimatePanel();
		}
	}
	void AddBadgeExperienceNotificationItem(UserBadge badge)
	{
		GameObject gb = NGUITools.AddChild(grid.gameObject, itemBadgeExperience);
		gb.SetActive(true);
		PushNotificationScript item = gb.GetComponent<PushNotificationScript>();
		// Uses the Italian description when the language is "IT" and the English one otherwise.
		var description = (LanguageLoader.instance.GetPrefLanguage().Equals("IT"))? badge.badgeId.descriptions.it : badge.badgeId.descriptions.en;
		item.PopulatePushNotification(badge, description);
		MusicManagerScript.instance.PlaySoundAchievement(MusicManagerScript.instance.NEW_BADGE);
	}
	void AnimatePanel()
	{
		if(isOpen == false)
		{
			TogglePopup();
		}
		WaitEndOfFrame = true;
	}

	void RepositionGridAndScroll()
	{
		grid.Reposition();
	}
	public void TogglePopup()
	{
		if(isOpen == false)
		{
			panelAnchorButton.AnimateAnchorToggle();
		}
		else
		{
			panelAnchorButton.ResetAnchorToDefault();
			// Closing destroys all items, so notifications do not survive a close.
			ClearAllGrid();
		}
		isOpen = !isOpen;
	}
	public void ClearAllGrid()
	{
		ServiceInput.DestroyChildGrid(grid);
		WaitEndOfFrame = true;
	}
	public void ClearSinglePushNotification(Transform objectToDestroy)
	{
		NGUITools.Destroy(objectToDestroy.gameObject);
		grid.RemoveChild(this.transform);
		WaitEndOfFrame = true;
	}

	public void NewPushNotificationMessage(object parameter)
	{
		AnimateParticleSystem(false);
		GameObject gb = NGUITools.AddChild(grid.gameObject, itemListPushNotification);
		gb.SetActive(true);
		PushNotificationScript item = gb.GetComponent<PushNotificationScript>();
        string field = string.Empty;
		// parameter must be a boxed int or the cast throws. A count of 1 uses the singular field
		// and any other count the plural, e.g. 5 uses "list_new_notifications".
		if((int)parameter == 1)
		{
			field = FIELD_NEW_LIST_PUSH_NOTIFICATION;
		}
        else
        {
			field = FIELD_NEW_LIST_PUSH_NOTIFICATIONS;
        }
		item.PopulatePushNotification(field, (int)parameter);
		AnimatePanel();
		MusicManagerScript.instance.PlaySoundAchievement(MusicManagerScript.instance.NOTIFICATION);
	}

	void AnimateParticleSystem(bool show)
	{
		var mainParticle = _particleSystem.main;
		mainParticle.playOnAwake = show;
	}

    public void OpenPanelNotifications()
    {
		// Opens the dashboard notifications only when home and platform tours are active and
		// instant win, dashboard and tutorial are all inactive.
		if(panelHome.activeInHierarchy && platformToursPanel.activeInHierarchy && !panelInstantWin.activeInHierarchy && !panelDashboard.gameObject.activeInHierarchy && !panelTutorial.gameObject.activeInHierarchy)
		{
			panelDashboard.TogglePopUp();
			panelDashboard.DoClickButtonPushNotification();
		}
    }
}
