/*
 * Popup shown before a tour starts. RefreshUI stores the tour, writes the cost message and decides
 * whether the skip button is shown and enabled. Confirm and skip both close the popup and
 * broadcast the tour. The skip message name matches PopUpSkipTourScript.OnConfirmTourSkipped,
 * which takes over from there.
 */
using UnityEngine;

public class PopupBeginTourScript : MonoBehaviour, PopUpInterface 
{
	public const string ON_CONFIRM_TOUR_CLICK_MESSAGE = "OnConfirmTourMessage";
	public const string ON_CONFIRM_TOUR_SKIPPED = "OnConfirmTourSkipped";

	public UILabel lblMessageYouSpend;

	private bool isOpen;

	private Tour tour;
	
	private PanelAnchor panelAnchor;

	public GameObject btSkipTour;
    
	void Awake()
    {
        panelAnchor = GetComponent<PanelAnchor>();
    }
	
	public void RefreshUI(Tour tour)
	{
		this.tour = tour;

		string keyInfo = "spend_tdollars";

		// A tour that costs 0 tdollars uses the free-play text, and the amount is still passed to
		// Format.
		if(this.tour.tdollarsToplay == 0)
		{
			keyInfo = "spend_tdollars_free";
		}

		lblMessageYouSpend.text = string.Format(LanguageLoader.instance.GetWordByPageField("popup_begin_play", keyInfo), this.tour.tdollarsToplay);

		// The button is shown only for skippable tours and enabled only when the user has enough
		// points. For example, skipPoints 50 with 40 points leaves it shown but disabled.
		btSkipTour.SetActive(this.tour.canBeSkipped);
		this.btSkipTour.GetComponent<UIButton>().isEnabled = NorvoTorCache.instance.UserScore.points >= this.tour.skipPoints;
	}
	
	private void SetButtonSkip(bool isActive)
	{
		btSkipTour.SetActive(this.tour.canBeSkipped);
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
	
	public void OnClickConfirm()
	{
		DoClosePopUp();
		NorvoTorCache.instance.SendBrodcastAllMessage(ON_CONFIRM_TOUR_CLICK_MESSAGE, tour);
	}

	/// <summary>
	/// Closes first and then broadcasts, in the same order as OnClickConfirm.
	/// </summary>
	public void OnClickSkip()
	{
		DoClosePopUp();
		NorvoTorCache.instance.SendBrodcastAllMessage(ON_CONFIRM_TOUR_SKIPPED, tour);
	}
	
	public void DoClosePopUp()
	{ 
		PopUpManagerScript.instance.ClosePopUp();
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

    public void PressBtBackAndroid()
    {
        if (gameObject.activeInHierarchy && gameObject.GetComponent<PanelAnchor>().IsAnimationComplete())
        {
            BackAndroidManagerScript.instance.TurnOnOffButtons(gameObject);
            DoClosePopUp();
        }
    }
}
