using UnityEngine;
using System.Collections.Generic;

public class PopUpConfirmInstantWinScript : MonoBehaviour, PopUpInterface 
{
	public UILabel lblMessage;
	public PanelInfoInstantWinScript panelInfoInstantWin;
	public PanelInstantWinScript panelInstantWin;
	private PanelAnchor panelAnchor;
	private bool isOpen;
	private Dictionary<FormField,UIInput> dictFormsInput;
	private Dictionary<FormField,UIToggle> dictFormsToggle;
	private int contestId;

	private	const string FIELD_DATE = "form_field_type.date";

	void Awake()
	{
		panelAnchor = GetComponent<PanelAnchor> ();
	}
	
	/// <summary>
	/// Opening only animates the anchors; closing resets them, hides the object and tells the
	/// manager the popup is closed.
	/// </summary>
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
	
	public void ResetAnchorToDefaultPopUp()
	{
		if(panelAnchor != null)
		{
			panelAnchor.ResetToDefault();
			panelAnchor.StartAnchors();
			gameObject.SetActive (false);
		}
	}

	public void DoClosePopUp()
	{
		PopUpManagerScript.instance.ClosePopUp();
	}

	/// <summary>
	/// The dictionaries are kept by reference, so OnClickBtConfirm reads the form values as they
	/// are at the moment of the click.
	/// </summary>
	public void SetInfoConfirmPopUp(string message, int contestId, Dictionary<FormField,UIInput> dictFormsInput, Dictionary<FormField,UIToggle> dictFormsToggle)
	{
		lblMessage.text = message;
		this.dictFormsInput = dictFormsInput;
		this.dictFormsToggle = dictFormsToggle;
		this.contestId = contestId;
	}

	#region Click

	public void OnClickBtConfirm()
	{
		List<string> listName = new List<string>();
		List<string> listValue = new List<string>();
		foreach (KeyValuePair<FormField, UIInput> field in dictFormsInput)
		{
			// Date fields are rewritten in the input itself, so the shown value changes too, and a
			// second confirm converts it again.
			if(field.Key.dataType.Equals(FIELD_DATE))
			{
				field.Value.value = ServiceInput.GetDateFormatGP(field.Value.value);
			}
			listName.Add(field.Key.name);
			listValue.Add(field.Value.value);
		}

		//When user clicks on the checkbox, the input field on the DB must be set to "checkbox_validator" (from the admin panel) with value 1 (checked) or 0 (unchecked)
		foreach (KeyValuePair<FormField, UIToggle> field in dictFormsToggle)
		{
			// Checkbox fields are sent after the inputs as "1" or "0", and names and values stay
			// paired by index.
			listName.Add(field.Key.name);
			string resultCheckbox= field.Value.value ? "1" : "0";
			listValue.Add(resultCheckbox);
		}

		string[] arrayName = listName.ToArray();
		string[] arrayValue = listValue.ToArray();
		UserContestFormFieldRequest request = new UserContestFormFieldRequest (NorvoTorCache.instance.User.id, this.contestId, arrayName, arrayValue);
		// init default value
		// variables error message
		int errorMessageCode = -1;
		// if error => code 1000 or 2000
		ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;
		// to check if internet is available
		if(ServiceInput.IsInternetReachability())
		{
			// variables error message
			bool bGenericError = true;
			PanelLoadingScript.Instance.ShowIndicator(true);
			NorvoTorService.instance.SaveUserContestFormField(request, ( WWWResponse response) => {
				PanelLoadingScript.Instance.ShowIndicator(false);
				// check if server is ok
				if(response.IsResponseValid())
				{	
					// deserialize server json
					GenericResponse genericResponse = WWWResponse.DeserializeResponse<GenericResponse>(response.text);
					// if request is success
					if(genericResponse.success)
					{
						// On success this popup closes, the info panel resets and the instant win
						// panel toggles, in that order.
						bGenericError = false;
						DoClosePopUp();
						panelInfoInstantWin.ResetAnchorToDefaultPopUp();
						panelInstantWin.TogglePopup();
					}
					else
					{// if error get the code server
						errorMessageCode = genericResponse.errorMessageCode;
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
			// No connection is reported as HTTP error 1000.
			errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
			errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;
			// show error if internet is down
			ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
		}
		#endregion
	}
}
