/*
 * Fills in a notification item's labels: the overloads set a level number, a badge image with its
 * reward text, a plain message, or a localized message formatted with a number. GetElapsed reports
 * timeElapse to the base class, and DestroyThisPushNotification asks the owning panel to remove
 * this item's transform.
 */
using UnityEngine;

public class PushNotificationScript : AbstractNotificationItem
{
	public const string PAGE_LANGUAGE_LOADER = "push_notification";

	[Header("Configuration")]
	public PanelPopUpNotificationScript panelPopUpNotification;

	[Header("UI")]
	public UILabel lblMessage;
	public ImageLoading imageLoadingTextureBadge;
	public UILabel lblNumberLevel;
	public UILabel lblBadgePointsCredits;

	public float timeElapse = 5f;

	void Update()
	{
	}
	
	public void PopulatePushNotification(int levelOrder)
	{
		// Writes the number on its own; for example, level 3 shows as 3.
		lblNumberLevel.text = string.Format("{0}", levelOrder);
	}

	public void PopulatePushNotification(UserBadge badge, string typeBadge)
	{
		imageLoadingTextureBadge.LoadImageWithId(badge.badgeId.imageId.id);
		lblMessage.text = typeBadge;
		SetCreditsPointsBadgeExperience (badge.badgeId.points, badge.badgeId.tdollars);
	}

	/// <summary>
	/// Sets the credits points badge experience.
	/// </summary>
	/// <param name="points">Points.</param>
	/// <param name="credits">Credits.</param>
	private void SetCreditsPointsBadgeExperience(int points, int credits)
	{
		// Picks the localized format by which values are zero. For example, points 0 and credits
		// 50 use badgeNoPoints with 50; both nonzero use badgeAllBonus with points, then credits;
		// both zero clear the label.
		if(points == 0 && credits == 0)
		{
			// no bonus
			lblBadgePointsCredits.text = string.Empty;
		}
		else if(points == 0)
		{
			// bonus credits
			lblBadgePointsCredits.text = string.Format(LanguageLoader.instance.GetWordByPageField("pageBadge", "badgeNoPoints"), credits);
		}
		else if(credits == 0)
		{
			// bonus points
			lblBadgePointsCredits.text = string.Format(LanguageLoader.instance.GetWordByPageField("pageBadge", "badgeNoCredits"), points);
		}
		else
		{
			// bonus credits and points
			lblBadgePointsCredits.text = string.Format(LanguageLoader.instance.GetWordByPageField("pageBadge", "badgeAllBonus"), points, credits);
		}
	}

	public void PopulatePushNotification(string messagePushNotification)
	{
		lblMessage.text = messagePushNotification;
	}

	public void PopulatePushNotification(string field, int number)
	{
		// field is a key in the push_notification page, and the {0} slot of its text receives
		// number.
		string fieldStringFormat = LanguageLoader.instance.GetWordByPageField (PAGE_LANGUAGE_LOADER, field);
		lblMessage.text = string.Format (fieldStringFormat, number);
	}

	public override float GetElapsed ()
	{
		return this.timeElapse;
	}

	public void DestroyThisPushNotification()
	{
		panelPopUpNotification.ClearSinglePushNotification(transform);
	}
}
