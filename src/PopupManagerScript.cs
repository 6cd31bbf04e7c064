/*
 * Central singleton that opens and closes every popup through PopUpInterface and owns the shared
 * overlay. Opened popups are kept in popUpOpen. Showing a new popup while others are open first
 * toggles those closed through togglePopUpEvent. Each one's PopUpIsClosed call counts down
 * countPopUpOpen until animatePopUpEvent opens the new popup. The error popup is handled apart:
 * popups open before it are saved, others are not toggled while it is up, and closing it shows the
 * saved ones again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;

[System.Serializable]
public class AnimatePopUpEvent : UnityEngine.Events.UnityEvent
{
    public AnimatePopUpEvent() { /*Needed*/ }
}

[System.Serializable]
public class TogglePopUpEvent : UnityEngine.Events.UnityEvent
{
    public TogglePopUpEvent() { /*Needed*/ }
}

public class PopUpManagerScript : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake; any later instance destroys its own GameObject.
	/// </summary>
	public static PopUpManagerScript instance = null;
    
	[Header("Overlay")]
	public GameObject panelPopUpOverlay;

	[Header("PopUp")]
    public PopupErrorScript popupError;
	public PopupInfoScript popupInfo;
	public PopupIntroScript popupIntro;
	public PopupSurveyPackIntroScript popupIntroSurveyPack;
	public PopupLockScript popupLockedTour;
	public PopupAnswerTimeoutScript popupAnswerTimeout;
	public PopupAnswerCorrectScript popupAnswerCorrect;
	public PopupAnswerWrongScript popupAnswerWrong;
	public PopUpEarnsLifeScript popupEarnsLife;
	public PopUpEarnsTDollarsScript popupEarnsTdollars;
	public PopupWinInstantWinScript popupWinInstantWinScript;
	public PopupLoseInstantWinScript popupLoseInstantWinScript;
	public PopupBeginTourScript popupBeginTourScript;
	public PopupBeginSurveyPackScript popupBeginSurveyPackScript;
	public PopupEarnedLivesScript popupEarnedLivesScript;
	public PopUpEarnedTDollarsScript popupEarnedTDollarsScript;
	public PopupExitScript popupExit;
	public PopUpSkipTourScript popUpSkipTourScript;
	public PopUpSkipMiniGameScript popUpSkipMiniGameScript;
    public PopUpConfirmInstantWinScript popUpConfirmInstantWinScript;

	[Header("Panel")]
	public PanelSummaryQuestionsScript panelSummaryScript;

    [HideInInspector]
    public AnimatePopUpEvent animatePopUpEvent;
    [HideInInspector]
    public TogglePopUpEvent togglePopUpEvent;
    [HideInInspector]
    public bool isErrorPopUpOpen = false;

    /// <summary>
    /// Number of popups still expected to call PopUpIsClosed before a pending popup opens.
    /// showPopUp seeds it from popUpOpen.Count.
    /// </summary>
    private int countPopUpOpen = 0;
    private PopupAnswerWrongScript callerPopUpEarns;
    //TO CONTROL OPEN AND CLOSE GAMEOBJECT 
    private bool isOpenOverlay = false;
    /// <summary>
    /// Popups shown and not yet cleared. PopUpIsClosed empties this list whenever the count is
    /// zero.
    /// </summary>
    private List<PopUpInterface> popUpOpen = new List<PopUpInterface>();
    /// <summary>
    /// Non-error popups that were open when the error popup was last requested. ClosePopUp shows
    /// them again after the error closes.
    /// </summary>
    private List<PopUpInterface> listCurrentPopUpOpenBeforeEventError = new List<PopUpInterface>();


	// Use this for initialization
	void Awake () 
	{
		if (instance == null) 
		{
			instance = this;
		}
		else
		{
			DestroyImmediate(gameObject);
		}
	}

	public void ShowPopUpInfo()
	{
		showPopUp(popupInfo);		
	}

	public void ShowPopUpBeginTour()
	{
		showPopUp(popupBeginTourScript);
	}

	public void ShowPopupBeginSurveyPack()
	{
		showPopUp (popupBeginSurveyPackScript);
	}

	public void ShowPopUpIntro()
	{
		showPopUp(popupIntro);
	}

	public void ShowPopUpSkipTour()
	{
		showPopUp(popUpSkipTourScript);
	}

	public void ShowPopUpSurveyPackIntro ()
	{
		showPopUp(popupIntroSurveyPack);
	}

	public void ShowPopUpLockedTour()
	{
		showPopUp(popupLockedTour);
	}

	public void ShowPopUpAnswerTimeOut()
	{
		showPopUp(popupAnswerTimeout);
	}

	public void ShowPopUpAnswerCorrect()
	{
		showPopUp(popupAnswerCorrect);
	}

	public void ShowPopUpAnswerWrong()
	{
		showPopUp(popupAnswerWrong);
	}
	
	public void ShowPopUpEarnsLives()
	{
        CheckCallerEarns();
        showPopUp(popupEarnsLife);
	}
	
	public void ShowPopUpEarnsTdollars()
	{
        CheckCallerEarns ();
        showPopUp(popupEarnsTdollars);
	}
	
	public void ShowPopUpWinInstantWin()
	{
		showPopUp(popupWinInstantWinScript);
	}
	
	public void ShowPopUpLoseInstantWin()
	{
		showPopUp(popupLoseInstantWinScript);
	}

    public void ShowPopUpConfirmInstantWinScript()
    {
        showPopUp(popUpConfirmInstantWinScript);
    }

	public void ShowPopUpError(bool showButtonReload)
	{
        // Saved first, while popUpOpen still holds the popups that showPopUp is about to close.
        SaveTheCurrentPanelOpen();
        // Set before showPopUp so that the error popup's OnEnable shows the right button.
        ShowButtonReloadPopUpError(showButtonReload);
		showPopUp(popupError);	
	}

    private void ShowButtonReloadPopUpError(bool showButtonReload)
    {
        instance.popupError.SetEnableButton(showButtonReload);
    }
	
	public void ShowPopUpEarnedLives()
	{
		showPopUp(popupEarnedLivesScript);	
	}
	
	public void ShowPopUpEarnedTDollars()
	{
		showPopUp(popupEarnedTDollarsScript);
	}
	
	public void ShowPopUpExit()
	{
		showPopUp(popupExit);
	}
	
	private void CheckCallerEarns ()
	{
		if (popUpOpen.Count > 0)
		{
			foreach (PopUpInterface popup in popUpOpen)
			{
				// GetType equality matches only the exact PopupAnswerWrongScript type, not
				// subclasses. If several match, the last one is kept.
				if (popup.GetType().Equals(typeof(PopupAnswerWrongScript)))
				{
					callerPopUpEarns = (PopupAnswerWrongScript)popup;
				}
			}
            ClosePopUp();
		}
	}

    public void ShowPopUpSkipMiniGame()
    {
        showPopUp(popUpSkipMiniGameScript);
    }

    private void SaveTheCurrentPanelOpen()
    {
        listCurrentPopUpOpenBeforeEventError.Clear();
        if (popUpOpen.Count > 0)
        {
            foreach (PopUpInterface popUp in popUpOpen)
            {
                if (IsPopUpError(popUp))
                    continue;

                listCurrentPopUpOpenBeforeEventError.Add(popUp);
            }
        }
        
    }

	//---------------------------------------------------------------//
	private void showPopUp(PopUpInterface popUpScript)
	{
		// Example: with two popups open the count starts at 2. Each closing popup calls
		// PopUpIsClosed, and at 0 animatePopUpEvent toggles the new popup in. With none open, the
		// new popup opens at once.
		countPopUpOpen = popUpOpen.Count;
		
		// Clears any pending open, so only the latest request runs.
		animatePopUpEvent.RemoveAllListeners();
		
		if (countPopUpOpen != 0)
		{
			HandlePopUp();
			
			animatePopUpEvent.AddListener(()=>
			{
				TogglePopUpAndOverlayAndSave(popUpScript);
			});
			
			togglePopUpEvent.Invoke();
		}
		else
		{
			TogglePopUpAndOverlayAndSave(popUpScript);
		}
	}

	private void TogglePopUpAndOverlayAndSave(PopUpInterface popUpScript)
	{
		// The overlay is switched on only when it is inactive. SetActivePopUpOverlay flips state,
		// so isOpenOverlay is expected to be false at this point.
		if (!panelPopUpOverlay.activeInHierarchy)
		{
			SetActivePopUpOverlay();
		}
        // While the error popup is up, other popups are recorded but not toggled. Each pass for
        // the error popup flips the flag after this check.
        if (!isErrorPopUpOpen)
        {
            popUpScript.TogglePopup();
        }
        
        if(IsPopUpError(popUpScript))
        {
            isErrorPopUpOpen = !isErrorPopUpOpen;
        }
		
		popUpOpen.Add(popUpScript);
	}

    /// <summary>
    /// callerPopUpEarns is set by CheckCallerEarns when an earn popup was requested over the
    /// wrong-answer popup.
    /// </summary>
    public void ReOpenCallerPopUpEarns()
    {
        ClosePopUp();
        showPopUp (callerPopUpEarns);
    }
    
	public void ClosePopUp()
	{
        PopUpInterface popup;
        bool isPopUpError = false;

		animatePopUpEvent.RemoveAllListeners();

        // Only a single open popup is toggled closed here. In the popups shown, TogglePopup calls
        // PopUpIsClosed, which can clear popUpOpen.
        if (popUpOpen.Count == 1)
        {
            //Store
            popup = popUpOpen[0];          

            // Close PopUp Element
            popup.TogglePopup();

            isPopUpError = IsPopUpError(popup);
        }

        //Verify if PopUpError is open for reopen the last PopUp
        if (listCurrentPopUpOpenBeforeEventError.Count > 0 && isPopUpError)
        {
            foreach (PopUpInterface popUp in listCurrentPopUpOpenBeforeEventError)
            {
                showPopUp(popUp);
            }
        }
        else
        {
            SetActivePopUpOverlay();
        }  

	}

	private void SetActivePopUpOverlay()
	{
		// The overlay and isOpenOverlay are inverted together on every call.
		panelPopUpOverlay.SetActive(!isOpenOverlay);
		isOpenOverlay = !isOpenOverlay;
	}

	private void HandlePopUp()
	{
		// Rebuilt on every call so that only the currently open non-error popups are toggled; the
		// error popup is left alone.
		togglePopUpEvent.RemoveAllListeners();
		
		foreach (PopUpInterface popUp in popUpOpen)
		{
            if (IsPopUpError(popUp))
                continue;
			
			togglePopUpEvent.AddListener(()=>
			{
				popUp.TogglePopup();
			});
		}	
	}

	public void PopUpIsClosed()
	{
		if(countPopUpOpen > 0)
		{
			countPopUpOpen--;
		}
		
		// At zero the list is reset and the pending popup, if any, is opened.
		if(countPopUpOpen == 0)
		{
			popUpOpen.Clear();
			animatePopUpEvent.Invoke();
		}
	}

    private bool IsPopUpError(PopUpInterface popUpScript)
    {
        return popUpScript.GetType().Equals(typeof(PopupErrorScript));
    }
}
