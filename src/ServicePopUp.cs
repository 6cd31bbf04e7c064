/// <summary>
/// Shows the shared error popup with a message sprite picked from an error kind and a numeric code.
/// ApplicationError uses atlas "errors" and sprite "error_&lt;code&gt;", and HttpError uses
/// "errors_http" and "error_http_&lt;code&gt;". For example, HttpError with NETWORK_ERROR_CODE
/// shows "error_http_1000". ShowPopUpError sets the popup's label before it asks PopUpManagerScript
/// to display the popup.
/// </summary>
public class ServicePopUp {
    public const int NETWORK_ERROR_CODE = 1000;
    public const int SKIP_VIDEO_ERROR_CODE = 999;
    public const int VIDEO_ERROR_DOWNLOAD = 998;
    public enum ErrorMessageType{ApplicationError, HttpError};

   
    private static void SetErrorMessage(WordSelector wordSelector, ServicePopUp.ErrorMessageType errorType, int errorMessageCode) {
        string atlasName = string.Empty;
        string error = string.Empty;
        switch (errorType) {
            case ServicePopUp.ErrorMessageType.ApplicationError:
                atlasName = "errors";
                error = "error";
            break;

            case ServicePopUp.ErrorMessageType.HttpError:
                atlasName = "errors_http";
                error = "error_http";
            break;
        }
        string spriteName = string.Format("{0}_{1}", error, errorMessageCode);
        wordSelector.ChangeField(atlasName, spriteName);
    }

    public static void ShowPopUpError(ServicePopUp.ErrorMessageType errorType, int errorMessageCode, bool showReloadButton = false) {
        ServicePopUp.SetErrorMessage(PopUpManagerScript.instance.popupError.lblErrorMessage, errorType, errorMessageCode);

        PopUpManagerScript.instance.ShowPopUpError(showReloadButton);
    }
}
