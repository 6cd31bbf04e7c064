/*
 * A popup that shows how many tdollars a user score holds, using a localized format string, and
 * opens or closes through its PanelAnchor animation. Its retry button broadcasts a message and
 * then asks the popup manager to close it.
 */
using UnityEngine;

public class PopUpEarnedTDollarsScript : MonoBehaviour, PopUpInterface {

	public const string ON_ANSWER_RETRY_CLICK_MESSAGE = "OnAnswerRetryClickMessage";

	[Header ("Life Prefab")]
	public UILabel lblInfoEarnTdollars;

	private PanelAnchor panelAnchor;
	private UserScore userScore;
	/// <summary>
	/// Tracks which branch TogglePopup takes; it flips after every call.
	/// </summary>
	private bool isOpen;
	
	void Awake()
	{
		panelAnchor = GetComponent<PanelAnchor> ();
	}

	/// <summary>
	/// Must be called before RefreshUI, because the label reads userScore.tdollars.
	/// </summary>
	public void UserScoreMessage(UserScore userScore)
	{
		this.userScore = userScore;
		RefreshUI ();
	}

	public void RefreshUI()
	{
		RefreshLblEarnTDollars ();
	}

	private void RefreshLblEarnTDollars()
	{
		lblInfoEarnTdollars.text = string.Format(LanguageLoader.instance.GetWordByPageField("pagePopUp", "refillTDollars"), userScore.tdollars);
	}

	void Update()
	{
	}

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

	#region User action

	public void DoClosePopUp()
	{
		PopUpManagerScript.instance.ClosePopUp();
	}
	#endregion

	public void ResetAnchorToDefaultPopUp()
	{
		// verify if panel anchor is not null
		if(panelAnchor != null)
		{
			panelAnchor.ResetToDefault();
			panelAnchor.StartAnchors();
			gameObject.SetActive (false);
		}
	}

	public void OnRetryClick()
	{
		NorvoTorCache.instance.SendBrodcastAllMessage (ON_ANSWER_RETRY_CLICK_MESSAGE, null);
		DoClosePopUp();
	}

	public void PressBtBackAndroid()
	{
		// Acts only when the popup is visible and its anchor animation has finished, so a back
		// press during the animation is ignored.
		if(gameObject.activeInHierarchy && gameObject.GetComponent<PanelAnchor>().IsAnimationComplete())
		{
			BackAndroidManagerScript.instance.TurnOnOffButtons(gameObject);
			DoClosePopUp();
		}
	}
}
