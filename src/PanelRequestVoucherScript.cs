/*
 * Lists the user's contest vouchers in a centring NGUI grid and requests the voucher in the
 * centre. DoGetContestVoucher fetches the vouchers, fills the grid and opens the panel.
 * OnClickSendRequest reads the id of the centred item, and DoRequestVoucher sends it, stores the
 * returned user score and shows an info popup whose button closes this panel and the popup.
 * Closing through TogglePoUp also empties the grid. The animation callbacks hide the panel behind
 * this one once it is open and show it again as it closes.
 */
using UnityEngine;

public class PanelRequestVoucherScript : MonoBehaviour {
	
	[Header("Component")]
	public GameObject itemVoucherPrefab;
	public GameObject itemNoVoucherPrefab;
	public UIGrid grid;
	public UIButton btSend;
	public UIScrollView scrollView;
	
	[Header("Configuration Panel")]
	public PanelHomeScript panelHome;
	public GameObject panelDashboard;
	public GameObject panelPopUpOverlay;

	bool isOpen;
	PanelAnchorButtonScript panelAnchorButton;
	bool animationComplete;
	/// <summary>
	/// Set after the grid changes; the next Update repositions the grid and scroll view once, then
	/// clears it.
	/// </summary>
	bool WaitEndOfFrame;
	UICenterOnChild centerOnChild;
	
	void Awake() {
		panelAnchorButton = GetComponent<PanelAnchorButtonScript>();
		centerOnChild = grid.GetComponent<UICenterOnChild>();
	}
	
	void Update() {
		if (WaitEndOfFrame) {
			RepositionScrollAndGrid();
			WaitEndOfFrame = false;
		}
	}
	
	/// <summary>
	/// Both branches play the anchor animation, but only closing also empties the grid.
	/// </summary>
	public void TogglePoUp() {
		if (!isOpen) {
			panelAnchorButton.AnimateAnchorToggle();
		} else {
			panelAnchorButton.AnimateAnchorToggle();
			ClearGrid();
		}
		isOpen = !isOpen;
	}

	public void DoGetContestVoucher(UnityEngine.Events.UnityAction turnOffBtSettingCallback) {
		int errorMessageCode = -1;
		ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;
		if (ServiceInput.IsInternetReachability()) {
			ShowLoadingIndicator(true);
			User user = NorvoTorCache.instance.User;
			int user_id = user.id;
			NorvoTorService.instance.DoGetContestVoucher(user_id, delegate(WWWResponse response) {
				if (turnOffBtSettingCallback != null)
					turnOffBtSettingCallback();
				ShowLoadingIndicator(false);
				bool isErrorResponse = true;
				if (response.IsResponseValid()) {
					UserContestVoucher userContestVoucher = WWWResponse.DeserializeResponse<UserContestVoucher>(response.text);
					if (userContestVoucher.success) {
						isErrorResponse = false;
						PopulatePanelVoucher(userContestVoucher.data);
						// The grid is filled before the panel opens, so the items are in place
						// when the animation starts.
						TogglePoUp();		
					} else
						errorMessageCode = userContestVoucher.errorMessageCode;
				} else
					errorMessageCode = (int) response.httpStatus;
				
				if (isErrorResponse)
					ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode);
			});
		} else {

			if (turnOffBtSettingCallback != null)
				turnOffBtSettingCallback();

			errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
			errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;
			ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode);
		}
	}
	
	void PopulatePanelVoucher(ContestVoucher[] contestVouchers) {
		// Centring stays off while items are added and until AnimationComplete turns it back on
		// after the panel has opened.
		centerOnChild.enabled = false;
		// With no vouchers, one placeholder item is shown and the send button is hidden, so
		// nothing can be requested. Otherwise there is one item per voucher.
		if (contestVouchers.Length == 0) {
			GameObject itemNoVoucher = NGUITools.AddChild(grid.gameObject, itemNoVoucherPrefab);
			itemNoVoucher.SetActive(true);
			btSend.gameObject.SetActive(false);
		} else {
			btSend.gameObject.SetActive(true);
			foreach (ContestVoucher contestVoucher in contestVouchers) {
				GameObject itemVoucher = NGUITools.AddChild(grid.gameObject, itemVoucherPrefab);
				itemVoucher.SetActive(true);
				ItemVoucherScript itemVoucherModel = itemVoucher.GetComponent<ItemVoucherScript>();
				itemVoucherModel.PopulateVoucher(contestVoucher.id,contestVoucher.voucherValue);
			}
		}
		WaitEndOfFrame = true;
	}
	
	void RepositionScrollAndGrid() {
		grid.Reposition();
		scrollView.ResetPosition();
	}
	
	void ClearGrid() {
		ServiceInput.DestroyChildGrid(grid);
		WaitEndOfFrame = true;
	}
	
	void DoRequestVoucher(int contestVoucherId) {
		int errorMessageCode = -1;
		ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;
		if (ServiceInput.IsInternetReachability()) {
			PanelLoadingScript.Instance.ShowIndicator(true);
			User user = NorvoTorCache.instance.User;
			int user_id = user.id;
			NorvoTorService.instance.DoRequestVoucher(user_id, contestVoucherId, delegate(WWWResponse response) {
				PanelLoadingScript.Instance.ShowIndicator(false);
				bool isErrorResponse = true;
				if (response.IsResponseValid()) {
					UserScoreResponse userScoreResponse = WWWResponse.DeserializeResponse<UserScoreResponse>(response.text);
					if (userScoreResponse.success) {
						isErrorResponse = false;
						// Only the first value in data is stored as the user score.
						NorvoTorCache.instance.UserScore = userScoreResponse.data[0];
						// Earlier listeners on the shared popup are removed, so its button now
						// only closes this panel and then the popup itself.
						PopUpManagerScript.instance.popupInfo.RemoveAllListerner();
						PopUpManagerScript.instance.popupInfo.AddListener(delegate(string eventType) {
							TogglePoUp();
							PopUpManagerScript.instance.popupInfo.TogglePopup();
						});
						PopUpManagerScript.instance.popupInfo.PopulatePopUpInfoAndToggle("common","send_email");
					} else
						errorMessageCode = userScoreResponse.errorMessageCode;
				} else
					errorMessageCode = (int)response.httpStatus;
				
				if (isErrorResponse)
					ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode);
			});
		} else {
			errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
			errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;
			ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode);
		}
	}
	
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
		// Centring is re-enabled now that the panel is fully open and its items are laid out.
		centerOnChild.enabled = true;
		animationComplete = true;
		if (panelDashboard.activeInHierarchy)
			panelDashboard.SetActive(false);
		else
			panelHome.gameObject.SetActive(false);
	}
	
	public void AnimationReverseComplete() {
		// Clearing the flag makes the next AnimationStart take the opening branch again.
		animationComplete = false;
		gameObject.SetActive(false);
	}

	public void OnClickSendRequest() {
		// The voucher sent is whichever item UICenterOnChild currently has centred; that item must
		// carry ItemVoucherScript.
		GameObject centerObject = centerOnChild.centeredObject;
		int contestVoucherId = centerObject.GetComponent<ItemVoucherScript>().GetIdvoucher();
		DoRequestVoucher(contestVoucherId);
	}

	void ShowLoadingIndicator(bool showLoading) {
		PanelLoadingScript.Instance.ShowIndicator(showLoading);
	}

	public void PressBtBackAndroid() {
		if (gameObject.activeInHierarchy) {
			if (gameObject.GetComponent<PanelAnchor>().IsAnimationComplete() && !panelPopUpOverlay.activeInHierarchy) {
				BackAndroidManagerScript.instance.TurnOnOffButtons(gameObject);
				// Back is ignored mid-animation or while an overlay popup is shown.
				TogglePoUp();
			}
		}
	}
}
