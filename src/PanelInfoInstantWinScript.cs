/*
 * Builds and validates the entry form for an instant-win contest. SetContestInfoAndFields empties
 * the grid and refills it from the first contest in a play response, one row per form field: a
 * toggle for boolean and privacy fields, a text input otherwise, then a confirm-button row after
 * the last field. Two dictionaries keep each field tied to its widget, so OnClickBtConfirm can
 * check every widget by data type. If all checks pass, the maps go to the confirmation popup;
 * otherwise the phone vibrates and invalidInputForm is raised. Awake adds three placeholder rows
 * and shows the panel briefly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PanelInfoInstantWinScript : MonoBehaviour
{
	public PopUpConfirmInstantWinScript popUpConfirmInstantWinScript;

	public GameObject panelPopUpOverlay;

	public GameObject formField;

	public GameObject parentBtConfirm;

	public GameObject boolField;

	public UILabel lblInfoInstantWin;

	public UIGrid formGrid;

	public InvalidInputForm invalidInputForm;

	/// <summary>
	/// Tint put on a toggle's sprite or an input's default color when that widget fails validation.
	/// </summary>
	private Color invalidColor = Color.red;

	/// <summary>
	/// Confirm-button row added after the last field row. It stays null until a form has been
	/// built, and SwitchBtConfirm needs it.
	/// </summary>
	private GameObject parentBtConfirmClone;

	private PanelAnchorButtonScript panelAnchorButton;

	private string messageConfirm;

	private int contestId;

	/// <summary>
	/// Inputs and toggles keyed by their field. Dictionary.Add throws if the same FormField key
	/// appears twice in one response.
	/// </summary>
	private Dictionary<FormField, UIInput> dictFormsInput;

	private Dictionary<FormField, UIToggle> dictFormsToggle;

	/// <summary>
	/// Data-type strings compared against formFieldId.dataType to choose the widget and the
	/// validation rule.
	/// </summary>
	private const string FIELD_EMAIL = "form_field_type.email";

	private const string FIELD_DATE = "form_field_type.date";

	private const string FIELD_INT = "form_field_type.int";

	private const string FIELD_GENDER = "form_field_type.gender";

	private const string FIELD_DISTRICT = "form_field_type.district";

	private const string FIELD_BOOLEAN = "form_field_type.bool";

	private const string FIELD_PRIVACY = "form_field_type.privacy";

	private void Awake()
	{
		panelAnchorButton = GetComponent<PanelAnchorButtonScript>();
		dictFormsInput = new Dictionary<FormField, UIInput>();
		dictFormsToggle = new Dictionary<FormField, UIToggle>();
		FormGridReposition();
	}

	private void FormGridReposition()
	{
		// Adds three placeholder rows from the text-field prefab. The next SetContestInfoAndFields
		// destroys them with the rest of the grid. The panel is switched on at 0.2 s and off again
		// 2 s later.
		for (int i = 0; i < 3; i++)
		{
			GameObject placeholder = NGUITools.AddChild(formGrid.gameObject, formField);
			placeholder.SetActive(true);
		}
		Invoke("SwitchPanelOn", 0.2f);
	}

	public void SetContestInfoAndFields(SlotCanPlayResponse slotCanPlayResponse)
	{
		// Clearing first removes the placeholders and any earlier form, and emptying the maps
		// keeps validation limited to the new fields.
		ClearGrid();
		dictFormsInput.Clear();
		dictFormsToggle.Clear();
		// OnClickBtInfo hides the grid, so it is turned back on before new rows are added.
		if (!formGrid.gameObject.activeInHierarchy)
		{
			formGrid.gameObject.SetActive(true);
		}
		// Only the first contest in the response is read.
		lblInfoInstantWin.text = ServiceInput.GetWordByDescriptions(slotCanPlayResponse.data[0].descriptionsMap);
		messageConfirm = ServiceInput.GetWordByDescriptions(slotCanPlayResponse.data[0].descriptionConfirmsMap);
		contestId = slotCanPlayResponse.data[0].id;
		ContestFormField[] contestFormFieldList = slotCanPlayResponse.data[0].contestFormFieldList;
		// The field list must hold at least one entry, because Length - 1 is indexed. The confirm
		// row is added right after the row whose field equals this one, so it ends up last in the
		// grid.
		ContestFormField lastContestFormField = contestFormFieldList[contestFormFieldList.Length - 1];
		foreach (ContestFormField contestFormField in contestFormFieldList)
		{
			string dataType = contestFormField.formFieldId.dataType;
			GameObject row;
			if (dataType.Equals(FIELD_BOOLEAN) || dataType.Equals(FIELD_PRIVACY))
			{
				row = NGUITools.AddChild(formGrid.gameObject, boolField);
				UIToggle toggle = row.GetComponent<UIToggle>();
				dictFormsToggle.Add(contestFormField.formFieldId, toggle);
			}
			else
			{
				row = NGUITools.AddChild(formGrid.gameObject, formField);
				UIInput input = row.GetComponent<UIInput>();
				// Int fields get a number pad, gender is limited to 1 character and district to 2.
				// Email and date fields keep the prefab's settings.
				if (dataType.Equals(FIELD_INT))
				{
					input.keyboardType = UIInput.KeyboardType.NumberPad;
				}
				else if (dataType.Equals(FIELD_GENDER))
				{
					input.characterLimit = 1;
				}
				else if (dataType.Equals(FIELD_DISTRICT))
				{
					input.characterLimit = 2;
				}
				dictFormsInput.Add(contestFormField.formFieldId, input);
			}
			// The caption goes to the first UILabel found under the row (the panel is still closed here).
			UILabel caption = row.GetComponentInChildren<UILabel>(true);
			caption.text = ServiceInput.GetWordByDescriptions(contestFormField.formFieldId.descriptionsMap);
			row.SetActive(true);
			if (contestFormField.Equals(lastContestFormField))
			{
				parentBtConfirmClone = NGUITools.AddChild(formGrid.gameObject, parentBtConfirm);
				parentBtConfirmClone.SetActive(true);
			}
		}
	}

	public void TogglePopup()
	{
		// Opening and closing are handled by PanelAnchorButtonScript.
		panelAnchorButton.AnimateAnchorToggle();
	}

	public void OnClickBtInfo()
	{
		// The grid is hidden before the anchor animation; SetContestInfoAndFields turns it back
		// on.
		formGrid.gameObject.SetActive(false);
		TogglePopup();
	}

	private void ClearGrid()
	{
		System.Collections.Generic.List<Transform> childList = formGrid.GetChildList();
		foreach (Transform item in childList)
		{
			// Destroy takes effect at the end of the frame, so the old rows are still children
			// during this call.
			UnityEngine.Object.Destroy(item.gameObject);
		}
		formGrid.GetChildList().Clear();
		formGrid.enabled = true;
	}

	public void OnClickBtConfirm()
	{
		// The generic check over all inputs sets the starting result. The checks below can only
		// lower it, so every failing widget gets marked instead of stopping at the first one.
		List<UIInput> list = new List<UIInput>();
		foreach (KeyValuePair<FormField, UIInput> item in dictFormsInput)
		{
			list.Add(item.Value);
		}
		UIInput[] inputs = list.ToArray();
		bool isValid = ServiceInput.ValidArrayInput(inputs);
		foreach (KeyValuePair<FormField, UIToggle> field in dictFormsToggle)
		{
			// Only privacy toggles must be on; boolean toggles are not checked.
			if (field.Key.dataType.Equals(FIELD_PRIVACY) && !field.Value.value)
			{
				field.Value.GetComponent<UISprite>().color = invalidColor;
				isValid = false;
			}
		}
		foreach (KeyValuePair<FormField, UIInput> field in dictFormsInput)
		{
			if (field.Key.dataType.Equals(FIELD_EMAIL) && !ServiceInput.isValidEmailAddress(field.Value))
			{
				field.Value.defaultColor = invalidColor;
				isValid = false;
			}
			if (field.Key.dataType.Equals(FIELD_DATE))
			{
				DateTime output;
				// The date pattern comes from the language file. A failed parse tints the input,
				// and the parsed value is not used.
				bool isValidDate = ServiceInput.ValidateDate(field.Value.value, LanguageLoader.instance.GetWordByPageField("pageRegistration", "birthDatePatternCS"), out output);
				if (!isValidDate)
				{
					field.Value.defaultColor = invalidColor;
					isValid = false;
				}
			}
			if (field.Key.dataType.Equals(FIELD_GENDER))
			{
				// The uppercased text is written back, so "m" becomes "M" and passes. Anything
				// other than M or F fails.
				field.Value.value = field.Value.value.ToUpper();
				if (!field.Value.value.Equals("M") && !field.Value.value.Equals("F"))
				{
					isValid = false;
					field.Value.defaultColor = invalidColor;
				}
			}
			if (field.Key.dataType.Equals(FIELD_DISTRICT))
			{
				// District codes are uppercased before the check, and the uppercased text stays in
				// the field.
				field.Value.value = field.Value.value.ToUpper();
				if (!ServiceInput.isValidDistrict(field.Value.value))
				{
					isValid = false;
					field.Value.defaultColor = invalidColor;
				}
			}
		}
		if (isValid)
		{
			// The same dictionary instances are passed on, so the popup reads the live widgets.
			popUpConfirmInstantWinScript.SetInfoConfirmPopUp(messageConfirm, contestId, dictFormsInput, dictFormsToggle);
			PopUpManagerScript.instance.ShowPopUpConfirmInstantWinScript();
		}
		else
		{
			SendInvalidEvent();
		}
	}

	private void SendInvalidEvent()
	{
		// Failure vibrates the device and then notifies the event listeners.
		Handheld.Vibrate();
		invalidInputForm.Invoke();
	}

	public void ResetAnchorToDefaultPopUp()
	{
		// Without a PanelAnchorButtonScript, nothing is reset and the panel stays active.
		if (panelAnchorButton != null)
		{
			panelAnchorButton.panelAnchorPopup.ResetToDefault();
			panelAnchorButton.panelAnchorPopup.StartAnchors();
			base.gameObject.SetActive(false);
		}
	}

	private void SwitchPanelOn()
	{
		base.gameObject.SetActive(true);
		Invoke("SwitchPanelOff", 2f);
	}

	private void SwitchPanelOff()
	{
		base.gameObject.SetActive(false);
	}

	public void SwitchBtConfirm(bool enable)
	{
		// Enables or disables the confirm button's 2D collider. This needs a form built by
		// SetContestInfoAndFields.
		parentBtConfirmClone.GetComponentInChildren<BoxCollider2D>().enabled = enable;
	}

	public void PressBtBackAndroid()
	{
		// The back button acts only while the panel is shown, its anchor animation is finished and
		// the overlay is not showing.
		if (base.gameObject.activeInHierarchy && base.gameObject.GetComponent<PanelAnchor>().IsAnimationComplete() && !panelPopUpOverlay.activeInHierarchy)
		{
			BackAndroidManagerScript.instance.TurnOnOffButtons(base.gameObject);
			TogglePopup();
		}
	}
}
