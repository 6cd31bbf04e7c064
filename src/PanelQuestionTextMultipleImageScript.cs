/*
 * Runs a question panel whose answers are clickable images. One button is built per answer from a
 * hidden template. After the entry animation, each grid child loads the image of the answer at the
 * same index, and imageIds tracks each id as loaded or not. The timer starts once every tracked
 * image has reported success. Only the first failure in each loading round shows an error popup,
 * and OnReloadMessage begins a new round.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelQuestionTextMultipleImageScript : AbstractPanelQuestion
{
	public GameObject btAnswerImage;
	public UITexture backgroundImage;
	public UIGrid gridAnswers;
	public GameObject spHandScroll;

	[Header("TextMultipleImage")]
	public float delayHandSec = 7;

	private bool	isAlreadyScroll;

	/// <summary>
	/// Maps each requested image id to whether it has loaded. Two answers with the same image id
	/// share one entry.
	/// </summary>
	private Dictionary<int,bool> imageIds = new Dictionary<int, bool>();
	/// <summary>
	/// Allows one error popup per loading round; GetImagesAfterReload sets it back to true.
	/// </summary>
	private bool notLoaded = true;

	protected override void Awake ()
	{
		base.Awake ();
		btAnswerImage.SetActive (false);
		spHandScroll.SetActive (false);
		isAlreadyScroll = false;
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
			InstantiateAnswers(tourItem,tourPopulate.Tour);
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
		if (gameObject.activeInHierarchy) {
						TourItem tourItem = NorvoTorCache.instance.CurrentTourItem;
						TourPopulate tourPopulate = NorvoTorCache.instance.CurrentTourPopulate;
						LoadImages (tourItem, tourPopulate.Tour);
				}
	}
	
	private void InstantiateAnswers(TourItem tourItem,Tour tour)
	{
		if (gridAnswers.GetChildList().Count == 0) {
			ServiceInput.DestroyChildGrid (gridAnswers);
			for (int i = 0; i < tourItem.tourItemAnswerList.Length; i++) {
				GameObject item =  NGUITools.AddChild (gridAnswers.gameObject,btAnswerImage);
				item.SetActive (true);
				
				BtAnswerClickScript btAnswerScript = item.GetComponent<BtAnswerClickScript>();
				btAnswerScript.GameObjectToNotify = gameObject;
				btAnswerScript.TourItemAnswer = tourItem.tourItemAnswerList[i];
			}
			gridAnswers.Reposition ();
		}
		// The scroll hint appears only for more than 2 buttons, and at most once.
		if (gridAnswers.GetChildList ().Count > 2 && !isAlreadyScroll) {
			isAlreadyScroll = true;
			spHandScroll.SetActive (true);
			Invoke ("SwitchOffHandScroll", delayHandSec);
		}
	}
	private void SwitchOffHandScroll()
	{
		spHandScroll.SetActive (false);
	}

	private void LoadImages (TourItem tourItem, Tour tour)
	{
		// Child i is paired with answer i, so the grid must hold its children in creation order
		// and no more of them than there are answers.
		if (gridAnswers.GetChildList().Count > 0) {
						for (int i = 0; i < gridAnswers.GetChildList().Count; i++) {
								Transform child = gridAnswers.GetChild (i);
								ImageLoading imageLoading = child.GetComponent<ImageLoading>();
								int imageId = tourItem.tourItemAnswerList [i].imageId.id;
								imageLoading.LoadImageWithId (imageId);
								// Each id is marked as not loaded when requested, so
								// IsAllImagesLoaded waits for every id in the round.
								imageIds[imageId] = false;
						}
				}
	}

	public void CompleteImageLoading(int imageId,Texture2D texture)
	{
		// With ids 10 and 11 requested, the first success leaves 11 false and does not start the
		// timer; the second success starts it.
		imageIds [imageId] = true;
		if (IsAllImagesLoaded ()) {
						StartTimer ();
				}
	}

	public void NotCompleteImageLoading(int imageId,int errorMessageCode,ServicePopUp.ErrorMessageType errorMessageCodeType)
	{
		// The failed id stays false, so the timer cannot start from this round.
		imageIds [imageId] = false;
		if(notLoaded)
		{
			notLoaded = false;
			ShowPopUpErrorImageNotLoaded(errorMessageCode,errorMessageCodeType);
		}
	}
	private void ShowPopUpErrorImageNotLoaded(int errorMessageCode, ServicePopUp.ErrorMessageType errorMessageCodeType)
	{
		ServicePopUp.ShowPopUpError(errorMessageCodeType,errorMessageCode,true);
	}
	public bool IsAllImagesLoaded()
	{
		// This is an AND over every value, so an empty map counts as fully loaded.
		bool isLoaded = true;
		foreach(int key in imageIds.Keys)
		{
			isLoaded = isLoaded && imageIds[key];
		}
		return isLoaded;
	}

	public void AnswerMessage(TourItemAnswer tourItemAswer)
	{
		timeScript.StopTimer();
		DoPostTourItemAnswer(tourItemAswer,false);
		MusicManagerScript.instance.PlaySoundLoop(MusicManagerScript.instance.NONE);
	}

	public override bool OnReloadMessage(object parameter)
	{
		if(base.OnReloadMessage(parameter))
		{
			if(gameObject.activeInHierarchy)
			{
				GetImagesAfterReload();
				return true;
			}
		}
		return false;
	}
	
	private void GetImagesAfterReload() 
	{
		// Re-enables the popup so that a failure in the reloaded round is reported again.
		notLoaded = true;
		TourItem tourItem = NorvoTorCache.instance.CurrentTourItem;
		TourPopulate tourPopulate = NorvoTorCache.instance.CurrentTourPopulate;
		LoadImages (tourItem, tourPopulate.Tour);
	}
	
	public override bool OnAnswerRetryClickMessage(object parameter)
	{
		return base.OnAnswerRetryClickMessage(parameter);
	}

	public override void	TimeElapsedMessage()
	{
		base.TimeElapsedMessage ();
		// The base handling runs first, then the looping sound is set to NONE.
		MusicManagerScript.instance.PlaySoundLoop(MusicManagerScript.instance.NONE);
	}
}
