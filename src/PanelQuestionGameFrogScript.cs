/*
 * Hooks a frog game into a question panel. A refresh sets frogController's difficulty from the
 * DIFFICULT parameter, using Medium when it is missing. The game starts when the panel's entry
 * animation completes and again on retry. Completion and skip stop the timer and post answer 0,
 * and an incomplete game posts answer 1.
 */
using UnityEngine;
using System;

public class PanelQuestionGameFrogScript : AbstractPanelQuestion
{
    public const string PARAM_KEY_DIFFICULT = "DIFFICULT";


    [Header("Frog game")]
    public FrogController frogController;
    public UIButton buttonSound;
    public UIButton buttonMusic;

    public override void StartQuestionMessage()
    {
        base.StartQuestionMessage();
    }

    public void OnPanelAnimationInComplete()
    {
        // Starts the game without checking whether the panel is active.
        frogController.StartGame();
    }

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
        // For example, a value of "1" gives Medium, an out-of-range number keeps the current
        // difficulty, and non-numeric text throws in Int32.Parse.
        TourItemParam tourItemParam = Array.Find(tourItem.tourItemParamList, item => item.tkey == PanelQuestionGameFrogScript.PARAM_KEY_DIFFICULT);

        if (tourItemParam != null)
        {
            switch (Int32.Parse(tourItemParam.tvalue))
            {
                case 0:
                    frogController.difficult = GameDifficult.Easy;
                    break;
                case 1:
                    frogController.difficult = GameDifficult.Medium;
                    break;
                case 2:
                    frogController.difficult = GameDifficult.Hard;
                    break;
                default:
                    break;
            }
        }
        else
        {
            Debug.LogWarning("Unable to find tour item params, default value will used");

            // A missing parameter falls back to Medium rather than keeping the previous
            // difficulty.
            frogController.difficult = GameDifficult.Medium;

        }
    }

    public void GameComplete()
    {
        timeScript.StopTimer();

        TourItemAnswer answer = NorvoTorCache.instance.CurrentTourItem.tourItemAnswerList[0];
        DoPostTourItemAnswer(answer, false);
    }

    public void GameIncomplete()
    {
        timeScript.StopTimer();

        // The answer list needs a second entry for the incomplete outcome.
        TourItemAnswer answer = NorvoTorCache.instance.CurrentTourItem.tourItemAnswerList[1];
        DoPostTourItemAnswer(answer, false);

    }

    #region manage skip
    public void OnGameSkippedMessage(object parameter)
    {
        if (gameObject.activeInHierarchy)
        {
            timeScript.StopTimer();
            // The game is stopped before answer 0 is posted with the skip flag.
            frogController.StopGame();

            TourItemAnswer answer = NorvoTorCache.instance.CurrentTourItem.tourItemAnswerList[0];
            DoPostTourItemAnswer(answer, false, true);
        }
    }
    #endregion

    #region manage retry
    public override bool OnAnswerRetryClickMessage(object parameter)
    {
        if (base.OnAnswerRetryClickMessage(parameter))
        {
            // Retry calls StartGame again rather than a separate restart method.
            frogController.StartGame();
            return true;
        }
        return false;
    }
    #endregion
}
