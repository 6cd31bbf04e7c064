/*
 * Posts the player's answers for the current tour item to the service and turns the reply into
 * cached state and popups. Each single-answer overload wraps its answer in a one-element list and
 * ends in the five-argument DoPostTourItemAnswer. That method reads the user, tour and item from
 * NorvoTorCache and sends an AnswerRequest. Its callback sets sendStatus to SENT and calls the
 * virtual TourItemAnswerSuccess only when the service reports success; otherwise it picks an error
 * popup by error code. With no network reachable, nothing is sent and a network error popup is
 * shown at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public abstract class QuestionSendResponse : MonoBehaviour
{
    /// <summary>
    /// Used to reload the tour list through GetTours after a level is exceeded or after a
    /// not-published or not-authorized error, so it must be assigned in the Inspector for those
    /// paths.
    /// </summary>
    public PanelHomeScript panelHomeScript;

    /// <summary>
    /// Keys of the AnswerRequest params; TIME is always sent at index 0, and SPONSOR_CONTENT is
    /// both matched against the item's param keys and used as the key of the second param.
    /// </summary>
    public const string PARAM_KEY_TIME = "TIME";
    public const string PARAM_KEY_SPONSOR_CONTENT = "SPONSOR_CONTENT";

    /// <summary>
    /// Service error codes compared with answerResponse.errorMessageCode in the callback; codes 4
    /// and 5 share one branch, and any other code falls to the generic popup.
    /// </summary>
    public const int ERROR_CODE_RESPONSE_ALREADY_GIVEN = 147;

    public const int ERROR_CODE_NOT_PUBLISHED_TOUR = 136;

    public const int ERROR_CODE_NOT_AUTHORIZED_TOUR = 4;

    public const int ERROR_CODE_NOT_AUTHORIZED_TOUR_ITEM = 5;

    /// <summary>
    /// Analytics event names passed to LogEvents.
    /// </summary>
    public const string LOG_EVENT_DO_POST_TOUR_ITEM_ANSWER = "doPostTourItemAnswer";

    public const string LOG_EVENT_TOUR_COMPLETED = "Tour completed";

    /// <summary>
    /// Set at the start of every post, before the connectivity check, so it holds the latest
    /// attempted list even when nothing was sent.
    /// </summary>
    protected List<TourItemAnswer> currentTourItemAnswerList;

    /// <summary>
    /// Stored copy of the last post's flag; inside the callback the name refers to the captured
    /// parameter, not this field.
    /// </summary>
    protected bool isTimeElapsed;

    /// <summary>
    /// PRE_SENT is set at the start of every post and turns to SENT only on a successful response,
    /// so any failure or offline attempt leaves PRE_SENT; NONE is only the default value 0.
    /// </summary>
    protected SendStatus sendStatus;

    public enum SendStatus { NONE = 0, SENT = 1, PRE_SENT = 2 };

    /// <summary>
    /// Single answer, no callback, not skipped; goes through the list overload below.
    /// </summary>
    protected void DoPostTourItemAnswer(TourItemAnswer tourItemAnswer, bool isTimeElapsed, string timeSpent)
    {
        List<TourItemAnswer> tourItemAnswerList = new List<TourItemAnswer>();
        tourItemAnswerList.Add(tourItemAnswer);

        DoPostTourItemAnswer(tourItemAnswerList, isTimeElapsed, timeSpent);
    }

    /// <summary>
    /// Single answer with an explicit skipped flag and no callback.
    /// </summary>
    protected void DoPostTourItemAnswer(TourItemAnswer tourItemAnswer, bool isTimeElapsed, string timeSpent, bool isSkipped)
    {
		List<TourItemAnswer> tourItemAnswerList = new List<TourItemAnswer>();
		tourItemAnswerList.Add(tourItemAnswer);

		DoPostTourItemAnswer(tourItemAnswerList, isTimeElapsed, timeSpent, null, isSkipped);
	}

	/// <summary>
	/// Single answer with a callback that runs only after a successful post; never marked skipped.
	/// </summary>
	protected void DoPostTourItemAnswer(TourItemAnswer tourItemAnswer, bool isTimeElapsed, string timeSpent, UnityEngine.Events.UnityAction _delegate)
	{
		List<TourItemAnswer> tourItemAnswerList = new List<TourItemAnswer>();
		tourItemAnswerList.Add(tourItemAnswer);

		DoPostTourItemAnswer(tourItemAnswerList, isTimeElapsed, timeSpent, _delegate, false);
	}

	/// <summary>
	/// List form without a callback, not skipped.
	/// </summary>
	protected void DoPostTourItemAnswer(List<TourItemAnswer> tourItemAnswerList, bool isTimeElapsed, string timeSpent)
    {
		DoPostTourItemAnswer(tourItemAnswerList, isTimeElapsed, timeSpent, null, false);
    }

    protected void DoPostTourItemAnswer(List<TourItemAnswer> tourItemAnswerList, bool isTimeElapsed, string timeSpent, UnityEngine.Events.UnityAction _delegate, bool isSkipped)
    {
        // Marked before the reachability check, so an offline attempt also leaves PRE_SENT.
        sendStatus = SendStatus.PRE_SENT;
        currentTourItemAnswerList = tourItemAnswerList;
        this.isTimeElapsed = isTimeElapsed;

        // Precondition: the cache must already hold the user, the populated tour and the current
        // item, or these reads throw.
        User user = NorvoTorCache.instance.User;
        Tour tour = NorvoTorCache.instance.CurrentTourPopulate.Tour;
        TourItem tourItem = NorvoTorCache.instance.CurrentTourItem;

        // In the online branch the type stays ApplicationError; only the offline branch switches
        // it to HttpError.
        int errorMessageCode = ErrorCode.FAKE_INT_NEG_ONE;
        ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;

        if (ServiceInput.IsInternetReachability())
        {
			// Ids keep the list order.
			int[] tourItemAnswersId = GetTourItemAnswersId(tourItemAnswerList);
			
			// For example, timeSpent "12" gives [TIME=12]; an item whose params include
			// SPONSOR_CONTENT gives [TIME=12, SPONSOR_CONTENT=sponsorContentId.id].
			AnswerRequest.AnswerParams[] answerParams = new AnswerRequest.AnswerParams[] { new AnswerRequest.AnswerParams(PARAM_KEY_TIME, timeSpent) };
			if (tourItem.tourItemParamList.Length > 0)
            {
				foreach (TourItemParam tip in tourItem.tourItemParamList)
				{
					if (tip.tkey.Equals(PARAM_KEY_SPONSOR_CONTENT))
					{
                        // Resize keeps TIME at index 0 and opens slot 1; the break after the first
                        // match keeps the array at two entries at most.
                        Array.Resize(ref answerParams, 2);
                        answerParams[1] = new AnswerRequest.AnswerParams(PARAM_KEY_SPONSOR_CONTENT, tourItem.sponsorContentId.id.ToString());
                        break;
					}
				}
            }

            AnswerRequest answerRequest = new AnswerRequest(user.id, tour.id, tourItem.id, tourItemAnswersId, answerParams, isSkipped);            
            // Shown before the request and hidden first thing in the callback, so every outcome
            // clears it.
            PanelLoadingScript.Instance.ShowIndicator(true);
            NorvoTorService.instance.DoPostTourItemAnswer(answerRequest, delegate (WWWResponse response) {
				PanelLoadingScript.Instance.ShowIndicator(false);               
				// After the chain below at most one of these four flags is true, and on success
				// none is, so at most one popup path runs.
				bool showPopUpError = true;
                bool responseAlreadyGiven = false;
                bool isNotpublishedTour = false;
                bool errorTourAuthorizedAndTourItemAuthorized = false;

                if (response.IsResponseValid())
                {
                    // Logged for every valid response, including ones where the service reports an
                    // error.
                    LogEvents(LOG_EVENT_DO_POST_TOUR_ITEM_ANSWER);

                    AnswerResponse answerResponse = WWWResponse.DeserializeResponse<AnswerResponse>(response.text);

                    if (answerResponse.success)
                    {
                        showPopUpError = false;
                        sendStatus = SendStatus.SENT;

						// Runs before the caller's delegate, so the delegate sees the updated
						// cache.
						TourItemAnswerSuccess(answerResponse, isTimeElapsed, isSkipped);
						if (_delegate != null)
						{
							_delegate();
						}

                    }
                    else if (answerResponse.errorMessageCode == ERROR_CODE_RESPONSE_ALREADY_GIVEN)
                    {
                        showPopUpError = false;
                        responseAlreadyGiven = true;
                        errorMessageCode = answerResponse.errorMessageCode;
                    }
                    else if (answerResponse.errorMessageCode == ERROR_CODE_NOT_PUBLISHED_TOUR)
                    {
                        showPopUpError = false;
                        isNotpublishedTour = true;
                        errorMessageCode = answerResponse.errorMessageCode;
                    }
                    else if (answerResponse.errorMessageCode == ERROR_CODE_NOT_AUTHORIZED_TOUR || answerResponse.errorMessageCode == ERROR_CODE_NOT_AUTHORIZED_TOUR_ITEM)
                    {
                        showPopUpError = false;
                        errorTourAuthorizedAndTourItemAuthorized = true;
                        errorMessageCode = answerResponse.errorMessageCode;
                    }
                    else
                    {
                        errorMessageCode = answerResponse.errorMessageCode;
                    }
                }
                else
                {
                    // An invalid response uses its HTTP status as the error code.
                    errorMessageCode = (int)response.httpStatus;
                }

                // Generic failure: when the item was being skipped, the skip popup is toggled
                // before the error is shown with true as the third argument, unlike the specific
                // cases below.
                if (showPopUpError)
                {
                    if (isSkipped)
                    {
                        PopUpManagerScript.instance.popUpSkipMiniGameScript.TogglePopup();
                    }
                    ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, true);
                }


                // Already-given, not-published and not-authorized all show the error with false
                // and a back-to-home button; the latter two also reload the tour list.
                if (responseAlreadyGiven)
                {
                    if (isSkipped)
                    {
                        PopUpManagerScript.instance.popUpSkipMiniGameScript.TogglePopup();
                    }
                    ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
                    PopUpManagerScript.instance.popupError.ShowOrHideBtBackToHome(true);
                }


                if (isNotpublishedTour)
                {
                    if (isSkipped)
                    {
                        PopUpManagerScript.instance.popUpSkipMiniGameScript.TogglePopup();
                    }
                    ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
                    PopUpManagerScript.instance.popupError.ShowOrHideBtBackToHome(true);
                    panelHomeScript.GetTours();
                }

                if (errorTourAuthorizedAndTourItemAuthorized)
                {
                    if (isSkipped)
                    {
                        PopUpManagerScript.instance.popUpSkipMiniGameScript.TogglePopup();
                    }
                    ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
                    PopUpManagerScript.instance.popupError.ShowOrHideBtBackToHome(true);
                    panelHomeScript.GetTours();
                }
            });
        }
        else
        {
            errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;//internetError
            errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;

            // The sponsor-content check comes before isSkipped, so a skipped sponsor item does not
            // toggle the skip popup.
            if (tourItem.type.Equals(TourItemPanelTypes.SPONSOR_CONTENT))
            {                
                ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
                PopUpManagerScript.instance.popupError.ShowOrHideBtBackToHome(true);
            }
            else if (isSkipped)
            {
                PopUpManagerScript.instance.popUpSkipMiniGameScript.TogglePopup();
                ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
                PopUpManagerScript.instance.popupError.ShowOrHideBtBackToHome(true);                                
            }
            else
            {
                
                // Other items get the same popup call form as the online generic failure, with no
                // back-to-home button.
                ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, true);                
            }
        }
    }

    /// <summary>
    /// Virtual so subclasses can change the success handling; requires answerResponse.data to hold
    /// at least one element. Lives to gain are set on both the wrong and timeout popups before it
    /// is known which one will show.
    /// </summary>
    protected virtual void TourItemAnswerSuccess(AnswerResponse answerResponse, bool isTimeElapsed, bool isSkipped)
    {
        int livesToGain = answerResponse.data[0].livesToGain;
        PopUpManagerScript.instance.popupAnswerWrong.SetLivesToGain(livesToGain);
        PopUpManagerScript.instance.popupAnswerTimeout.SetLivesToGain(livesToGain);
		
        // The correct-answer popup is given the current item and the skipped flag ahead of any
        // display.
        PopUpManagerScript.instance.popupAnswerCorrect.tourItemExceeded = NorvoTorCache.instance.CurrentTourItem;
        PopUpManagerScript.instance.popupAnswerCorrect.isSkipped = isSkipped;

        // The score is cached first, and the new level's order is read from that score to build
        // the level notification.
        NorvoTorCache.instance.UserScore = answerResponse.data[0].userScore;
        if (answerResponse.data[0].levelExceeded)
        {
            int levelOrder = answerResponse.data[0].userScore.levelsId.order;
            NorvoTorCache.instance.SendBrodcastAllMessage("AddLevelNotificationItem", levelOrder);
            panelHomeScript.GetTours();
        }

        // Badges are replaced only when the list is non-empty, so an empty list keeps the cached
        // badges.
        if (answerResponse.data[0].userBadgeList.Length >= 1)
        {
            NorvoTorCache.instance.SetUserBadges(answerResponse.data[0].userBadgeList);
        }

        if (answerResponse.data[0].userTourList.Length > 0)
        {
            NorvoTorCache.instance.UserTour = answerResponse.data[0].userTourList[0];
        }else
        {
            // With no user tour returned, a new UserTour flagged isInvalid is cached, and the
            // completed check below reads that object.
            UserTour userTour = new UserTour();
            userTour.isInvalid = true;
            NorvoTorCache.instance.UserTour = userTour;
        }

        NorvoTorCache.instance.RightAnswerList = answerResponse.data[0].rightAnswerList;
        NorvoTorCache.instance.helpValid = answerResponse.data[0].helpValid;
		
        // A completed tour shows the summary panel, counts the tour and logs completion, and none
        // of the answer popups appear. Otherwise correct wins; an incorrect answer shows the
        // timeout popup only when isTimeElapsed is true, else the wrong popup.
        if (NorvoTorCache.instance.UserTour.completed)
        {
            PopUpManagerScript.instance.panelSummaryScript.TogglePanel();
			NorvoTorCache.instance.LenghtUserTour++;
            PopUpManagerScript.instance.popUpSkipMiniGameScript.DoClosePopUpEndTour();            
			LogEvents(LOG_EVENT_TOUR_COMPLETED);
        }
        else
        {
            if (answerResponse.data[0].correct)
            {
                PopUpManagerScript.instance.ShowPopUpAnswerCorrect();
            }
            else
            {
                if (isTimeElapsed)
                {
                    PopUpManagerScript.instance.ShowPopUpAnswerTimeOut();
                }
                else
                {
                    PopUpManagerScript.instance.ShowPopUpAnswerWrong();
                }
            }
        }
    }
				
	/// <summary>
	/// Copies the ids in list order; an empty list gives an empty array.
	/// </summary>
	private int[] GetTourItemAnswersId(List<TourItemAnswer> tourItemAnswerList)
	{
		int[] tourItemAnswersId = new int[tourItemAnswerList.Count];
		for (int i = 0; i < tourItemAnswerList.Count; i++) {
			tourItemAnswersId [i] = tourItemAnswerList[i].id;
		}
		return tourItemAnswersId;
	}

    /// <summary>
    /// Every event carries the user, platform, level and tour ids from the cache; only the platform
    /// id is converted to a string.
    /// </summary>
    private void LogEvents(string logEvent)
    {
        AnalyticsManager.instance.LogEvent(logEvent, new Dictionary<string, object>()
        {
            { "userid", NorvoTorCache.instance.User.id },
            { "platformid", NorvoTorService.instance.PLATFORM_ID.ToString() },
            { "levelid", NorvoTorCache.instance.CurrentTourPopulate.Tour.levelId.id},
            { "tourid", NorvoTorCache.instance.CurrentTourPopulate.Tour.id }
        });
    }
}
