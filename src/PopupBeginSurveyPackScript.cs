/*
 * Confirmation popup shown before a survey pack starts. RefreshUI stores the pack, and confirming
 * closes the popup and broadcasts the pack in ON_CONFIRM_SURVEY_PACK_CLICK_MESSAGE. Opening and
 * closing follow the shared anchor toggle with PopUpManagerScript.
 */
using UnityEngine;

public class PopupBeginSurveyPackScript : MonoBehaviour, PopUpInterface 
{
	public const string ON_CONFIRM_SURVEY_PACK_CLICK_MESSAGE = "OnConfirmSurveyPackMessage";

	private bool isOpen;

	private SurveyPack surveyPack;

    private PanelAnchor panelAnchor;

	void Awake()
    {
        panelAnchor = GetComponent<PanelAnchor>();
    }
	
	/// <summary>
	/// Only stores the pack and changes nothing on screen. It must run before OnClickConfirm, which
	/// broadcasts the pack.
	/// </summary>
	public void RefreshUI(SurveyPack surveyPack)
	{
		this.surveyPack = surveyPack;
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
        NorvoTorCache.instance.SendBrodcastAllMessage(ON_CONFIRM_SURVEY_PACK_CLICK_MESSAGE, surveyPack);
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

    /// <summary>
    /// The back key acts only once the popup is active and its anchor animation is complete.
    /// </summary>
    public void PressBtBackAndroid()
    {
        if (gameObject.activeInHierarchy && gameObject.GetComponent<PanelAnchor>().IsAnimationComplete())
        {
            BackAndroidManagerScript.instance.TurnOnOffButtons(gameObject);
            DoClosePopUp();
        }
    }
}
