/*
 * Runs a question panel that shows one image with a list of text answers. RefreshUI builds one
 * answer button per answer from a hidden template. The image is requested only once the panel's
 * entry animation has finished. The first ImageLoaded callback starts the timer, and a failed load
 * shows an error popup instead. AnswerMessage, OnReloadMessage and TimeElapsedMessage each run
 * after or around the base panel logic, and all three set the looping sound to NONE or reload the
 * image.
 */
using UnityEngine;


public class PanelQuestionImageMultipleTextScript : AbstractPanelQuestion
{
	public UILabel lblAuthor;	
	public UITexture backgroundImage;
	public ImageLoading tourItemImage;
	public UIGrid gridAnswers;
	public GameObject btAnswer;
	public GameObject spHandScroll;

	[Header("ImageMultipleText")]
	public float	delayHandSec = 7;

	/// <summary>
	/// Keeps the scroll hint to one showing, because RefreshUI can run InstantiateAnswers many
	/// times.
	/// </summary>
	private bool	isAlreadyScroll;
	/// <summary>
	/// Set by the first ImageLoaded call and never cleared in this class.
	/// </summary>
	private bool	isImageLoaded;

	protected override void Awake ()
	{
		base.Awake ();
		// The template is hidden so that only its instantiated copies appear in the grid.
		btAnswer.SetActive (false);
		spHandScroll.SetActive (false);
		isAlreadyScroll = false;
	}
	public void ImageLoaded()
	{
		// Only the first call starts the timer, so a later call, such as one after OnReloadMessage
		// requests the image again, does nothing.
		if(!isImageLoaded)
		{
			isImageLoaded = true;
			StartTimer();
		}
	}
	public void ImageNotLoaded(int imageId, int errorMessageCode,ServicePopUp.ErrorMessageType errorMessageCodeType)
	{
		// imageId is ignored; only the error code and type are passed on to the popup.
		ShowPopUpErrorImageNotLoaded(errorMessageCode,errorMessageCodeType);
	}
	private void ShowPopUpErrorImageNotLoaded(int errorMessageCode, ServicePopUp.ErrorMessageType errorMessageCodeType)
	{
		ServicePopUp.ShowPopUpError(errorMessageCodeType,errorMessageCode,true);
	}


	protected override bool RefreshUI()
	{
		// Returns false if the base refresh fails or there is no current tour item. The background
		// is assigned only if it has already loaded.
		bool	RetVal = false;

		if (!base.RefreshUI())
		{
			return RetVal;
		}

		TourItem		tourItem = NorvoTorCache.instance.CurrentTourItem;
		TourPopulate tourPopulate = NorvoTorCache.instance.CurrentTourPopulate;

		if (tourItem != null)
		{
			InstantiateAnswers (tourItem,tourPopulate.Tour);
			if (tourPopulate.IsTourBackgroudLoaded)
			{
				backgroundImage.mainTexture = tourPopulate.GetBackgroundTexture ();
			}
			RetVal = true;
		}
		return RetVal;
	}	
	
	public void OnPanelAnimationInComplete()
	{
		// Loading the image waits for the entry animation and is skipped while the panel is
		// inactive.
		if (gameObject.activeInHierarchy) {
			TourItem tourItem = NorvoTorCache.instance.CurrentTourItem;
			TourPopulate tourPopulate = NorvoTorCache.instance.CurrentTourPopulate;
			if (tourItem != null && tourPopulate != null) {
				tourItemImage.LoadImageWithId (tourItem.imageId.id);
			}
		}
	}
	
	protected override void FillFieldsQuestion(TourItem tourItem)
	{
		base.FillFieldsQuestion (tourItem);
		lblAuthor.text = tourItem.imageId.description;
	}
	
	private void InstantiateAnswers(TourItem tourItem,Tour tour)
	{
		// Buttons are built only when the grid is empty, so repeated refreshes keep the existing
		// buttons and do not duplicate them.
		if (gridAnswers.GetChildList().Count == 0) {		

			ServiceInput.DestroyChildGrid (gridAnswers);
			
			for (int i = 0; i < tourItem.tourItemAnswerList.Length; i++) {
				// The clone takes the template's inactive state, so it must be activated.
				GameObject item = NGUITools.AddChild (gridAnswers.gameObject, btAnswer);
				item.SetActive (true);
				
				BtAnswerScript btAnswerScript = item.GetComponent<BtAnswerScript> ();
				// Each button is given this panel as its target to notify, plus its answer and
				// that answer's index in tourItemAnswerList.
				btAnswerScript.GameObjectToNotify = gameObject;
				btAnswerScript.TourItemAnswer = tourItem.tourItemAnswerList [i];
				btAnswerScript.TourItemAnswerIndex = i;
				btAnswerScript.RefreshUI ();
			}
			gridAnswers.Reposition ();
		}
		// The hint appears only for more than 3 buttons. For example, 4 answers show it for
		// delayHandSec seconds, while 3 answers show nothing.
		if (gridAnswers.GetChildList ().Count > 3 && !isAlreadyScroll) {
			isAlreadyScroll = true;
			spHandScroll.SetActive (true);
			// Invoke looks the method up by its name string, so renaming SwitchOffHandScroll would
			// silently stop the hint from being hidden.
			Invoke ("SwitchOffHandScroll", delayHandSec);
		}
	}
	private void SwitchOffHandScroll()
	{
		spHandScroll.SetActive (false);
	}
	public void AnswerMessage(TourItemAnswer tourItemAswer)
	{
		// The timer is stopped and the looping sound is set to NONE before the single answer is
		// posted.
		timeScript.StopTimer();
		MusicManagerScript.instance.PlaySoundLoop(MusicManagerScript.instance.NONE);
		DoPostTourItemAnswer(tourItemAswer,false);
	}	

	public override bool OnReloadMessage(object parameter)
	{
		// Returns true only when the base accepts the reload and the panel is active. In that case
		// the item image is requested again.
		if(base.OnReloadMessage(parameter))
		{
			if(gameObject.activeInHierarchy)
			{
				GetImageAfterReload();
				return true;
			}
		}
		return false;
	}
	
	private void GetImageAfterReload() 
	{
			TourItem tourItem = NorvoTorCache.instance.CurrentTourItem;
			tourItemImage.LoadImageWithId(tourItem.imageId.id);
	}

	public override bool OnAnswerRetryClickMessage(object parameter)
	{
		return base.OnAnswerRetryClickMessage(parameter);
	}
	
	public override void	TimeElapsedMessage()
	{
		// The base handling runs first, then the looping sound is set to NONE.
		base.TimeElapsedMessage ();
		MusicManagerScript.instance.PlaySoundLoop(MusicManagerScript.instance.NONE);
	}

}
