/*
 * A popup that offers ways to earn tdollars, built like the lives popup: each option button logs
 * an analytics event and then starts a survey, sponsor content, a rewarded video or a Facebook
 * action. DoGetRewardsType enables only the options the server reports and then runs its callback.
 * Video completion and the end of the countdown call DoGainTDollars, whose callback closes the
 * popup; the failure handlers show the timed error box and reset the tours scroll view. The
 * Android back press returns home once the opening animation has finished.
 */
using UnityEngine;
using UnityEngine.Events;

public class PopUpEarnsTDollarsScript : MonoBehaviour, PopUpInterface
{

	[Header ("Component")]
	public bool isDebug;
	public BoxErrorGainScript boxErrorGain;
	public DoGainUserScoreScript doGainUserScore;
	public PanelSurveyGenericScript panelSurveyGeneric;
	public PanelHomeScript panelHome;
	public FacebookInviteAndShare facebookInviteAndShare;
	public UIScrollView scrollViewTours;
	public AdsActivePanelsManager adsActivePanelsManager;
	public SponsorContentScript BtViewVideo;
	public UIButton btQuestionary;
	public UIButton btRewardedVideo;
	public UIButton btViewVideo;

	/// <summary>
	/// Analytics event names given to LogEvents.
	/// </summary>
	public const string GAIN_CREDITS_TELL_ME = "Guadagna crediti : Dimmi di te";
	public const string GAIN_CREDITS_ADVERTISING = "Guadagna crediti : Pubblicità";
	public const string GAIN_CREDITS_SPONSOR = "Guadagna crediti : Contenuto sponsor";
	public const string GAIN_CREDITS_SHARE_FB = "Guadagna crediti : Condivisione FB";
	public const string GAIN_CREDITS_INVITE_FRIEND = "Guadagna crediti : Invita amico";

	/// <summary>
	/// Chooses the TogglePopup branch; it starts false and flips on every call.
	/// </summary>
	private bool isOpen;
	private PanelAnchor panelAnchor;
	
	void Awake()
	{
		panelAnchor = GetComponent<PanelAnchor> ();
	}
	
	public void TogglePopup()
	{
		// verify if open
		if(!isOpen) 
		{
			panelAnchor.AnimateAnchorsToggle();
		}
		else
		{
			ResetAnchorToDefaultPopUp();
			PopUpManagerScript.instance.PopUpIsClosed();
		}
		// toggle
		isOpen =! isOpen;
	}
	
	#region User Action

	public void DoClickSurvey()
	{
		LogEvents(GAIN_CREDITS_TELL_ME);
		// The survey key differs from the lives popup; the first delegate closes the popup and the
		// second shows the survey error box.
		panelSurveyGeneric.DoGetSurvey("gainTDollars", delegate () {
			DoClosePopUp();
		}, delegate() {
			boxErrorGain.Show(BoxErrorGainScript.MESSAGE_ERROR_SURVEY);
		});
	}

	public void DoGetTDollars()
	{
		// Hands opening to PopUpManagerScript instead of calling TogglePopup directly.
		PopUpManagerScript.instance.ShowPopUpEarnsTdollars();
	}

	public void OnVideoComplete()
	{
		if(isDebug)
		{
			Debug.Log("Complete Video");
		}
		// The popup closes and the tours list scrolls back only when DoGainTDollars invokes this
		// delegate.
		doGainUserScore.DoGainTDollars(delegate() {
			DoClosePopUp();
			scrollViewTours.ResetPosition();
		});
    }
    
	public void OnVideoFailed()
	{
		if(isDebug)
		{
			Debug.Log("Failed Video");
		}
		boxErrorGain.Show(BoxErrorGainScript.MESSAGE_NOT_FINISHED_VIDEO);
		// Resets the tours scroll position on failure too, matching the success path.
		scrollViewTours.ResetPosition();
	}
    
	public void OnVideoError()
	{
		if(isDebug)
		{
			Debug.Log("Error Video");
		}
		PanelMessagePromoScript.Instance.Show(false);
		boxErrorGain.Show(BoxErrorGainScript.MESSAGE_ERROR_VIDEO);
		scrollViewTours.ResetPosition();
	}
	
	public void OnEndCountDown()
	{
		// Closes the popup at once, and the delegate calls DoClosePopUp again when DoGainTDollars
		// invokes it.
		DoClosePopUp();
		doGainUserScore.DoGainTDollars(delegate {
			DoClosePopUp();
		});
	}	
	
	public void BackToHome()
	{
		DoClosePopUp ();
		panelHome.BackToHome ();
	}

	public void DoClosePopUp()
	{
		PopUpManagerScript.instance.ClosePopUp();
	}

	public void ResetAnchorToDefaultPopUp()
	{
		// verify if panel anchor is not null
		if(panelAnchor != null)
		{
			panelAnchor.ResetToDefault();
			panelAnchor.StartAnchors();
			gameObject.SetActive (false);
		}
	}

	public void DoClickFacebookShare()
	{
		LogEvents(GAIN_CREDITS_SHARE_FB);
		facebookInviteAndShare.OnFacebookShareClickEarnTDollars ();
	}

	public void DoClickSponsorContent()
	{
		LogEvents(GAIN_CREDITS_SPONSOR);
		// Passes false where the lives popup passes true.
		BtViewVideo.DoGetSponsorContent(false);
	}

	public void DoClickInviteFriend()
	{
		LogEvents(GAIN_CREDITS_INVITE_FRIEND);
		facebookInviteAndShare.OnFacebookInviteClickEarnTDollars ();
	}

	public void DoClickAdvertising()
	{
		LogEvents(GAIN_CREDITS_ADVERTISING);
		// The flags are (true, false), the reverse of the lives popup.
		adsActivePanelsManager.ShowRewardedVideo (true, false);
	}
	#endregion
	public void PressBtBackAndroid()
	{
		// Ignores the back press while the popup is hidden or its anchor animation is still
		// running; otherwise it switches buttons through BackAndroidManagerScript and goes home,
		// closing the popup first.
		if(gameObject.activeInHierarchy && gameObject.GetComponent<PanelAnchor>().IsAnimationComplete())
		{
			BackAndroidManagerScript.instance.TurnOnOffButtons(gameObject);
			BackToHome();
		}
	}

	/// <summary>
	/// Dos the get rewards type.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void DoGetRewardsType(UnityAction callback)
	{
		// variables error message
		bool bGenericError = true;
		// Overwritten on every failure path before ShowPopUpError is called: the network code when
		// offline, otherwise the server code or the HTTP status.
		int errorMessageCode = -1;
		// if error => code 1000 or 2000
		ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;
		// to check if internet is available
		if(ServiceInput.IsInternetReachability())
		{
			int userId = NorvoTorCache.instance.User.id;
			panelHome.ShowLoadingIndicator(true);
			// The response is handled asynchronously: the indicator is hidden first, then success
			// sets bGenericError to false so that no error popup appears.
			NorvoTorService.instance.DoGetRewardsType(userId, delegate (WWWResponse response) {
				panelHome.ShowLoadingIndicator(false);
				// check if server is ok
				if(response.IsResponseValid())
				{
					// deserialize server json
					RewardsResponse rewardsResponse  = WWWResponse.DeserializeResponse<RewardsResponse>(response.text);
					// if request is success
					if(rewardsResponse.success)
					{
						bGenericError = false;
						// Only data[0] is read, so a successful response must carry at least one
						// entry.
						bool hasSurvey = rewardsResponse.data[0].hasSurvey;
						bool hasAds = rewardsResponse.data[0].hasAds;
						bool hasSponsor = rewardsResponse.data[0].hasSponsorContent;
						// set rewards
						SetButtonRewards(hasSurvey, hasAds, hasSponsor);
						// Runs after SetButtonRewards, so the caller sees the updated buttons; it
						// is not called on any failure path.
						callback();
					}
					else
					{// if error get the code server
						errorMessageCode = rewardsResponse.errorMessageCode;
					}
				}
				else
				{// set the http code
					errorMessageCode = (int) response.httpStatus;
				}
				// show error popup
				if(bGenericError)
				{
					ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
				}
			});
		}
		else
		{
			errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
			ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
		}
	}

	private void SetButtonRewards(bool hasSurvey, bool hasAds, bool hasSponsorContent)
	{
		// For example, hasSurvey true and hasSponsorContent false leave btQuestionary Normal and
		// enabled, and btViewVideo Disabled with its component turned off.
		btQuestionary.SetState(hasSurvey ?  UIButtonColor.State.Normal : UIButtonColor.State.Disabled, true);
		btRewardedVideo.SetState(hasAds ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, true);
		btViewVideo.SetState(hasSponsorContent ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, true);

		btQuestionary.enabled = hasSurvey;
		btRewardedVideo.enabled = hasAds;
		btViewVideo.enabled = hasSponsorContent;
	}

	/// <summary>
	/// Logs the events.
	/// </summary>
	/// <param name="logEvent">Log event.</param>
	private void LogEvents(string logEvent)
	{
		// Attaches the platform id as a string under the platformid key.
		AnalyticsManager.instance.LogEvent(logEvent, new System.Collections.Generic.Dictionary<string, object>
		                                   {
			{ "platformid", NorvoTorService.instance.PLATFORM_ID.ToString() },
		});

	}
}
