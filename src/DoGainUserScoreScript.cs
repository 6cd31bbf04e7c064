/*
 * Asks the service for an extra life or extra TDollars for the cached user and stores the returned
 * score in the cache. On failure it shows the error popup tagged GAIN_LIFE or GAIN_TDOLLARS;
 * PanelHomeScript.OnReloadMessage uses that tag to route a retry. Each request first removes the
 * reload listeners, shows the loading indicator while it waits, and shows a network error popup
 * when offline. For a life request, the tour-not-published codes instead show a popup without the
 * back-to-home button and reload the home tours.
 */
using UnityEngine;
using UnityEngine.Events;

public class DoGainUserScoreScript : MonoBehaviour {

	public const string GAIN_LIFE = "gainLife";
	public const string GAIN_TDOLLARS = "gainTDollars";

	public const int ERROR_NOT_PUBLISHED_TOUR = 106;
	public const int ERROR_NOT_PUBLISHED_TOUR_ITEM= 107;

	public PanelHomeScript panelHome;

	/// <summary>
	/// Holds the life callback across retries. The parameterless overload passes null, and a null
	/// never overwrites a stored callback. The callback is cleared after it runs once on success.
	/// </summary>
	private UnityAction callbackMemory;

	public void DoGainLife () {
		DoGainLife (null);
	}

	public void DoGainLife (UnityAction callback) {

		if (callback != null) {
			callbackMemory = callback;
		}

		PopUpManagerScript.instance.popupError.RemoveAllListenerToEventReload ();

		int errorMessageCode = -1;
		ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;

		if (ServiceInput.IsInternetReachability ()) {

			PanelLoadingScript.Instance.ShowIndicator(true);
			NorvoTorService.instance.DoGainLife (
				NorvoTorCache.instance.User.id,
				NorvoTorCache.instance.CurrentTourItem.id,
				(WWWResponse response) => {

					PanelLoadingScript.Instance.ShowIndicator(false);

					bool errorWithPopUp = true;
					bool showPopUpErrorWithScroll = false;
					if (response.IsResponseValid ()) {
						GainLifeResponse gainLifeResponse = WWWResponse.DeserializeResponse<GainLifeResponse> (response.text);
						if (gainLifeResponse.success) {
							errorWithPopUp = false;

							// A life reply carries both the user score and the user tour in
							// data[0].
							NorvoTorCache.instance.UserScore = gainLifeResponse.data [0].userScore;
							NorvoTorCache.instance.UserTour = gainLifeResponse.data [0].userTour;

							PopUpManagerScript.instance.ShowPopUpEarnedLives();

							if (callbackMemory != null) {
								callbackMemory ();
								callbackMemory = null;
							}

						} else {
							// Codes 106 and 107 skip the retry popup and take the path below,
							// which refreshes the home tours.
							if (gainLifeResponse.errorMessageCode == ERROR_NOT_PUBLISHED_TOUR ||
							    gainLifeResponse.errorMessageCode == ERROR_NOT_PUBLISHED_TOUR_ITEM) {
								errorWithPopUp = false;
								showPopUpErrorWithScroll = true;
								errorMessageCode = gainLifeResponse.errorMessageCode;
							} else {
								errorMessageCode = gainLifeResponse.errorMessageCode;
							}

						}
					} else {
						// An invalid response reports its HTTP status as the error code.
						errorMessageCode = (int)response.httpStatus;
					}

					if (errorWithPopUp) {
						PopUpManagerScript.instance.popupError.SetParameter (GAIN_LIFE);
						ServicePopUp.ShowPopUpError (errorMessageCodeType, errorMessageCode, true);
					}

					if (showPopUpErrorWithScroll) {
						// Shown with false as the third argument, the same as the tours-not-found
						// case in PanelHomeScript, and with the back-to-home button hidden.
						ServicePopUp.ShowPopUpError (errorMessageCodeType, errorMessageCode, false);
						PopUpManagerScript.instance.popupError.ShowOrHideBtBackToHome (false);
						panelHome.GetTours();
					}
				});
		} else {
			PopUpManagerScript.instance.popupError.SetParameter (GAIN_LIFE);
			errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
			errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;
			ServicePopUp.ShowPopUpError (errorMessageCodeType, errorMessageCode, true);
		}
	}

	public void DoGainTDollars () {
		DoGainTDollars (null);
	}
	
	/// <summary>
	/// Unlike DoGainLife, the callback is not stored. A retry through the parameterless overload
	/// therefore runs without it. On success the callback runs before the earned popup appears.
	/// </summary>
	public void DoGainTDollars (UnityAction callback) {

		PopUpManagerScript.instance.popupError.RemoveAllListenerToEventReload ();

		int errorMessageCode = -1;
		ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;
		
		if (ServiceInput.IsInternetReachability ()) {
			
			PanelLoadingScript.Instance.ShowIndicator(true);
			NorvoTorService.instance.DoGainTDollars (
				NorvoTorCache.instance.User.id,
				(WWWResponse response) => {

				PanelLoadingScript.Instance.ShowIndicator(false);
				
				bool errorWithPopUp = true;
				
				if (response.IsResponseValid ()) {
					GainTDollarsResponse gainTDollarsResponse = WWWResponse.DeserializeResponse<GainTDollarsResponse> (response.text);
					if (gainTDollarsResponse.success) {
						errorWithPopUp = false;
						
						// Here data[0] is the score itself, not a wrapper.
						NorvoTorCache.instance.UserScore = gainTDollarsResponse.data [0];

						if (callback != null) {
							callback();
						}
						
						PopUpManagerScript.instance.ShowPopUpEarnedTDollars();
					} else {
						errorMessageCode = gainTDollarsResponse.errorMessageCode;
					}
				} else {
					errorMessageCode = (int)response.httpStatus;
				}
				
				if (errorWithPopUp) {
					PopUpManagerScript.instance.popupError.SetParameter (GAIN_TDOLLARS);
					ServicePopUp.ShowPopUpError (errorMessageCodeType, errorMessageCode, true);
				}
			});
		} else {
			PopUpManagerScript.instance.popupError.SetParameter (GAIN_TDOLLARS);
			errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
			errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;
			ServicePopUp.ShowPopUpError (errorMessageCodeType, errorMessageCode, true);
		}
	}
}
