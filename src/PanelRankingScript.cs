/*
 * Shows daily, weekly or monthly rankings, taken from the first element of rankingArray, in an
 * NGUI grid. DoGetRanking fetches rankings for the cached user, stores them and opens the panel,
 * or shows an error popup. The tab methods then call SetRanking, which rebuilds the grid from that
 * period's podium and highlights the row matching the cached username. When the user is not on the
 * podium, it adds a separate row from userPosition. The chosen tab gets the enable colours and the
 * others the disable colours. currentTypeRanking prevents rebuilding the tab already shown, and
 * CleanMemory resets it so the next selection rebuilds.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class PanelRankingScript : MonoBehaviour {
	
	/// <summary>
	/// The strings serve both as the current-tab marker and as the type handed to each ranking row.
	/// </summary>
	public struct TypeRanking {
		public const string daily = "DAILY";
		public const string weekly = "WEEKLY";
		public const string monthly = "MONTHLY";
	}

	public GameObject panelPopUpOverlay;

	[Header("Component")]
	public UIGrid grid;
	
	[Header("List Prefab")]
	public GameObject itemRankingDaily;
	public GameObject itemRankingWeekly;
	public GameObject itemRankingMonthly;

	[HideInInspector]
	public Ranking[] rankingArray;
	
	[Header("Button Ranking")]
	public UIButton buttonRankingDaily;
	public UIButton buttonRankingWeekly;
	public UIButton buttonRankingMonthly;

	[Header("Lbl Ranking")]
	public UILabel labelRankingDaily;
	public UILabel labelRankingWeekly;
	public UILabel labelRankingMonthly;

	[Header("Color Button")]
	public Color colorEnableButton;
	public Color colorDisableButton;

	[Header("Color Label")]
	public Color colorEnableLabel;
	public Color colorDisableLabel;
	
	bool isUser;
	bool isInRanking;
	string currentTypeRanking;
	bool isUserFound;
	bool isOpen;
	PanelStackButtonScript panelStackButton;

	void Awake() {
		panelStackButton = GetComponent<PanelStackButtonScript>(); 
	}

	public void SetRankingDaily() {
		if (currentTypeRanking != TypeRanking.daily)
			SetRanking(TypeRanking.daily,itemRankingDaily);
	}
	
	public void SetRankingWeekly() {
		if (currentTypeRanking != TypeRanking.weekly)
			SetRanking(TypeRanking.weekly,itemRankingWeekly);
	}
	
	public void SetRankingMonthly() {
		if (currentTypeRanking != TypeRanking.monthly)
			SetRanking(TypeRanking.monthly,itemRankingMonthly);
	}
	
	void SetRanking(string typeRanking, GameObject prefabRanking) {
		currentTypeRanking = typeRanking;

		// Removes all current rows before building. Destroy takes effect later in the frame, which
		// is why the reposition below is deferred.
		List<Transform> childList = grid.GetChildList();
		foreach (Transform child in childList) {
			Destroy (child.gameObject);
		}
		grid.GetChildList().Clear();

		// Only the first ranking entry is read, so the array needs at least one element by this
		// point.
		Ranking ranking = rankingArray[0];

		// Defaults to daily, so a type matching no case still yields a podium.
		Podium podiumModel = ranking.daily;
		switch(typeRanking) {
		case TypeRanking.daily:
			podiumModel = ranking.daily;
			break;
		case TypeRanking.weekly:
			podiumModel = ranking.weekly;
			break;
		case TypeRanking.monthly:
			podiumModel = ranking.monthly;
			break;
		}
		// Tells each row whether it is a podium row with a cup (true) or the extra row for the
		// user (false).
		isInRanking = true;
		isUserFound = false;
		
		for(int i = 0;i < podiumModel.podium.Length;i++) {
			isUser = false;
			GameObject itemRanking = NGUITools.AddChild(grid.gameObject,prefabRanking);
			itemRanking.SetActive(true);
			// Compares each podium username with the cached user's, so podium usernames are
			// expected to be non-null here.
			if (podiumModel.podium[i].username.Equals(NorvoTorCache.instance.User.username)) {
				isUser = true;
				isUserFound = true;
			}
			PopulateBoxRankingScript boxRankingModel = itemRanking.GetComponent<PopulateBoxRankingScript>();
			boxRankingModel.PopulateBoxRanking(podiumModel.podium[i],typeRanking,isInRanking,isUser);
		}

		isInRanking = false;
		// When the user is not among the podium rows, a final highlighted row is added from
		// userPosition. For example, a 10-row podium without the user gives 11 rows.
		if (!isUserFound) {
			GameObject itemRanking = NGUITools.AddChild(grid.gameObject,prefabRanking);
			itemRanking.SetActive(true);
			PopulateBoxRankingScript boxRankingModel = itemRanking.GetComponent<PopulateBoxRankingScript>();
			boxRankingModel.PopulateBoxRanking(podiumModel.userPosition,typeRanking,isInRanking,!isUserFound);
		}
		SetColorButtonRanking(typeRanking);
		// Waits one frame's delta, then the coroutine waits for end of frame before repositioning,
		// by which time the destroyed rows are gone.
		Invoke("StartRepositionCoroutine", Time.deltaTime);
	}

	void StartRepositionCoroutine() {
		StartCoroutine(RepositionGridAndScrollView());
	}

	IEnumerator RepositionGridAndScrollView() {
		yield return new WaitForEndOfFrame();
		grid.Reposition();
	}
	
	public void CleanMemory() {
		currentTypeRanking = null;
	}
	
	/// <summary>
	/// Each case lights exactly one tab. A type matching no case leaves the colours unchanged.
	/// </summary>
	void SetColorButtonRanking(string typeRanking) {
		switch(typeRanking) {
		case TypeRanking.daily:
			SetColorButtonRanking(colorEnableButton,colorDisableButton,colorDisableButton);
			SetColorLabelRanking(colorEnableLabel,colorDisableLabel,colorDisableLabel);
			break;
		case TypeRanking.weekly:
			SetColorButtonRanking(colorDisableButton,colorEnableButton,colorDisableButton);
			SetColorLabelRanking(colorDisableLabel,colorEnableLabel,colorDisableLabel);
			break;
		case TypeRanking.monthly:
			SetColorButtonRanking(colorDisableButton,colorDisableButton,colorEnableButton);
			SetColorLabelRanking(colorDisableLabel,colorDisableLabel,colorEnableLabel);
			break;
		}
	}
	
	void SetColorButtonRanking(Color colorButtonDaily, Color colorButtonWeekly, Color colorButtonMonthly) {
		buttonRankingDaily.defaultColor = colorButtonDaily;
		buttonRankingWeekly.defaultColor = colorButtonWeekly;
		buttonRankingMonthly.defaultColor = colorButtonMonthly;
	}
	
	void SetColorLabelRanking(Color colorLabelDaily, Color colorLabelWeekly, Color colorLabelMonthly) {
		labelRankingDaily.color = colorLabelDaily;
		labelRankingWeekly.color = colorLabelWeekly;
		labelRankingMonthly.color = colorLabelMonthly;
	}

	public void TogglePanel() {
		if (!isOpen)
			panelStackButton.AddToStack();
		else
			panelStackButton.panelStack.RemoveFromStack();
		isOpen = !isOpen;
	}
		
	/// <summary>
	/// The optional callback runs once the request finishes, on success or failure, or immediately
	/// when offline.
	/// </summary>
	public void DoGetRanking(UnityEngine.Events.UnityAction turnOffBtSettingCallback) {
		int errorMessageCode = -1;
		ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;
		if (ServiceInput.IsInternetReachability()) {
			PanelLoadingScript.Instance.ShowIndicator(true);
			User user = NorvoTorCache.instance.User;
			int user_id = user.id;
			NorvoTorService.instance.DoGetRanking(user_id, delegate(WWWResponse response) {
				if (turnOffBtSettingCallback != null)
					turnOffBtSettingCallback();
				PanelLoadingScript.Instance.ShowIndicator(false);
				bool isErrorResponse = true;
				if (response.IsResponseValid()) {
					RankingResponse rankingResponse = WWWResponse.DeserializeResponse<RankingResponse>(response.text);
					if (rankingResponse.success) {
						// Stores the data and opens the panel, but builds no grid; the tab methods
						// build it from rankingArray.
						rankingArray = rankingResponse.data;
						TogglePanel();
						isErrorResponse = false;
					} else
						errorMessageCode = rankingResponse.errorMessageCode;
				} else
					errorMessageCode = (int)response.httpStatus;
				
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

	public void PressBtBackAndroid() {
		if (gameObject.activeInHierarchy) {
			if (gameObject.GetComponent<PanelAnchor>().IsAnimationComplete() && !panelPopUpOverlay.activeInHierarchy) {
				BackAndroidManagerScript.instance.TurnOnOffButtons(gameObject);
				// Like the other panels, back is ignored mid-animation or while an overlay popup
				// is shown.
				TogglePanel();
			}
		}
	}
}
