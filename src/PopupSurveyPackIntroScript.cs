/*
 * Intro popup shown before a survey-pack item, with a begin or continue label.
 * UserSurveyPackMessage reads the current item from NorvoTorCache and refreshes the label.
 * OnBeginClick closes the popup and broadcasts AddNewPanelSurveyPackMessage with the linked survey
 * panel. TogglePopup alternates between the open animation and a reset with a closed notice.
 */
using UnityEngine;

public class PopupSurveyPackIntroScript : MonoBehaviour, PopUpInterface
{
	[Header("UI")]
	public WordSelector lblBeginWordSelector;

	public PanelSurveyGenericScript panelSurveyGenericScript;

	public const string FIELD_LBL_BEGIN = "begin";

	public const string FIELD_LBL_CONTINUE = "continue";

	private bool isFirstQuestion;

	private SurveyPackItem currentSurveyPackItem;

	private bool isOpen;

	private PanelAnchor panelAnchor;

	private void Awake()
	{
		panelAnchor = base.GetComponent<PanelAnchor>();
	}

	public void RefreshUI()
	{
		// An item flagged initialItem shows "begin"; any other item shows "continue".
		isFirstQuestion = currentSurveyPackItem.initialItem;
		lblBeginWordSelector.ChangeField(lblBeginWordSelector.page, (!isFirstQuestion) ? FIELD_LBL_CONTINUE : FIELD_LBL_BEGIN);
	}

	public void UserSurveyPackMessage(UserSurveyPack userSurveyPack)
	{
		currentSurveyPackItem = NorvoTorCache.instance.CurrentSurveyPackItem;
		// With no current item the label keeps its previous text.
		if (currentSurveyPackItem != null)
		{
			RefreshUI();
		}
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

	public void OnBeginClick()
	{
		AddPanelSurveyAndClosePopup();
	}

	public void AddPanelSurveyAndClosePopup()
	{
		// The popup closes before the survey panel is requested and before the back-button state
		// is updated.
		DoClosePopUp();
		NorvoTorCache.instance.SendBrodcastMessage("AddNewPanelSurveyPackMessage", panelSurveyGenericScript);
		BackAndroidManagerScript.instance.ManageIsActive();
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
			base.gameObject.SetActive(false);
		}
	}

	public void PressBtBackAndroid()
	{
		if (base.gameObject.activeInHierarchy && base.gameObject.GetComponent<PanelAnchor>().IsAnimationComplete())
		{
			BackAndroidManagerScript.instance.TurnOnOffButtons(base.gameObject);
			DoClosePopUp();
		}
	}
}
