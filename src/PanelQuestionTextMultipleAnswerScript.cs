/*
 * Runs a text question whose answers are either single-choice buttons or checkboxes confirmed by a
 * separate button. The mode depends on whether the item type equals TEXT_MULTIPLE_TEXT. RefreshUI
 * calls RefreshAnswers, which builds the buttons into btAnswerList and shows or hides the confirm
 * button. In single mode, a click arrives as AnswerMessage. In checkbox mode, AnswerConfirmMessage
 * posts every checked answer together and remembers which buttons were checked. On a retry with
 * help enabled, RefreshListBtAnswer compares those buttons with the cached right answer ids.
 * Matches are locked in green, and the rest are destroyed and dropped from btAnswerList.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelQuestionTextMultipleAnswerScript : AbstractPanelQuestion
{
	public GameObject btAnswerSingle;
	public GameObject btAnswerCheck;
	public GameObject btConfirm;	
	public UIGrid gridAnswers;
	public UITexture backgroundImage;
	public GameObject spHandScroll;	
	/// <summary>
	/// An item type equal to this string selects single-choice buttons; any other type selects
	/// checkboxes.
	/// </summary>
	public const string TEXT_MULTIPLE_TEXT = "tour_item_type.text_multiple_text";
	/// <summary>
	/// Rebuilt only when the grid is first filled, and shrunk by RefreshListBtAnswer on a retry.
	/// </summary>
	public List<BtAnswerScript> btAnswerList;
	
	[Header("TextMultipleAnswer")]
	public float delayHandSec = 7;

	private bool isAlreadyScroll;
	/// <summary>
	/// Holds the buttons checked at the last confirm. RefreshListBtAnswer reads them and clears the
	/// list afterwards.
	/// </summary>
	private List<BtAnswerScript> TourItemAnswerChecked = new List<BtAnswerScript>();
	/// <summary>
	/// AnswerCheckedWrong and AnswerCheckedRight are scratch lists that are emptied and refilled on
	/// each retry evaluation.
	/// </summary>
	private List<BtAnswerScript> AnswerCheckedWrong = new List<BtAnswerScript>();
	private List<BtAnswerScript> AnswerCheckedRight = new List<BtAnswerScript>();

	protected override void Awake ()
	{
		base.Awake ();
		btAnswerSingle.SetActive (false);
		btAnswerCheck.SetActive (false);
		spHandScroll.SetActive (false);
		isAlreadyScroll = false;
	}

	public override void StartQuestionMessage ()
	{
		base.StartQuestionMessage ();
		// There is no image to wait for here, so the timer starts as soon as the question starts.
		StartTimer();
	}

	protected override bool RefreshUI()
	{
		bool	RetVal = false;

		if (!base.RefreshUI())
		{
			return RetVal;
		}

		TourItem		tourItem = NorvoTorCache.instance.CurrentTourItem;
		TourPopulate tourPopulate = NorvoTorCache.instance.CurrentTourPopulate;
		if (tourItem != null)
		{
			RefreshAnswers(tourItem);
			if(tourPopulate.IsTourBackgroudLoaded)
			{
				backgroundImage.mainTexture = tourPopulate.GetBackgroundTexture();
			}
			RetVal = true;
		}
		return RetVal;
	}	
	
	public void OnPanelAnimationInComplete()
	{
	}
	
	protected override void FillFieldsQuestion(TourItem tourItem)
	{
		base.FillFieldsQuestion (tourItem);
	}
	
	private void	InstantiateAnswers(TourItem tourItem,bool isSingle)
	{
		// Buttons are built only into an empty grid, so buttons removed on a retry stay removed
		// across later refreshes.
		if (gridAnswers.GetChildList().Count == 0) {
			
			ServiceInput.DestroyChildGrid(gridAnswers);
			GameObject btAnswerToInstantiate = isSingle ? btAnswerSingle : btAnswerCheck;
			btAnswerList = new List<BtAnswerScript>();

			for (int i = 0; i < tourItem.tourItemAnswerList.Length; i++) {
				GameObject item =  NGUITools.AddChild (gridAnswers.gameObject,btAnswerToInstantiate);
				item.SetActive (true);
				
				BtAnswerScript btAnswerScript = item.GetComponent<BtAnswerScript>();
				btAnswerList.Add(btAnswerScript);
				btAnswerScript.GameObjectToNotify = gameObject;
				btAnswerScript.TourItemAnswer = tourItem.tourItemAnswerList[i];
				btAnswerScript.TourItemAnswerIndex = i;
				btAnswerScript.RefreshUI();
			}
			gridAnswers.Reposition();
		}
		// The scroll hint appears only for more than 4 buttons, and at most once.
		if (gridAnswers.GetChildList ().Count > 4 && !isAlreadyScroll) {
			isAlreadyScroll = true;
			spHandScroll.SetActive (true);
			Invoke ("SwitchOffHandScroll", delayHandSec);
		}
	}
	private void SwitchOffHandScroll()
	{
		spHandScroll.SetActive (false);
	}
	public void AnswerMessage(TourItemAnswer tourItemAswer)
	{
		timeScript.StopTimer();
		DoPostTourItemAnswer(tourItemAswer,false);
		MusicManagerScript.instance.PlaySoundLoop(MusicManagerScript.instance.NONE);
	}

	private bool IsSingleResponse(TourItem tourItem)
	{
		// This is an exact string comparison, so any other type value gives checkbox mode.
		return tourItem.type.Equals(TEXT_MULTIPLE_TEXT);
	}

	private void RefreshAnswers(TourItem tourItem)
	{
		bool isSingle = IsSingleResponse(tourItem);
		InstantiateAnswers(tourItem,isSingle);
		ShowConfirmButton(isSingle);
	}

	private void ShowConfirmButton(bool isSingle)
	{
		btConfirm.GetComponent<BtConfirmAnswerScript>().GameObjectToNotify = gameObject;
		// The confirm button is hidden for single-choice answers and shown for checkboxes.
		btConfirm.SetActive(!isSingle);
	}

	public void AnswerConfirmMessage()
	{
		timeScript.StopTimer();
		MusicManagerScript.instance.PlaySoundLoop(MusicManagerScript.instance.NONE);
		// Buttons are walked in grid order. For example, if A, B and C are shown and A and C are
		// checked, answers [A, C] are posted and A and C are remembered. If nothing is checked, an
		// empty list is posted.
		List<TourItemAnswer> answerList = new List<TourItemAnswer> ();
		TourItemAnswerChecked.Clear ();
		foreach (BtAnswerScript ba in btAnswerList) {
			if(ba.Checked)
			{
				answerList.Add(ba.TourItemAnswer);
				TourItemAnswerChecked.Add(ba);
			}
		}
		DoPostTourItemAnswer(answerList,false);
	} 


	public override bool OnAnswerRetryClickMessage(object parameter)
	{
		// The evaluation runs only when the panel is active and both help flags are true, and it
		// runs before the base retry handling.
		if (gameObject.activeInHierarchy && NorvoTorService.instance.QUESTION_RECIPE_HELPER && NorvoTorCache.instance.helpValid) {
			RefreshListBtAnswer ();
		}
		return base.OnAnswerRetryClickMessage (parameter);
	}
	private void RefreshListBtAnswer()
	{
		AnswerCheckedRight.Clear ();
		AnswerCheckedWrong.Clear ();
		// For each right id, only the first checked button with that id is marked right. For
		// example, checked ids {2, 5} against right ids {5, 7} mark 5 green and 2 wrong, and 7
		// matches nothing.
		if (NorvoTorCache.instance.RightAnswerList.Length > 0) {
			foreach (int rightAnswerId in NorvoTorCache.instance.RightAnswerList) {
				bool isRightAnswer = false;
				foreach (BtAnswerScript ba in TourItemAnswerChecked) {	
					if (ba.TourItemAnswer.id == rightAnswerId && !isRightAnswer) {
						isRightAnswer = true;
						AnswerCheckedRight.Add (ba);
						SetButtonCorrect (ba);
					}
				}
			}
			foreach (BtAnswerScript ba in TourItemAnswerChecked) {	
				if (!AnswerCheckedRight.Contains(ba)) {
					AnswerCheckedWrong.Add(ba);
				}
			}
		} else if(TourItemAnswerChecked.Count > 0) {
			AnswerCheckedWrong.AddRange(TourItemAnswerChecked);
		}
		// Wrong buttons are destroyed and the grid repositioned. They are then removed from
		// btAnswerList, so later confirms and ResetAnchorBtAnswer skip them.
		SetButtonWrong (AnswerCheckedWrong);
		gridAnswers.Reposition ();
		RemoveBtAnswerToList (AnswerCheckedWrong);
		ResetAnchorBtAnswer ();
		// Cleared so that the next retry evaluates only the next confirm's choices.
		TourItemAnswerChecked.Clear ();
	}
	private void SetButtonCorrect(BtAnswerScript btAnswerCorrect)
	{
		// A correct button turns green and its button, toggle and label-button are all disabled,
		// so it no longer responds to clicks.
		btAnswerCorrect.toggle.activeSprite.color = Color.green;
		btAnswerCorrect.GetUIButton ().enabled = false;
		btAnswerCorrect.toggle.enabled = false;
		btAnswerCorrect.lblAnswer.GetComponent<UIButton> ().enabled = false;
	}
	private void SetButtonWrong(List<BtAnswerScript> listBtAnswerWrong)
	{
		foreach (BtAnswerScript bas in listBtAnswerWrong) {
			NGUITools.Destroy (bas.gameObject);
		}
	}
	private void RemoveBtAnswerToList(List<BtAnswerScript> listBtAnswerWrong)
	{
		// Walking the indices backwards keeps the indices not yet visited valid after an element
		// is removed. The break stops after one match per index.
		for (int i = btAnswerList.Count - 1; i >=0; i--) {
			foreach(BtAnswerScript bas in listBtAnswerWrong) {
				if(btAnswerList [i].Equals (bas)) {
					btAnswerList.Remove (bas);
					break;
				}
			}
		}
	}
	private void ResetAnchorBtAnswer()
	{
		// Each remaining button gets ResetAnchorBt after the wrong ones are removed.
		foreach (BtAnswerScript bas in btAnswerList) {
			bas.ResetAnchorBt();
		}
	}

	public override void	TimeElapsedMessage()
	{
		base.TimeElapsedMessage ();
		// The base handling runs first, then the looping sound is set to NONE.
		MusicManagerScript.instance.PlaySoundLoop(MusicManagerScript.instance.NONE);
	}
}
