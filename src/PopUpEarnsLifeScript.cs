/*
 * A popup that offers ways to earn lives: each button logs an analytics event and then starts a
 * survey, sponsor content, a rewarded video, or a Facebook share or invite. DoGetRewardsType asks
 * the server which rewards the user may use, enables or disables the matching buttons, and then
 * runs its callback. The video outcome handlers grant a life on completion and show the timed
 * error box otherwise. Opening and closing run through the PanelAnchor animation, and isOpen picks
 * the branch in TogglePopup.
 */
using UnityEngine;
using UnityEngine.Events;

public class PopUpEarnsLifeScript : MonoBehaviour, PopUpInterface
{

	[Header ("Component")]
	public bool isDebug;
	public PanelSurveyGenericScript panelSurveyGeneric;
	public DoGainUserScoreScript doGainUserScore;
	public BoxErrorGainScript boxErrorGain;
	public PanelHomeScript panelHome;
	public SponsorContentScript BtViewVideo;
	public FacebookInviteAndShare facebookInviteAndShare;
	public AdsActivePanelsManager adsActivePanelsManager;
	public UIButton btQuestionary;
	public UIButton btRewardedVideo;
	public UIButton btViewVideo;

	/// <summary>
	/// Analytics event names passed to LogEvents, one for each earning option.
	/// </summary>
	public const string GAIN_LIFE_TELL_ME = "Guadagna vite : Dimmi di te";
	public const string GAIN_LIFE_ADVERTISING = "Guadagna vite : Pubblicità";
	public const string GAIN_LIFE_SPONSOR = "Guadagna vite : Contenuto sponsor";
	public const string GAIN_LIFE_SHARE_FB = "Guadagna vite : Condivisione FB";
	public const string GAIN_LIFE_INVITE_FRIEND = "Guadagna vite : Invita amico";

	private PanelAnchor panelAnchor;
	/// <summary>
	/// False until the first TogglePopup; each call flips it, so calls must alternate between
	/// opening and closing.
	/// </summary>
	private bool isOpen;
	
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
			// Closing resets the anchors and deactivates the object, then tells the popup manager
			// that this popup is closed.
			ResetAnchorToDefaultPopUp();
			PopUpManagerScript.instance.PopUpIsClosed();
		}
		// toggle
		isOpen =! isOpen;
	}

	#region User Action

	public void DoClickSurvey()
	{
		LogEvents(GAIN_LIFE_TELL_ME);
		// The first delegate closes this popup and the second shows the survey error box;
		// DoGetSurvey decides which one runs.
		panelSurveyGeneric.DoGetSurvey("gainLife", delegate() {
			DoClosePopUp();
		}, delegate() {
			boxErrorGain.Show(BoxErrorGainScript.MESSAGE_ERROR_SURVEY);
		});
	}

	public void DoClickSponsorContent()
	{
		LogEvents(GAIN_LIFE_SPONSOR);
		BtViewVideo.DoGetSponsorContent(true);
	}
	
	public void OnVideoComplete()
	{
		if(isDebug)
		{
			Debug.Log("Complete Video");
		}
		doGainUserScore.DoGainLife ();
    }
    
	public void OnVideoFailed()
	{
		if(isDebug)
		{
			Debug.Log("Failed Video");
		}
		boxErrorGain.Show(BoxErrorGainScript.MESSAGE_NOT_FINISHED_VIDEO);
    }
    
	public void OnVideoError()
	{
		if(isDebug)
		{
			Debug.Log("Error Video");
		}
		PanelMessagePromoScript.Instance.Show(false);
		boxErrorGain.Show(BoxErrorGainScript.MESSAGE_ERROR_VIDEO);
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
		LogEvents(GAIN_LIFE_SHARE_FB);
		facebookInviteAndShare.OnFacebookShareClickEarnLife ();
	}

	public void DoClickInviteFriend()
	{
		LogEvents(GAIN_LIFE_INVITE_FRIEND);
		facebookInviteAndShare.OnFacebookInviteClickEarnLife ();
	}

	public void DoClickAdvertising()
	{
		LogEvents(GAIN_LIFE_ADVERTISING);
		// The tdollars popup passes the two flags in the reverse order, (true, false).
		adsActivePanelsManager.ShowRewardedVideo (false, true);
	}

	/// <summary>
	/// Dos the get rewards type.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void DoGetRewardsType(UnityAction callback)
	{
		// variables error message
		bool bGenericError = true;
		// Every failure path below overwrites this before the error popup is shown: the network
		// code when offline, otherwise the server code or the HTTP status.
		int errorMessageCode = -1;
		// if error => code 1000 or 2000
		ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;
		// to check if internet is available
		if(ServiceInput.IsInternetReachability())
		{
			int userId = NorvoTorCache.instance.User.id;
			panelHome.ShowLoadingIndicator(true);
			// The delegate runs later, so the loading indicator is hidden there, and the error
			// flag is read only after the response has been handled.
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
						// Only the first entry of data is read, so a successful response must
						// carry at least one entry.
						bool hasSurvey = rewardsResponse.data[0].hasSurvey;
						bool hasAds = rewardsResponse.data[0].hasAds;
						bool hasSponsor = rewardsResponse.data[0].hasSponsorContent;
						// set rewards
						SetButtonRewards(hasSurvey, hasAds, hasSponsor);
						// Runs only on success and after the buttons are set, so the caller sees
						// their updated states.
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
					// Reached for a server-side failure or an invalid HTTP response; in both cases
					// the popup type is HttpError.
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
		// Each flag drives both the visual state and the component's enabled flag; for example,
		// hasAds false shows btRewardedVideo as Disabled and turns its UIButton component off.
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
		// Each event carries only the platform id, as a string under the platformid key.
		AnalyticsManager.instance.LogEvent(logEvent, new System.Collections.Generic.Dictionary<string, object>
		                                   {
			{ "platformid", NorvoTorService.instance.PLATFORM_ID.ToString() },
		});

	}
	#endregion

}
