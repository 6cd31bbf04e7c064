/*
 * Confirms and carries out skipping a whole tour. OnConfirmTourSkipped stores the tour, asks the
 * manager to show this popup and fills the message with the tour's skip cost. OnClickSkipTour
 * calls the skip service. On success it writes the returned score, badges and user tour into
 * NorvoTorCache, and opens the summary panel or reloads home tours when the answer calls for it.
 * Failures go to ServicePopUp's error popup.
 */
using UnityEngine;

public class PopUpSkipTourScript : MonoBehaviour, PopUpInterface 
{
	public UILabel lblMessage; 

	public PanelHomeScript panelHome;

	private Tour tour;

	private bool isOpen;

	private PanelAnchor panelAnchor;

	// Use this for initialization	
	void Awake ()
    {
        panelAnchor = GetComponent<PanelAnchor>();
	}

	/// <summary>
	/// tour must be set here, because RefreshUI and OnClickSkipTour both read it.
	/// </summary>
	public void OnConfirmTourSkipped(Tour tour)
	{
		this.tour = tour;
		PopUpManagerScript.instance.ShowPopUpSkipTour();
		RefreshUI();
	}

	public void RefreshUI ()
	{
		this.lblMessage.text = string.Format(LanguageLoader.instance.GetWordByPageField("pagePopUp", "skip_message"), this.tour.skipPoints);
	}

	public void TogglePopup()
	{
        if (!isOpen)
        {
            panelAnchor.AnimateAnchorsToggle();
        }
        else
        {
            ResetAnchorToDefaultPopUp();
            PopUpManagerScript.instance.PopUpIsClosed();
        }

		isOpen = !isOpen;
	}

    public void ResetAnchorToDefaultPopUp()
    {
        if (panelAnchor != null)
        {
            panelAnchor.ResetToDefault();
            panelAnchor.StartAnchors();

            gameObject.SetActive(false);
        }
    }
	
	public void DoClosePopUp()
	{ 
		PopUpManagerScript.instance.ClosePopUp();
	}

	public void OnClickSkipTour()
	{
		// The callback captures these defaults and changes only the code, so server and HTTP
		// failures are both shown with ApplicationError.
		int errorMessageCode = -1;
		
		ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;
		
		if (ServiceInput.IsInternetReachability())
		{
			PanelLoadingScript.Instance.ShowIndicator(true);

			NorvoTorService.instance.DoSkipTour(NorvoTorCache.instance.User.id, tour.id, (response) => 
			{
				// The indicator is hidden before any parsing, so it goes away on every response.
				PanelLoadingScript.Instance.ShowIndicator(false);

				bool isError = true;

				if (response.IsResponseValid())
				{
					AnswerResponse answerResponse = WWWResponse.DeserializeResponse<AnswerResponse>(response.text);

					if (answerResponse.success)
					{
						isError = false;
						
						// Only the first data entry is read.
						Answer answer = answerResponse.data[0];
						
						NorvoTorCache.instance.UserScore = answer.userScore;
						
						if(answer.userBadgeList.Length >= 1)
						{
							NorvoTorCache.instance.SetUserBadges(answer.userBadgeList);
						}
						
						// An empty tour list stores a placeholder UserTour flagged isInvalid
						// instead of keeping the previous one in the cache.
						if (answer.userTourList.Length > 0)
						{
							answer.userTourList[0].skipped = true;
							NorvoTorCache.instance.UserTour = answer.userTourList[0];
						}
						else
						{
							UserTour userTour = new UserTour();
							userTour.isInvalid = true;
							
							NorvoTorCache.instance.UserTour = userTour;
						}
						
						// This popup is closed and the summary panel opened only when the stored
						// tour is completed; otherwise the popup stays open.
						if (NorvoTorCache.instance.UserTour.completed)
						{
							DoClosePopUp();
							PopUpManagerScript.instance.panelSummaryScript.TogglePanel();
							NorvoTorCache.instance.LenghtUserTour += 1;
						}

						if(answerResponse.data[0].levelExceeded)
						{
							int order = answer.userScore.levelsId.order;
							NorvoTorCache.instance.SendBrodcastAllMessage("AddLevelNotificationItem", order);
							panelHome.GetTours();
						}
					}
					else
					{
						errorMessageCode = answerResponse.errorMessageCode;
					}
				}
				else
				{
					errorMessageCode = (int)response.httpStatus;
				}
				
				if (isError)
				{
					ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode);
				}
			});
		}
		else
		{
			// Offline, no request is sent and a network error is shown as HttpError.
			errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
			errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;
			
			ServicePopUp.ShowPopUpError(ServicePopUp.ErrorMessageType.HttpError, errorMessageCode);
		}
	}

    /// <summary>
    /// The back key closes the popup only when it is active and its anchor animation has finished.
    /// </summary>
    public void PressBtBackAndroid ()
    {
        if (gameObject.activeInHierarchy && gameObject.GetComponent<PanelAnchor>().IsAnimationComplete())
        {
            BackAndroidManagerScript.instance.TurnOnOffButtons(gameObject);
            DoClosePopUp();
        }
    }
}
