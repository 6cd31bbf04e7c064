/*
 * Intro popup shown before a tour question, with a " n/total " counter and a begin or continue
 * label. UserTourMessage reads the current tour item and the user's tour items from NorvoTorCache
 * and calls RefreshUI. RefreshUI counts the items that are neither ads-engine nor sponsor-content,
 * formats the counter and sets the count back to zero. OnBeginClick closes the popup and
 * broadcasts AddNewPanelQuestionMessage.
 */
using System;
using UnityEngine;

public class PopupIntroScript : MonoBehaviour, PopUpInterface
{
	[Header("UI")]
	public UILabel lblNumerOfQuestion;

	public WordSelector lblBeginWordSelector;

	public const string FIELD_LBL_BEGIN = "begin";

	public const string FIELD_LBL_CONTINUE = "continue";

	private bool isFirstQuestion;

	private TourItem currentTourItem;

	private TourItem[] tourItems;

	private bool isOpen;

	private int numberOfTourItems;

	private PanelAnchor panelAnchor;

	private void Awake()
	{
		panelAnchor = base.GetComponent<PanelAnchor>();
	}

	public void RefreshUI()
	{
		SetNumberOfTourItems();
		int questionNumber = NorvoTorCache.instance.CurrentTourItem.questionNumber;
		// A nonzero questionNumber is shown as it is. Otherwise order + 1 is shown, unless order
		// already equals the total. Example with 5 counted items: order 2 gives " 3/5 ", and order
		// 5 gives " 5/5 ".
		lblNumerOfQuestion.text = string.Format(" {0}/{1} ", questionNumber == 0 ? ((currentTourItem.order != numberOfTourItems) ? (currentTourItem.order + 1) : currentTourItem.order) : questionNumber, numberOfTourItems);
		// SetNumberOfTourItems adds to the field, so without this reset a second refresh would
		// count every item twice.
		ResetNumberOfTourItems();
		isFirstQuestion = currentTourItem.order == 0;
		// Order 0 shows the "begin" label; any later order shows "continue".
		lblBeginWordSelector.ChangeField(lblBeginWordSelector.page, (!isFirstQuestion) ? FIELD_LBL_CONTINUE : FIELD_LBL_BEGIN);
	}

	private void SetNumberOfTourItems()
	{
		foreach (TourItem tourItem in tourItems)
		{
			if (!tourItem.type.Equals("tour_item_type.ads_engine") && !tourItem.type.Equals("tour_item_type.sponsor_content"))
			{
				numberOfTourItems++;
			}
		}
	}

	private void ResetNumberOfTourItems()
	{
		numberOfTourItems = 0;
	}

	public void UserTourMessage(UserTour userTour)
	{
		currentTourItem = NorvoTorCache.instance.CurrentTourItem;
		// With no current item the popup keeps its old text. tourItems is set only here, so
		// RefreshUI depends on this call having run first.
		if (currentTourItem != null)
		{
			tourItems = NorvoTorCache.instance.TourItemUser.tourItems;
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
		AddPanelQuestionAndClosePopup();
	}

	public void AddPanelQuestionAndClosePopup()
	{
		DoClosePopUp();
		// The popup is closed before the new question panel is requested.
		NorvoTorCache.instance.SendBrodcastMessage("AddNewPanelQuestionMessage", null);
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
