/*
 * Shows the summary after a tour or survey pack: points and tdollars counting up to their totals,
 * plus a badge or survey pack label and icon. UserTourMessage or UserSurveyPackMessage stores the
 * result and calls RefreshUI. RefreshUI picks its source from CurrentTourPopulate.IsTour and sets
 * the starting values. Opening the panel with TogglePanel schedules both counters, and each
 * counter reschedules itself by Invoke until it reaches its total. StopUpdateCounter handles two
 * touches: the first jumps both labels to their final values, and the second returns home and
 * closes the panel.
 */
using UnityEngine;

[RequireComponent(typeof(PanelSummaryQuestionsScript))]
public class PanelSummaryQuestionsScript :MonoBehaviour
{
	[Header("UI")]
	public Texture placeholderBadgeTour;
	public UILabel lblTDollars;
	public UILabel lblPoints;
	public UILabel lblBadge;
	public UILabel lblBadgePointsCredits;
	public ImageLoading iconBadgeImageLoading;

	[Header("configuration")]
	public float initialDelay = .5f;
	
	/// <summary>
	/// tdollars and points are the targets, and the current fields hold the values shown so far.
	/// </summary>
	private int		tdollars;		
	private int 	points;
	private int		currentTDollars;
	private int 	currentPoints;
	private bool 	isOpen;
	/// <summary>
	/// Becomes true after the first StopUpdateCounter call; OnCloseClick sets it back to false.
	/// </summary>
	private bool 	isSecondTouch;
	private UserTour userTour;
	public PanelHomeScript panelHome;
	/// <summary>
	/// Counters start at most this far below their target. For example, 1000 points start at 400
	/// and count 600 steps.
	/// </summary>
	public int ANIMATION_THRESHOLD = 600;
	/// <summary>
	/// Delays in seconds between counter steps; a larger remaining gap gives a shorter delay.
	/// </summary>
	private struct RepeatVelocity{
		public const float FAST_REPEAT = 0.001f;
		public const float MEDIUM_REPEAT = 0.005f;
		public const float SLOW_REPEAT = 0.1f;
	}
	private UserSurveyPack userSurveyPack;
	private SurveyPack currentSurveyPack;

	public void TogglePanel()
	{
		// Opening starts the animation before the panel is activated. Closing only deactivates the
		// panel and cancels no pending Invoke here.
		isOpen = !isOpen;
		if(isOpen)
		{
			StartAnimation();

		}
		gameObject.SetActive(isOpen);
    }

	private void StartAnimation()
	{
		// Both counters begin together after initialDelay seconds.
		Invoke("UpdateTDollars",initialDelay);
		Invoke("UpdatePoints",initialDelay);
		MusicManagerScript.instance.PlaySoundPopup(MusicManagerScript.instance.TOUR_COMPLETE);
	}
	
	public void OnCloseClick()
	{
		isSecondTouch = false;
		// Resets the icon to the placeholder so that the next opening does not show the previous
		// badge first.
		iconBadgeImageLoading.SetDefaultTexture (placeholderBadgeTour);
		TogglePanel();
	}
	
	public void UserTourMessage(UserTour userTour)
	{
		this.userTour = userTour;
		RefreshUI();
	}

	public void UserSurveyPackMessage (UserSurveyPack userSurveyPack)
	{
		this.userSurveyPack = userSurveyPack;
		// The survey pack label and icon are set before the counters are recomputed.
		SetSurveyPackLblIcon ();
		RefreshUI();
	}

	private void RefreshUI()
	{
		// The counters restart from zero and both labels show "0" until the first tick.
		currentPoints = 0;currentTDollars = 0;
		if (NorvoTorCache.instance.CurrentTourPopulate.IsTour) {
			tdollars = userTour.tdollars;
			points = userTour.points;
		} else {
			tdollars = userSurveyPack.tdollars;
			points = userSurveyPack.points;
		}
		lblTDollars.text = lblPoints.text = "0";
		// Only totals above the threshold skip ahead. For example, tdollars 250 starts from 0,
		// while 900 starts from 300.
		if (tdollars > ANIMATION_THRESHOLD) {
			currentTDollars = tdollars - ANIMATION_THRESHOLD;
		}
		if (points > ANIMATION_THRESHOLD) {
			currentPoints = points - ANIMATION_THRESHOLD;
		}
	}
	public void UpdateTDollars()
	{
		// A target of 0 leaves the label at "0" and schedules nothing.
		if (tdollars > 0) {
						int diff = (tdollars - currentTDollars);
						// The delay shrinks as the gap grows. With a target of 500 and 0 shown,
						// the gap of 500 gives 0.001 s; once only 10 remain, each step waits 0.1
						// s.
						float time = CalculateVelocityRepeat (diff);
						int increments = 1;
						lblTDollars.text = string.Format ("{0}", currentTDollars += increments);
						if (currentTDollars < tdollars) {
								Invoke ("UpdateTDollars", time);
						}
				}
	}
	public void UpdatePoints()
	{
		if (points > 0) {
						int diff = (points - currentPoints);
						float time = CalculateVelocityRepeat (diff);
						int increments = 1;
						lblPoints.text = string.Format ("{0}", currentPoints += increments);
						if (currentPoints < points) {
								Invoke ("UpdatePoints", time);
						}
				}
	}
	private float CalculateVelocityRepeat(int differenceValue)
	{
		// A gap over 200 gives FAST, a gap from 16 to 199 gives MEDIUM, and any other gap gives
		// SLOW.
		if (differenceValue > 200) {
			return RepeatVelocity.FAST_REPEAT;
		} else if (differenceValue < 200 && differenceValue > 15) {
			return RepeatVelocity.MEDIUM_REPEAT;
		} else {
			return RepeatVelocity.SLOW_REPEAT;		
		}
	}
	public int DecrementsVelocityCounter(UILabel label, int maxValue, int currentValue)
	{
		int RetVal;
		// Steps by 1 when fewer than 100 remain; otherwise it steps by the remaining gap divided
		// by 30 using integer division. For example, max 1000 and current 400 give 420.
		int decrements = maxValue - currentValue;
		if (decrements < 100) {
			RetVal = currentValue + 1;
		} else {
			RetVal = currentValue + decrements / 30;
		}
		return RetVal;
	}
	
	public void StopUpdateCounter()
	{
		if(!isSecondTouch)
		{
			// CancelInvoke stops every pending Invoke on this component, including both counters,
			// and the labels then jump to their totals.
			CancelInvoke();
			lblPoints.text = string.Format("{0}",points);
			lblTDollars.text = string.Format("{0}",tdollars);
			isSecondTouch = true;
		} else {
			panelHome.BackToHome();
			// BackToHome runs before OnCloseClick, which resets the flag and toggles the panel
			// closed.
			OnCloseClick();
		}
	}

	public void UserBadgeListMessage(UserBadge[] userBadges)
	{
		foreach (UserBadge ub in userBadges) {
			// Only the first badge of the tour type is used. Its description is Italian for IT and
			// English for every other language.
			if(ub.badgeId.badgeTypeId.type.Equals("badge_type.name.tour"))
			{
				if(LanguageLoader.instance.GetPrefLanguage().Equals("IT"))
				{
					lblBadge.text = ub.badgeId.descriptions.it;
				}
				else if(LanguageLoader.instance.GetPrefLanguage().Equals("EN"))
				{
					lblBadge.text = ub.badgeId.descriptions.en;
				}
				else
				{
					lblBadge.text = ub.badgeId.descriptions.en;
				}

				iconBadgeImageLoading.LoadImageWithId (ub.badgeId.imageId.id);
				SetCreditsPointsBadgeExperience(ub.badgeId.points,ub.badgeId.tdollars);
				break;
			}
		}
	}

	public void SetCreditsPointsBadgeExperience (int points,int credits)
	{
		// Picks a localized format string by which amounts are non-zero. For example, 0 points and
		// 5 credits use "badgeNoPoints" with 5, and both zero clear the label.
		if (points == 0 && credits == 0) {
			lblBadgePointsCredits.text = string.Empty;
		} else if (points == 0) {
			lblBadgePointsCredits.text = string.Format(LanguageLoader.instance.GetWordByPageField("pageBadge","badgeNoPoints"),credits);

		} else if (credits == 0) {
			lblBadgePointsCredits.text = string.Format(LanguageLoader.instance.GetWordByPageField("pageBadge","badgeNoCredits"),points);
		} else {
			lblBadgePointsCredits.text = string.Format(LanguageLoader.instance.GetWordByPageField("pageBadge","badgeAllBonus"),points,credits);
		}
	}
	private void SetSurveyPackLblIcon()
	{
		// Finds the survey pack whose id matches the user's pack. The label uses the Italian
		// description for IT and English otherwise, and then the icon is loaded.
		foreach (SurveyPack sp in NorvoTorCache.instance.SurveyPacks) {
			if(sp.id == userSurveyPack.idSurveyPack)
			{
				currentSurveyPack = sp;
				break;
			}
		}
		if (currentSurveyPack != null) {
			if (LanguageLoader.instance.GetPrefLanguage ().Equals ("IT")) {
				lblBadge.text = currentSurveyPack.descriptions.it;
			} else {
				if(LanguageLoader.instance.GetPrefLanguage().Equals("EN"))
				{
					lblBadge.text = lblBadge.text = currentSurveyPack.descriptions.en;		
				}
				else
				{
					lblBadge.text = lblBadge.text = currentSurveyPack.descriptions.en;		
				}
			}
			iconBadgeImageLoading.LoadImageWithId (currentSurveyPack.imageId.id);				
		}
	}
}
