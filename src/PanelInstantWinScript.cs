/*
 * Runs the instant-win slot panel against the game service. Opening starts with CanPlaySlot, whose
 * reply sets the cost per play, fills the info panel and then either runs the anchor toggle for
 * this panel or opens the info popup. Pulling the handle calls DoPlaySlot, whose reply stops the
 * SlotMachineScript reels on a win or a loss and updates the cached score once they stop. Server
 * error codes are sorted into groups: some set the machine to Error and show a localised label,
 * some add a popup, and the rest fall back to a generic popup. The anchor animation callbacks hide
 * the home or dashboard panel behind this one while it is open and bring it back on close.
 */
using UnityEngine;

public class PanelInstantWinScript:MonoBehaviour {

    [Header("Configuration Panel")]
    public PanelHomeScript panelHome;
    public GameObject panelDashboard;
    public GameObject panelPopUpOverlay;
    public PanelInfoInstantWinScript panelInfoInstantWin;
    public GameObject panelTutorial;
    public GameObject panelRequestVoucher;
    public GameObject btSlotMoney;
    public UIWidget spBackgroundCenter;
    public TabletCheckScript tabletCheck;

    [Header("Slot")]
    public SlotMachineScript slotMachineScript;

    [Header("UI")]
    public UILabel lblCost;
    public UILabel lblPoints;
    public UILabel lblEachGame;
    public UIButton btBack;
    public UIButton btInfo;
    public WordSelector lblError;
    public GameObject spPoints;

    /// <summary>
    /// True from AnimationComplete until AnimationReverseComplete, that is while the panel is fully
    /// open; AnimationStart reads it to tell an opening run from a closing one.
    /// </summary>
    private bool animationComplete;
    private PanelAnchorButtonScript panelAnchorButton;
    /// <summary>
    /// Cost of one play, taken from the first data entry of the last can-play reply that had data.
    /// It stays 0 until then, so UserScoreMessage finds no shortage before the first reply unless
    /// points are negative.
    /// </summary>
    private int eachGameWorth;
    private Descriptions descriptions;

    /// <summary>
    /// Server error codes. 131, 133 and 126 mean the user cannot play: both service calls switch
    /// the machine to Error and show the matching label. 143 and 141 are tested only in DoPlaySlot,
    /// where they also raise a popup. Any other code ends in the generic error popup.
    /// </summary>
    public const int ERROR_CODE_DISABLED_USER = 131;
    public const int ERROR_CODE_NO_POINTS = 133;
    public const int ERROR_CODE_NO_CONTEST = 126;
    public const int ERROR_CODE_CONTEST_SETTING_ERROR = 143;
    public const int ERROR_CODE_CONTEST_NOT_AVAILABLE = 141;

    void Awake() {
        panelAnchorButton = this.GetComponent<PanelAnchorButtonScript>();
        // On tablets the centre background takes its aspect ratio from its width, so its height
        // follows the width.
        if (tabletCheck.IsTablet()) {
            spBackgroundCenter.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
        }
    }

    void OnEnable() {
        // The info button stays hidden while the tutorial is showing, until a later
        // ShowOrHideBtInfo(true) call in this class.
        if (panelTutorial.activeInHierarchy) {
            ShowOrHideBtInfo(false);
        }
    }

    /// <summary>
    /// Rechecks affordability whenever a score arrives. With a cost of 50 and 30 points, 30 &lt; 50
    /// puts the machine into Error and shows the error_133 label. The points label is then
    /// refreshed from the cached score, not from the argument.
    /// </summary>
    public void UserScoreMessage(UserScore userScore) {
        if (userScore.points < eachGameWorth) {
            slotMachineScript.SetState(SlotMachineScript.StateMachineEnum.Error);
            SetLblError(ERROR_CODE_NO_POINTS);
        }
        RefreshUIPoints();
    }

    public void AnimationStart() {
        // Opening run (flag still false): makes sure the home panel is on unless the dashboard is
        // showing. Closing run: turns back on whichever panel AnimationComplete hid, the home
        // panel if it is off, otherwise the dashboard.
        if (!animationComplete) {
            if (!panelDashboard.activeInHierarchy) {
                panelHome.gameObject.SetActive(true);
            }
            else {
                panelDashboard.SetActive(true);
            }
        }
        else if (!panelHome.gameObject.activeInHierarchy) {
            panelHome.gameObject.SetActive(true);
        }
        else {
            panelDashboard.SetActive(true);
        }
    }

    public void AnimationComplete() {
        // Once fully open, hides the panel underneath: the dashboard if it is active, else the
        // home panel. AnimationStart relies on this same choice to know which one to restore.
        animationComplete = true;
        if (!panelDashboard.activeInHierarchy) {
            panelHome.gameObject.SetActive(false);
        }
        else {
            panelDashboard.SetActive(false);
        }
    }

    public void AnimationReverseComplete() {
        // After the closing animation the flag is cleared so the next AnimationStart takes the
        // opening branch, and the panel itself is deactivated.
        animationComplete = false;
        gameObject.SetActive(false);
    }

    public void OnClickStar(UnityEngine.Events.UnityAction turnOffBtSettingCallback) {
        int userId = NorvoTorCache.instance.User.id;
        CanPlaySlot(userId, turnOffBtSettingCallback);
    }

    public void OnClickSlotHandle() {
        // Stops the money button's tween before the play request is sent.
        btSlotMoney.GetComponent<iTweenEvent>().Stop();
        int userId = NorvoTorCache.instance.User.id;
        DoPlaySlot(userId);
    }

    private void CanPlaySlot(int userId, UnityEngine.Events.UnityAction turnOffBtSettingCallback) {
        // Defaults for the generic popup: -1 as code and ApplicationError as type, replaced below
        // by a server code, an HTTP status or the network code.
        int errorMessageCode = -1;
        ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;

        if (ServiceInput.IsInternetReachability()) {
            bool bGenericError = true;
            bool bNotPlay = false;

            ShowLoadingIndicator(true);
            // The settings callback runs first on every outcome, and the home panel's loading
            // indicator is hidden before the reply is read, so neither depends on which branch
            // follows.
            NorvoTorService.instance.CanPlaySlot(userId, (WWWResponse response) => {
                if (turnOffBtSettingCallback != null) {
                    turnOffBtSettingCallback();
                }

                ShowLoadingIndicator(false);

                if (response.IsResponseValid()) {
                    SlotCanPlayResponse slotCanPlayResponse = WWWResponse.DeserializeResponse<SlotCanPlayResponse>(response.text);
                    // The cost label is refreshed and the info button shown or hidden before
                    // success is checked, so an error reply that still carries data also updates
                    // the cost.
                    RefreshUIEachGameWorth(slotCanPlayResponse);
                    ShowOrHideBtInfo(slotCanPlayResponse.success);

                    if (slotCanPlayResponse.success) {
                        bGenericError = false;
                        CanOrCantPlay(true);
                        panelInfoInstantWin.SetContestInfoAndFields(slotCanPlayResponse);
                        // A successful reply must carry at least one data entry, since data[0] is
                        // read. If that entry is not accepted, the info panel's popup opens
                        // instead of this panel.
                        if (!slotCanPlayResponse.data[0].accepted) {
                            panelInfoInstantWin.TogglePopup();
                        }
                        else {
                            TogglePopup();
                        }
                    }
                    else if (slotCanPlayResponse.errorMessageCode == ERROR_CODE_DISABLED_USER ||
                             slotCanPlayResponse.errorMessageCode == ERROR_CODE_NO_POINTS ||
                             slotCanPlayResponse.errorMessageCode == ERROR_CODE_NO_CONTEST) {
                        // Cannot-play group: the machine goes to Error and the anchor toggle still
                        // runs. The label is set afterwards in the shared tail below, and no popup
                        // is raised.
                        bGenericError = false;
                        bNotPlay = true;
                        CanOrCantPlay(false);
                        errorMessageCode = slotCanPlayResponse.errorMessageCode;
                        TogglePopup();
                    }
                    else {
                        errorMessageCode = slotCanPlayResponse.errorMessageCode;
                    }
                }
                else {
                    // An invalid response passes its HTTP status as the code, and the type stays
                    // ApplicationError, as it does for unknown server codes.
                    errorMessageCode = (int)response.httpStatus;
                }

                // At most one tail runs: the generic popup for unknown codes or invalid responses,
                // or the error label for the cannot-play group. Success needs neither.
                if (bGenericError) {
                    ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
                }
                else if (bNotPlay) {
                    SetLblError(errorMessageCode);
                }
            });
        }
        else {
            // Offline: no request is sent, but the settings callback still runs, and the popup
            // uses the network code with the HttpError type.
            if (turnOffBtSettingCallback != null) {
                turnOffBtSettingCallback();
            }
            errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
            errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;
            ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
        }
    }

    private void DoPlaySlot(int userId) {
        int errorMessageCode = -1;
        ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;

        if (ServiceInput.IsInternetReachability()) {
            bool bGenericError = true;
            bool bNotPlay = false;
            bool bSettingError = false;

            // The spin sound starts and the global loading indicator shows before the request.
            // Each error branch below turns the sound off again.
            MusicManagerScript.instance.PlaySoundLoop(MusicManagerScript.instance.SLOT_SPIN);
            PanelLoadingScript.Instance.ShowIndicator(true);
            NorvoTorService.instance.DoPlaySlot(userId, (WWWResponse response) => {
                PanelLoadingScript.Instance.ShowIndicator(false);

                if (response.IsResponseValid()) {
                    SlotDoPlayResponse slotDoPlayResponse = WWWResponse.DeserializeResponse<SlotDoPlayResponse>(response.text);

                    if (slotDoPlayResponse.success) {
                        bGenericError = false;
                        // Descriptions are kept for WinningEventPopup, which runs later from the
                        // machine's winning event.
                        descriptions = slotDoPlayResponse.data[0].descriptions;
                        // Only inside the stop callback, after the reels have stopped, is the
                        // cached score replaced with the reply's score and are the back and info
                        // buttons shown again.
                        if (slotDoPlayResponse.data[0].won) {
                            slotMachineScript.StopScrollWin(() => {
                                NorvoTorCache.instance.UserScore = slotDoPlayResponse.data[0].userScore;
                                ShowOrHideBtBack(true);
                                ShowOrHideBtInfo(true);
                            });
                        }
                        else {
                            slotMachineScript.StopScrollLose(() => {
                                NorvoTorCache.instance.UserScore = slotDoPlayResponse.data[0].userScore;

                                ShowOrHideBtBack(true);
                                ShowOrHideBtInfo(true);
                            });
                        }
                    }
                    else if (slotDoPlayResponse.errorMessageCode == ERROR_CODE_DISABLED_USER ||
                             slotDoPlayResponse.errorMessageCode == ERROR_CODE_NO_POINTS ||
                             slotDoPlayResponse.errorMessageCode == ERROR_CODE_NO_CONTEST) {
                        // Cannot-play group: CanOrCantPlay(false) sets Error at once, and the tail
                        // below stops the reels and shows the label.
                        bGenericError = false;
                        bNotPlay = true;
                        CanOrCantPlay(false);
                        errorMessageCode = slotDoPlayResponse.errorMessageCode;
                    }
                    else if (slotDoPlayResponse.errorMessageCode == ERROR_CODE_CONTEST_SETTING_ERROR ||
                             slotDoPlayResponse.errorMessageCode == ERROR_CODE_CONTEST_NOT_AVAILABLE) {
                        // Setting errors leave the machine state alone here;
                        // StopScrollStopImmediatly sets Error itself when the reels stop, and the
                        // tail shows a popup as well as the label.
                        errorMessageCode = slotDoPlayResponse.errorMessageCode;
                        bGenericError = false;
                        bSettingError = true;
                    }
                    else {
                        errorMessageCode = slotDoPlayResponse.errorMessageCode;
                    }
                }
                else {
                    errorMessageCode = (int)response.httpStatus;
                }

                // The generic branch only shows the popup and silences the loop. The other two
                // bring back the back and info buttons that InsertMoneyInSlot hid, and stop the
                // reels.
                if (bGenericError) {
                    ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, true);
                    MusicManagerScript.instance.PlaySoundLoop(MusicManagerScript.instance.NONE);
                }
                else if (bNotPlay) {
                    ShowOrHideBtBack(true);
                    ShowOrHideBtInfo(true);
                    SetLblError(errorMessageCode);
                    slotMachineScript.StopScrollStopImmediatly();
                    MusicManagerScript.instance.PlaySoundLoop(MusicManagerScript.instance.NONE);
                }
                else if (bSettingError) {
                    ShowOrHideBtBack(true);
                    ShowOrHideBtInfo(true);
                    SetLblError(errorMessageCode);
                    ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
                    slotMachineScript.StopScrollStopImmediatly();
                    MusicManagerScript.instance.PlaySoundLoop(MusicManagerScript.instance.NONE);
                }
            });
        }
        else {
            // Offline: nothing is sent and no sound has started; the popup uses the network code
            // and the HttpError type.
            errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
            errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;
            ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, true);
        }
    }

    private void CanOrCantPlay(bool play) {
        // Switches between the playable view (points and cost labels, machine Idle) and the error
        // view (error label, machine Error). SetState raises the status event even when the state
        // is unchanged.
        lblError.gameObject.SetActive(!play);
        spPoints.SetActive(play);
        lblEachGame.gameObject.SetActive(play);
        if (play) {
            slotMachineScript.SetState(SlotMachineScript.StateMachineEnum.Idle);
        }
        else {
            slotMachineScript.SetState(SlotMachineScript.StateMachineEnum.Error);
        }
    }

    private void RefreshUIPoints() {
        lblPoints.text = ServiceInput.SetLengthToNumber(NorvoTorCache.instance.UserScore.points);
    }

    private void RefreshUIEachGameWorth(SlotCanPlayResponse slotCanPlayResponse) {
        // With no data the cost label is hidden and eachGameWorth keeps its previous value.
        // Example: a slotCost of 50 sets eachGameWorth to 50 and shows "50".
        if (slotCanPlayResponse.data.Length > 0) {
            lblEachGame.gameObject.SetActive(true);
            eachGameWorth = slotCanPlayResponse.data[0].slotCost;
            lblCost.text = eachGameWorth.ToString();
        }
        else {
            lblEachGame.gameObject.SetActive(false);
        }
    }

    private void SetLblError(int errorMessageCode) {
        // Builds a localisation key from the code, e.g. 133 gives "error_133". Each code that can
        // reach here needs a matching entry. The field is set before the label is turned on, and
        // applied at once for a label already on (CanPlaySlot opens the panel before this).
        string field = string.Format("error_{0}", errorMessageCode);
        lblError.ChangeField(lblError.page, field);
        lblError.gameObject.SetActive(true);
        spPoints.SetActive(false);
        lblEachGame.gameObject.SetActive(false);
    }

    public void WinningEventPopup() {
        MusicManagerScript.instance.PlaySoundLoop(MusicManagerScript.instance.NONE);
        PopUpManagerScript.instance.popupWinInstantWinScript.SetLabelMessage(descriptions);
        PopUpManagerScript.instance.ShowPopUpWinInstantWin();
    }

    public void LoseEventPopup() {
        MusicManagerScript.instance.PlaySoundLoop(MusicManagerScript.instance.NONE);
        PopUpManagerScript.instance.ShowPopUpLoseInstantWin();
    }

    public void TogglePopup() {
        panelAnchorButton.AnimateAnchorToggle();
    }

    private void ShowLoadingIndicator(bool showLoading) {
        panelHome.ShowLoadingIndicator(showLoading);
    }

    public void ShowOrHideBtBack(bool show) {
        // Re-enables the button component before changing visibility, so a button disabled
        // elsewhere is clickable again when shown.
        btBack.enabled = true;
        btBack.gameObject.SetActive(show);
    }

    public void OnReloadMessage(object parameter) {
        // Replays only while the panel is active in the hierarchy; otherwise the message is
        // ignored.
        if (gameObject.activeInHierarchy) {
            int userId = NorvoTorCache.instance.User.id;
            DoPlaySlot(userId);
        }
    }

    public void ShowOrHideBtInfo(bool show) {
        btInfo.enabled = true;
        btInfo.gameObject.SetActive(show);
    }

    public void PressBtBackAndroid()
    {
        // When allowed, hands this panel to the back manager and toggles the anchor animation.
        if (IsPossibleUseBackAndroid()) {
            BackAndroidManagerScript.instance.TurnOnOffButtons(gameObject);
            TogglePopup();
        }
    }

    private bool IsPossibleUseBackAndroid()
    {
        // Back works only when the panel is active with its anchor animation finished and the back
        // button is showing, which is not the case during a spin. The info panel, the voucher
        // request panel and the popup overlay must all be inactive.
        return gameObject.activeInHierarchy &&
        gameObject.GetComponent<PanelAnchor>().IsAnimationComplete() &&
        !panelInfoInstantWin.gameObject.activeInHierarchy &&
        btBack.gameObject.activeInHierarchy &&
        !panelRequestVoucher.activeInHierarchy &&
        !panelPopUpOverlay.activeInHierarchy;
    }
}
