/*
 * Runs a picture puzzle in a question panel. When the entry animation completes on an active
 * panel, it shows the tour item's image description and starts the puzzle with its image id. A
 * refresh sets the difficulty from DIFFICULT and leaves it unchanged when the parameter is
 * missing. The timer starts only through StartTimerGame, which nothing in this class calls.
 * Time-out disables the puzzle before the base handling, and reload starts the puzzle again from
 * the same image.
 */
using UnityEngine;
using System;

public class PanelQuestionGamePuzzleScript : AbstractPanelQuestion
{
    public const string PARAM_KEY_DIFFICULT = "DIFFICULT";


    [Header("Puzzle game")]
    public UIButton buttonSound;
    public UIButton buttonMusic;
    public UILabel lblAuthor;
    public GameControllerPuzzleScript gameControllerPuzzleScript;
    private bool isImageLoaded;

    public override void StartQuestionMessage()
    {
        base.StartQuestionMessage();
    }
    
    void RestartGame()
    {
        gameControllerPuzzleScript.RestartGame();
    }

    public void OnPanelAnimationInComplete()
    {
        if (gameObject.activeInHierarchy)
        {
            TourItem tourItem = NorvoTorCache.instance.CurrentTourItem;
            if (tourItem != null)
            {
                int imageId = tourItem.imageId.id;

                // The description label is filled before the puzzle starts; a null imageId throws
                // on the line above.
                lblAuthor.text = tourItem.imageId.description;
           
                gameControllerPuzzleScript.StartGame(imageId);
            }
        }
    }

    public void StartTimerGame()
    {
        // Public entry point for starting the countdown; this panel does not start the timer on
        // its own.
        StartTimer();
    }

    public void ImageLoaded()
    {
        if (!isImageLoaded)
        {
            isImageLoaded = true;
        }
    }

    /// <summary>
    /// Matches the image loader's error callback; the image id is ignored and only the code and
    /// type reach the popup.
    /// </summary>
    public void ImageNotLoaded(int imageId, int errorMessageCode, ServicePopUp.ErrorMessageType errorMessageCodeType)
    {
        ShowPopUpErrorImageNotLoaded(errorMessageCode, errorMessageCodeType);
    }

    #region manage pop ups
    void ShowPopUpErrorImageNotLoaded(int errorMessageCode, ServicePopUp.ErrorMessageType errorMessageCodeType)
    {
        ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, true);
    }
    #endregion

    protected override bool RefreshUI()
    {
        bool result = false;

        if (!base.RefreshUI())
        {
            return result;
        }
        TourItem tourItem = NorvoTorCache.instance.CurrentTourItem;
        if (tourItem != null)
        {
            RefreshGameController(tourItem);
            result = true;
        }

        return result;
    }

    public void RefreshGameController(TourItem tourItem)
    {
        // "0", "1" and "2" map to Easy, Medium and Hard; with no parameter or another number, the
        // controller keeps its current difficulty.
        TourItemParam tourItemParam = Array.Find(tourItem.tourItemParamList, item => item.tkey == PanelQuestionGamePuzzleScript.PARAM_KEY_DIFFICULT);
        if (tourItemParam != null)
        {
            switch (Int32.Parse(tourItemParam.tvalue))
            {
                case 0:
                    gameControllerPuzzleScript.difficult = GameDifficult.Easy;
                    break;
                case 1:
                    gameControllerPuzzleScript.difficult = GameDifficult.Medium;
                    break;
                case 2:
                    gameControllerPuzzleScript.difficult = GameDifficult.Hard;
                    break;
                default:
                    break;
            }
        }
    }

    public void GameComplete()
    {
        // Posts answer 0 and silences the loop; this method makes no timer call.
        TourItemAnswer answer = NorvoTorCache.instance.CurrentTourItem.tourItemAnswerList[0];
        DoPostTourItemAnswer(answer, false);
        MusicManagerScript.instance.PlaySoundLoop(MusicManagerScript.instance.NONE);
    }

    #region manage skip
    public void OnGameSkippedMessage(object parameter)
    {
        if (gameObject.activeInHierarchy)
        {
            // On skip, the timer is stopped before answer 0 is posted with the skip flag.
            timeScript.StopTimer();

            TourItemAnswer answer = NorvoTorCache.instance.CurrentTourItem.tourItemAnswerList[0];
            DoPostTourItemAnswer(answer, false, true);
            MusicManagerScript.instance.PlaySoundLoop(MusicManagerScript.instance.NONE);
        }
    }
    #endregion

    #region manage retry
    public override bool OnAnswerRetryClickMessage(object parameter)
    {
        bool backToInit = true;
        // The base class receives true here, not the incoming parameter, which is ignored.
        if (base.OnAnswerRetryClickMessage(backToInit))
        {
            RestartGame();
            return true;
        }
        return false;
    }
    #endregion

    #region manage reload
    public override bool OnReloadMessage(object parameter)
    {
        // Reload restarts the puzzle only when the base handled it and the panel is active.
        if (base.OnReloadMessage(parameter) && gameObject.activeInHierarchy)
        {
            GetImageAfterReload();
            return true;
        }
        return false;
    }

    void GetImageAfterReload()
    {
        TourItem tourItem = NorvoTorCache.instance.CurrentTourItem;
        // Starts the puzzle again with the current tour item's image id, without updating the
        // label.
        gameControllerPuzzleScript.StartGame(tourItem.imageId.id);
    }
    #endregion

    public override void TimeElapsedMessage()
    {
        // The puzzle is disabled before the base time-out handling runs and the loop sound is
        // silenced.
        gameControllerPuzzleScript.IsEnabled = false;
        base.TimeElapsedMessage();
        MusicManagerScript.instance.PlaySoundLoop(MusicManagerScript.instance.NONE);
    }
}
