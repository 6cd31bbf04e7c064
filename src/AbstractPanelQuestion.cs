/*
 * Base behaviour for a question panel that fills its title, question text, number, timer, life
 * icons and banner from the cached current tour item, and sends answers through the inherited
 * sending methods. StartQuestionMessage and UserScoreMessage both call RefreshUI. RefreshUI keeps
 * the first tour item it sees and refreshes only while the cache still holds an item with that id.
 * Life icons are rebuilt one frame after the grid is cleared, through a flag that Update checks.
 * Every answer post needs the panel to be active and sendStatus to be NONE, and the time spent is
 * worked out from the timer bar.
 */
using UnityEngine;
using System.Timers;
using System;
using System.Collections.Generic;

public abstract class AbstractPanelQuestion : QuestionSendResponse {

	/// <summary>
	/// When true, RefreshUI returns false without touching the UI. Instantiated panels have it
	/// cleared through SetPrefab before StartQuestionMessage.
	/// </summary>
	public bool isPrefab;
	[Header("ADS")]
	public AdsEngineHelper adsEngineHelper;
	
	[Header("UI")]
	public UILabel tourTitle;
	public UILabel lblQuestion;
	public UILabel lblNumber;
	public GameObject RobotTime;
	public GameObject watchGameObject;
	public TimeScript timeScript;

	[Header("Grid")]
	public UIGrid gridLifes;
	protected UIWidget gridLifesWidget;

	[Header("Prefabs")]
	public GameObject planeLife;

	/// <summary>
	/// Set by FillTitleAndLives and cleared by the first Update that sees it, so the icons are
	/// built on the following frame.
	/// </summary>
	protected bool fillToursNextFrame;
	/// <summary>
	/// Limits banner requests to one per panel instance.
	/// </summary>
	protected bool bannerLoaded;

	/// <summary>
	/// Time parameter value that turns the timer off.
	/// </summary>
	public const string TIME_NULL = "0";
	public const string SPRITE_NAME_LIFE_ON = "domanda_vita_verde";

	/// <summary>
	/// The tour item this panel was first refreshed with. Later refreshes while the cache holds a
	/// different item id change nothing.
	/// </summary>
	TourItem questionTourItem;

	#region UNITY_LIFE_CYCLE

	protected virtual void Awake() {
	
		planeLife.SetActive (false);
		lblNumber.text = string.Empty;
	}

	/// <summary>
	/// Returns true only after every field was filled for the kept item. It returns false for
	/// prefabs, for an empty cache, and when the cache's current item id differs from the kept one.
	/// </summary>
	protected virtual bool RefreshUI () {

		bool isUIFullyUpdated = false;

		if (isPrefab)
			return isUIFullyUpdated;

        TourItem tourItem = NorvoTorCache.instance.CurrentTourItem;
		if (tourItem != null) {
			// The first non-null item is kept, so the id check below passes on the first call.
			if (questionTourItem == null) {
				questionTourItem = tourItem;
			}
            if (questionTourItem.id.Equals(tourItem.id))
            {
                gridLifesWidget = gridLifes.GetComponent<UIWidget>();

                RefreshTimer(tourItem);
                FillTitleAndLives();

                FillFieldsQuestion(tourItem);
                LoadBannerAds(tourItem);

                isUIFullyUpdated = true;
            }
		}
		return isUIFullyUpdated;
	}

	protected void LoadBannerAds(TourItem tourItem) {

		if (!bannerLoaded) {

			// Set before the request, so later refreshes never ask for a banner again, whatever
			// the outcome.
			bannerLoaded = true;

			string adsType = tourItem.adsEngineId.adsType;
			string configParams = tourItem.adsEngineId.configParams;

			// A null adsType means the item has no ad settings of its own, so the default question
			// banner is shown instead.
			if (adsType != null) {
				adsEngineHelper.ShowBanner(adsType, configParams, true);
			} else {

				adsEngineHelper.ForceOverrideDefault (false);
				adsEngineHelper.ShowDefaultBanner("QUESTION_BANNER");
			}
		}
	}
	
	public void SetPrefab (bool prefab) {
		this.isPrefab = prefab;
	}
	
	public virtual void StartQuestionMessage () {
		RefreshUI ();
	}
	
	public virtual void UserScoreMessage (UserScore userScore) {
		if (!gameObject.activeInHierarchy) {
			return;
		}

		RefreshUI ();
	}

	/// <summary>
	/// The timer length comes from the PARAM_KEY_TIME entry. If that entry is missing or "0", the
	/// timer is set to 0 and both timer visuals are hidden. Otherwise the value is read as seconds,
	/// so "30" gives 30f. A value that is not a number makes float.Parse throw.
	/// </summary>
	public void RefreshTimer (TourItem tourItem) {

		timeScript.GameObjectToNotify = gameObject;
		
		TourItemParam timeParam = Array.Find<TourItemParam> (tourItem.tourItemParamList, (TourItemParam item) => {
			return item.tkey == PARAM_KEY_TIME;
		});
		if (timeParam == null || timeParam.tvalue.Equals (TIME_NULL)) {
			timeScript.TimeSecond = 0f;
			RobotTime.SetActive(false);
			watchGameObject.SetActive(false);
		} else {
			timeScript.TimeSecond = float.Parse(timeParam.tvalue);
			RobotTime.SetActive(true);
			watchGameObject.SetActive(true);
		}
	}
	
    // FILL LIFES UI
	#region FILL_REMAIN_LIFES

    public void FillTitleAndLives()
    {
        // Only clears the grid here. The refill runs in Update on the next frame.
        ServiceInput.DestroyChildGrid(gridLifes);
        fillToursNextFrame = true;
    }

    void Update () {
        if (fillToursNextFrame) {
            fillToursNextFrame = false;
            TourPopulate tourPopulate = NorvoTorCache.instance.CurrentTourPopulate;
            // Uses the Tour from CurrentTourPopulate, not the tour item that RefreshUI received.
            FillTitleAndLivesImpl(tourPopulate.Tour);
        }
    }
    
    public void FillTitleAndLivesImpl(Tour tour) {
        tourTitle.text = tour.descriptions.it;

        // One icon per starting life. The array lets the icons be reached by index below.
        GameObject[] planeLives = new GameObject[tour.lifeInitial];
        
        ServiceInput.DestroyChildGrid(gridLifes);  
        for (int i = 0; i < tour.lifeInitial; i ++) {
            GameObject go = NGUITools.AddChild(gridLifes.gameObject, planeLife);
            go.SetActive (true);
            planeLives [i] = go;            
        }

        if (gridLifes.GetChildList().Count > 0) {
            UIWidget gridLifesWidget = gridLifes.GetComponent<UIWidget>();

            // Anchors the grid widget's left edge to the first icon.
            gridLifesWidget.leftAnchor.Set(gridLifes.GetChild(0), 0f, 0);
            gridLifesWidget.ResetAnchors();
            gridLifesWidget.UpdateAnchors();
        }
        
        gridLifes.Reposition();
        
        // Turns the first `life` icons green. For example, lifeInitial 3 and life 2 colour icons 0
        // and 1. The length check ignores any lives beyond lifeInitial.
        for (int i = 0; i < NorvoTorCache.instance.UserScore.life; i++) {
            if (i < planeLives.Length) {
                planeLives [i].GetComponentInChildren<UISprite>().spriteName = SPRITE_NAME_LIFE_ON;
            }            
        }
    }

	#endregion

	protected void StartTimer () {
		timeScript.StartTimer();
	}

	#endregion

	#region TITLE

	void RefreshTourItemTitle (TourItem tourItem) {
		lblQuestion.text = GetTourItemDescriptionLocalizated (tourItem);
	}
	
	/// <summary>
	/// Lowercases the preferred language and picks the "it" or "en" description. Any other language
	/// returns an empty string.
	/// </summary>
	public static string GetTourItemDescriptionLocalizated (TourItem tourItem) {
		
		string lang = LanguageLoader.instance.GetPrefLanguage().ToLower();
		
		string question = string.Empty;
		
		switch (lang) {
		case "it":
			question = tourItem.descriptions.it;
			break;
		case "en":
			question = tourItem.descriptions.en;
			break;
		}
		return question;
	}
	
	#endregion

	protected virtual void FillFieldsQuestion(TourItem tourItem) {
		RefreshTourItemTitle (tourItem);
		
		// Written only once, while the label is still empty as Awake left it. "{0:00}" pads to two
		// digits, so 7 becomes "07".
		if (lblNumber.text.Equals(string.Empty)) {

			int numberIndex = NorvoTorCache.instance.CurrentTourItem.questionNumber;
		
			lblNumber.text = string.Format("{0:00}", numberIndex);
		}
	}

	/// <summary>
	/// A timeout posts an answer with id -1 and isTimeElapsed set to true.
	/// </summary>
	public virtual void TimeElapsedMessage () {
		if (!gameObject.activeInHierarchy) {
			return;
		}

		TourItemAnswer tourItemAnswer = new TourItemAnswer ();
	    tourItemAnswer.id = -1;
		DoPostTourItemAnswer (tourItemAnswer, true);
	}

    public virtual bool OnAnswerRetryClickMessage(object parameter) {
		if (!gameObject.activeInHierarchy) {
			return false;
		}
		// Resetting to NONE lets the next post pass the guard. The timer restarts only when no
		// parameter is given.
		sendStatus = SendStatus.NONE;
        if (parameter == null)
        {
			StartTimer();
        }	
		return true;
	}
	
	public virtual bool OnReloadMessage (object parameter) {
		// Resends the stored answer list after a send that stopped at PRE_SENT. Returns false when
		// it resent and true otherwise.
		if (gameObject.activeInHierarchy && sendStatus == SendStatus.PRE_SENT) {
			sendStatus = SendStatus.NONE;

			DoPostTourItemAnswer (currentTourItemAnswerList, isTimeElapsed);
			return false;
		}
		return true;
	}


	protected void DoPostTourItemAnswer (TourItemAnswer tourItemAnswer, bool isTimeElapsed) {
		if (gameObject.activeInHierarchy && sendStatus == SendStatus.NONE) {
			DoPostTourItemAnswer (tourItemAnswer, isTimeElapsed, GetTimeSpent ());
		}
	}

	protected void DoPostTourItemAnswer (TourItemAnswer tourItemAnswer, bool isTimeElapsed, bool isSkipped) {
		if (gameObject.activeInHierarchy && sendStatus == SendStatus.NONE) {
			DoPostTourItemAnswer (tourItemAnswer, isTimeElapsed, GetTimeSpent (), isSkipped);
		}
	}

	protected void DoPostTourItemAnswer (List<TourItemAnswer> tourItemAnswerList, bool isTimeElapsed) {
		if (gameObject.activeInHierarchy && sendStatus == SendStatus.NONE) {
			DoPostTourItemAnswer (tourItemAnswerList, isTimeElapsed, GetTimeSpent ());
		}
	}

	string GetTimeSpent () {
		// Elapsed seconds equal the total minus the remaining part of the bar. For example,
		// TimeSecond 30 and timeBar.value 0.25 give 30 - 7.5 = 22.5, and Mathf.Round rounds that
		// half to the even number, 22. With no timer the result is "0".
		return Mathf.Round (timeScript.TimeSecond - (timeScript.timeBar.value * timeScript.TimeSecond)).ToString ();
	}

	#region SKIP

	public void OnClickSkipButton () {
		PopUpManagerScript.instance.ShowPopUpSkipMiniGame ();
		PopUpManagerScript.instance.popUpSkipMiniGameScript.SetLabelPointsAndCredits ();
		MusicManagerScript.instance.PlaySoundLoop(MusicManagerScript.instance.NONE);
	}
	
	#endregion

	public void OnSoundMessage (object parameter) {
		// The tick sound plays only while the timer visual is shown.
		if (gameObject.activeInHierarchy && RobotTime.activeInHierarchy) {
			MusicManagerScript.instance.PlaySoundLoop(MusicManagerScript.instance.TICTAC);
		}
	}
}
