using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contest entry form built from the server field list. It checks every field before the confirm
/// popup can open.
/// </summary>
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

	private Color invalidColor = Color.red;

	private GameObject parentBtConfirmClone;

	private PanelAnchorButtonScript panelAnchorButton;

	private string messageConfirm;

	private int contestId;

	private Dictionary<FormField, UIInput> dictFormsInput;

	private Dictionary<FormField, UIToggle> dictFormsToggle;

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

	/// <summary>
	/// Adds three placeholder fields, then shows the panel 0.2 s later for 2 s. ClearGrid removes
	/// the placeholders the next time a form is built.
	/// </summary>
	private void FormGridReposition()
	{
		for (int i = 0; i < 3; i++)
		{
			GameObject gameObject = NGUITools.AddChild(formGrid.gameObject, formField);
			gameObject.SetActive(true);
		}
		Invoke("SwitchPanelOn", 0.2f);
	}

	public void SetContestInfoAndFields(SlotCanPlayResponse slotCanPlayResponse)
	{
		// Old rows and entries go first. Otherwise the previous contest's fields would stay, and
		// Dictionary.Add throws on a key that is already present.
		ClearGrid();
		dictFormsInput.Clear();
		dictFormsToggle.Clear();
		if (!formGrid.gameObject.activeInHierarchy)
		{
			formGrid.gameObject.SetActive(true);
		}
		// Only the first contest in the response is used, so data must hold at least one entry.
		lblInfoInstantWin.text = ServiceInput.GetWordByDescriptions(slotCanPlayResponse.data[0].descriptionsMap);
		messageConfirm = ServiceInput.GetWordByDescriptions(slotCanPlayResponse.data[0].descriptionConfirmsMap);
		contestId = slotCanPlayResponse.data[0].id;
		ContestFormField[] contestFormFieldList = slotCanPlayResponse.data[0].contestFormFieldList;
		// The confirm button is added right after the last field, so it ends up below it. An empty
		// field list throws here.
		ContestFormField contestFormField = contestFormFieldList[contestFormFieldList.Length - 1];
		foreach (ContestFormField contestFormField2 in contestFormFieldList)
		{
			string dataType = contestFormField2.formFieldId.dataType;
			GameObject gameObject;
			// Bool and privacy fields become toggles; every other type becomes a text input.
			if (dataType.Equals(FIELD_BOOLEAN) || dataType.Equals(FIELD_PRIVACY))
			{
				gameObject = NGUITools.AddChild(formGrid.gameObject, boolField);
				UIToggle component = gameObject.GetComponent<UIToggle>();
				dictFormsToggle.Add(contestFormField2.formFieldId, component);
			}
			else
			{
				gameObject = NGUITools.AddChild(formGrid.gameObject, formField);
				UIInput component2 = gameObject.GetComponent<UIInput>();
				// Integer fields get a number pad. Gender is limited to 1 character and district
				// to 2.
				if (dataType.Equals(FIELD_INT))
				{
					component2.keyboardType = UIInput.KeyboardType.NumberPad;
				}
				else if (dataType.Equals(FIELD_GENDER))
				{
					component2.characterLimit = 1;
				}
				else if (dataType.Equals(FIELD_DISTRICT))
				{
					component2.characterLimit = 2;
				}
				dictFormsInput.Add(contestFormField2.formFieldId, component2);
			}
			// The caption goes to the first UILabel found under the row (the panel is still closed here).
			UILabel componentInChildren = gameObject.GetComponentInChildren<UILabel>(true);
			componentInChildren.text = ServiceInput.GetWordByDescriptions(contestFormField2.formFieldId.descriptionsMap);
			gameObject.SetActive(true);
			if (contestFormField2.Equals(contestFormField))
			{
				parentBtConfirmClone = NGUITools.AddChild(formGrid.gameObject, parentBtConfirm);
				parentBtConfirmClone.SetActive(true);
			}
		}
	}

	public void TogglePopup()
	{
		panelAnchorButton.AnimateAnchorToggle();
	}

	public void OnClickBtInfo()
	{
		// Hides the grid while the info view is toggled; SetContestInfoAndFields shows it again.
		formGrid.gameObject.SetActive(false);
		TogglePopup();
	}

	private void ClearGrid()
	{
		System.Collections.Generic.List<Transform> childList = formGrid.GetChildList();
		foreach (Transform item in childList)
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}
		formGrid.GetChildList().Clear();
		formGrid.enabled = true;
	}

	public void OnClickBtConfirm()
	{
		// All text inputs first pass the general array check. The typed checks after it can only
		// clear the flag. No loop stops early, so every bad field gets marked.
		List<UIInput> list = new List<UIInput>();
		foreach (KeyValuePair<FormField, UIInput> item in dictFormsInput)
		{
			list.Add(item.Value);
		}
		UIInput[] inputs = list.ToArray();
		bool flag = ServiceInput.ValidArrayInput(inputs);
		foreach (KeyValuePair<FormField, UIToggle> item2 in dictFormsToggle)
		{
			// An unchecked privacy toggle blocks submission; plain bool toggles are optional.
			if (item2.Key.dataType.Equals(FIELD_PRIVACY) && !item2.Value.value)
			{
				item2.Value.GetComponent<UISprite>().color = invalidColor;
				flag = false;
			}
		}
		foreach (KeyValuePair<FormField, UIInput> item3 in dictFormsInput)
		{
			if (item3.Key.dataType.Equals(FIELD_EMAIL) && !ServiceInput.isValidEmailAddress(item3.Value))
			{
				item3.Value.defaultColor = invalidColor;
				flag = false;
			}
			if (item3.Key.dataType.Equals(FIELD_DATE))
			{
				DateTime output;
				// The date pattern comes from the localized registration page, so accepted formats
				// follow the current language.
				bool flag2 = ServiceInput.ValidateDate(item3.Value.value, LanguageLoader.instance.GetWordByPageField("pageRegistration", "birthDatePatternCS"), out output);
				if (!flag2)
				{
					item3.Value.defaultColor = invalidColor;
					flag = false;
				}
			}
			if (item3.Key.dataType.Equals(FIELD_GENDER))
			{
				// The input itself is uppercased, so "m" passes as "M" and the confirm popup
				// receives the uppercase value.
				item3.Value.value = item3.Value.value.ToUpper();
				if (!item3.Value.value.Equals("M") && !item3.Value.value.Equals("F"))
				{
					flag = false;
					item3.Value.defaultColor = invalidColor;
				}
			}
			if (item3.Key.dataType.Equals(FIELD_DISTRICT))
			{
				item3.Value.value = item3.Value.value.ToUpper();
				if (!ServiceInput.isValidDistrict(item3.Value.value))
				{
					flag = false;
					item3.Value.defaultColor = invalidColor;
				}
			}
		}
		if (flag)
		{
			// The confirm popup receives the same dictionaries that hold the live inputs and
			// toggles.
			popUpConfirmInstantWinScript.SetInfoConfirmPopUp(messageConfirm, contestId, dictFormsInput, dictFormsToggle);
			PopUpManagerScript.instance.ShowPopUpConfirmInstantWinScript();
		}
		else
		{
			SendInvalidEvent();
		}
	}

	/// <summary>
	/// Vibrates, then notifies the listeners of the invalid form.
	/// </summary>
	private void SendInvalidEvent()
	{
		Handheld.Vibrate();
		invalidInputForm.Invoke();
	}

	public void ResetAnchorToDefaultPopUp()
	{
		if (panelAnchorButton != null)
		{
			panelAnchorButton.panelAnchorPopup.ResetToDefault();
			panelAnchorButton.panelAnchorPopup.StartAnchors();
			base.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Keeps the panel active for 2 s, then hides it.
	/// </summary>
	private void SwitchPanelOn()
	{
		base.gameObject.SetActive(true);
		Invoke("SwitchPanelOff", 2f);
	}

	private void SwitchPanelOff()
	{
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Only valid after SetContestInfoAndFields has added the confirm button; before that the clone
	/// is null.
	/// </summary>
	public void SwitchBtConfirm(bool enable)
	{
		parentBtConfirmClone.GetComponentInChildren<BoxCollider2D>().enabled = enable;
	}

	public void PressBtBackAndroid()
	{
		// Back press is ignored while the overlay is showing over this panel.
		if (base.gameObject.activeInHierarchy && base.gameObject.GetComponent<PanelAnchor>().IsAnimationComplete() && !panelPopUpOverlay.activeInHierarchy)
		{
			BackAndroidManagerScript.instance.TurnOnOffButtons(base.gameObject);
			TogglePopup();
		}
	}
}
