/*
 * Redeems a promo code typed into an NGUI input. SendRedeemCode checks the field and connectivity,
 * then sends the cached user's id and the trimmed code to the service. On success it shows an info
 * popup describing the reward and stores the returned user score. A failure at any stage shows an
 * error popup with a type and a code, and an invalid field vibrates the device and fires the
 * serialized InvalidInputPromo event. The animation callbacks hide the panel behind this one once
 * it has opened and show it again as it starts closing.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

public class PanelPromoCodeScript : MonoBehaviour {
	private bool animationComplete;
	[Header("Configuration Panel")]
	public PanelHomeScript panelHome;
	public PanelAnchorButtonScript panelAnchorButton;
	public GameObject panelDashboard;
	public GameObject panelPopUpOverlay;

	public UIInput inputPromoCode;
	public Color defaultColor;
		
	[Header("Event input Invalid")]
	public InvalidInputPromo invalidInputPromo;

	public void AnimationStart() {
		if (!animationComplete) {
			if (panelDashboard.activeInHierarchy)
				panelDashboard.SetActive(true);
			else
				panelHome.gameObject.SetActive(true);
		} else {
			if (!panelHome.gameObject.activeInHierarchy)
				panelHome.gameObject.SetActive(true);
			else
				panelDashboard.SetActive(true);
		}
	}

	public void AnimationComplete() {
		animationComplete = true;
		if (panelDashboard.activeInHierarchy)
			panelDashboard.SetActive(false);
		else
			panelHome.gameObject.SetActive(false);
	}

	/// <summary>
	/// Clearing the flag makes the next AnimationStart take the opening branch again. The panel
	/// deactivates itself only when the reverse animation ends.
	/// </summary>
	public void AnimationReverseComplete() {
		animationComplete = false;
		gameObject.SetActive(false);
	}

	public void TogglePopUp() {
		// Each toggle also empties the input, so reopening the panel starts with a blank field.
		panelAnchorButton.AnimateAnchorToggle();
		SetDefaultLabel();
	}
	
	public void SendRedeemCode() {
		if (IsRedeemCodeValid()) {
			// -1 remains the code only when nothing later sets one. The type stays an application
			// error unless the device is offline, where it switches to an HTTP error.
			int errorMessageCode = -1;
			ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;
			if (ServiceInput.IsInternetReachability()) {
				User user = NorvoTorCache.instance.User;
				int user_id = user.id;
				string codeVoucher = ServiceInput.TrimString(inputPromoCode.value);
				PanelLoadingScript.Instance.ShowIndicator(true);
				// The callback runs when the request finishes and hides the indicator first, so
				// the indicator goes away on every outcome.
				NorvoTorService.instance.DoRequestPromoCode(user_id, codeVoucher, delegate(WWWResponse response) {
					// Starts as an error, and only a success payload clears it. Both an invalid
					// HTTP response and a payload with success false therefore end in the error
					// popup.
					bool isErrorResponse = true;
					PanelLoadingScript.Instance.ShowIndicator(false);
					if (response.IsResponseValid()) {
						PromoResponse promoResponse = WWWResponse.DeserializeResponse<PromoResponse>(response.text);
						if (promoResponse.success) {
							isErrorResponse = false;
							// A success with null data shows neither the reward popup nor an
							// error. When data is present, only its first element is used.
							if (promoResponse.data != null) {
								PromoCodeResponse promoCode = promoResponse.data[0];
								HandlePromoCode(promoCode);
								NorvoTorCache.instance.UserScore = promoCode.userScore;
							}
						} else
							errorMessageCode = promoResponse.errorMessageCode;
					} else
						errorMessageCode = (int)response.httpStatus;

					if (isErrorResponse)
						ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode);
				});
			} else {
				errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;
				errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
				ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode);
			}
		} else
			SendInvalidEvent();
	}
		
	void HandlePromoCode(PromoCodeResponse promoCodeResponse) {
		int points = promoCodeResponse.points;
		int tdollars = promoCodeResponse.tdollars;
		string platforms = string.Empty;
		// Joins the platform titles with commas, e.g. titles A, B and C give "A, B, C". An empty
		// list leaves the string empty.
		for (int i=0; i<promoCodeResponse.platformList.Length; i++) {
			platforms += promoCodeResponse.platformList [i].title;
			if (i < promoCodeResponse.platformList.Length - 1) 
				platforms += ", ";		
		}
		string description =  ServiceInput.GetWordByLanguages(promoCodeResponse.descriptionLanguageList);
		SetAndShowPopUpInfoWithPromo(points, tdollars, platforms, description);
	}
	
	void SetAndShowPopUpInfoWithPromo(int points, int tdollars, string platforms, string description) {
		PopUpManagerScript.instance.popupInfo.wordSelector.page = "pagePopUp";
		// Picks the text template by which reward is zero: promoNoPoints without points,
		// promoNoTDollars without tdollars, otherwise promo with both amounts. When both are zero,
		// the points check is reached first.
		if (points == 0)
			PopUpManagerScript.instance.popupInfo.wordSelector.ChangeField("pagePopUp", "promoNoPoints", new string[] {tdollars.ToString(), platforms, description});
		else if (tdollars == 0)
			PopUpManagerScript.instance.popupInfo.wordSelector.ChangeField("pagePopUp", "promoNoTDollars", new string[] {points.ToString(), platforms, description});
		else
			PopUpManagerScript.instance.popupInfo.wordSelector.ChangeField("pagePopUp", "promo", new string[] {points.ToString(), tdollars.ToString(), platforms, description});		
		// The info popup is shared, so listeners attached by earlier uses are removed before it is
		// shown.
		PopUpManagerScript.instance.popupInfo.RemoveAllListerner();
		PopUpManagerScript.instance.ShowPopUpInfo();
	}
	
	bool IsRedeemCodeValid() {
		return ServiceInput.ValidateInputFieldRequest(inputPromoCode);
	}
	
	void SendInvalidEvent() {
		Handheld.Vibrate();
		invalidInputPromo.Invoke();
	}	
	
	public void SetDefaultColor() {
		inputPromoCode.defaultColor = defaultColor;
	}
	
	void SetDefaultLabel() {
		inputPromoCode.value = string.Empty;
	}

	public void PressBtBackAndroid() {
		if (gameObject.activeInHierarchy) {
			// Back is ignored while the anchor animation is running or an overlay popup is up.
			// Otherwise it hands the buttons over and toggles the panel closed.
			if (gameObject.GetComponent<PanelAnchor>().IsAnimationComplete() && !panelPopUpOverlay.activeInHierarchy) {
				BackAndroidManagerScript.instance.TurnOnOffButtons(gameObject);
				TogglePopUp();
			}
		}
	}
}

/// <summary>
/// Serializable so the event can be wired in the Inspector; SendInvalidEvent fires it after
/// vibrating.
/// </summary>
[Serializable]
public class InvalidInputPromo : UnityEvent {
}
