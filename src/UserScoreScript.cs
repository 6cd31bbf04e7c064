/*
 * A base MonoBehaviour that refreshes the current user's score. It shows the loading indicator,
 * requests the score for the cached User's id, and stores the first returned item in
 * NorvoTorCache.UserScore, which broadcasts the change. Then it invokes the callback.
 */
using UnityEngine.Events;
using UnityEngine;

public class UserScoreScript :MonoBehaviour
{
    public UserScoreScript ()
    {
    }

    protected void DoGetUserScore (UnityAction callback)
    {
        int errorMessageCode = -1;
        ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;
        if (ServiceInput.IsInternetReachability ()) {
            PanelLoadingScript.Instance.ShowIndicator (true);
            // NorvoTorCache.instance.User must already be set, since its id is read here.
            NorvoTorService.instance.DoGetUserScore (NorvoTorCache.instance.User.id, (WWWResponse response) => {
                PanelLoadingScript.Instance.ShowIndicator (false);
                bool popUpError = true;
                if (response.IsResponseValid ()) {
                    UserScoreResponse userScoreResponse = WWWResponse.DeserializeResponse<UserScoreResponse> (response.text);
                    if (userScoreResponse.success) {
                        popUpError = false;
                        // Only the first element of data is used.
                        UserScore userScore = userScoreResponse.data [0];
                        // Seting UserScore
                        NorvoTorCache.instance.UserScore = userScore;

                        // The callback runs only on success, and every failure path shows an error
                        // popup instead.
                        callback.Invoke ();

                    } else {
                        errorMessageCode = userScoreResponse.errorMessageCode;
                    }
                } else {
                    // The type stays ApplicationError, so an HTTP status is looked up in the
                    // "errors" atlas.
                    errorMessageCode = ((int)response.httpStatus);
                }

                if (popUpError) {
                    ServicePopUp.ShowPopUpError (errorMessageCodeType, errorMessageCode, false);
                }
            }
            );
        } else {
            // When offline, no request is made and the network error is shown as an HTTP-type
            // error.
            errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
            errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;
            ServicePopUp.ShowPopUpError (errorMessageCodeType, errorMessageCode, false);
        }
    }
}
