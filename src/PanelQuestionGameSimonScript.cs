/*
 * Wraps a Simon-style game in a question panel. A refresh sets simonManager's difficulty from the
 * DIFFICULT parameter, defaulting to Medium. The game starts when the entry animation completes.
 * Completion posts answer 0 and an incomplete game posts answer 1, and skip stops the manager
 * before posting answer 0 with the skip flag. Retry restarts the manager when the base accepts it.
 */
using UnityEngine;
using System;

public class PanelQuestionGameSimonScript : AbstractPanelQuestion
{
    public const string PARAM_KEY_DIFFICULT = "DIFFICULT";

    [Header("Simon game")]
    public SimonManagerScript simonManager;
    public UIButton buttonSound;
    public UIButton buttonMusic;

    public override void StartQuestionMessage()
    {
        base.StartQuestionMessage();
    }

    public void OnPanelAnimationInComplete()
    {
        // Starts the game without any check of the panel's active state.
        simonManager.StartGame();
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
        // For example, "2" gives Hard, other numbers keep the current value, and non-numeric text
        // throws in Int32.Parse.
        TourItemParam tourItemParam = Array.Find(tourItem.tourItemParamList, item => item.tkey == PanelQuestionGameSimonScript.PARAM_KEY_DIFFICULT);
        if (tourItemParam != null)
        {
            switch (Int32.Parse(tourItemParam.tvalue))
            {
                case 0:
                    simonManager.difficult = GameDifficult.Easy;
                    break;
                case 1:
                    simonManager.difficult = GameDifficult.Medium;
                    break;
                case 2:
                    simonManager.difficult = GameDifficult.Hard;
                    break;
                default:
                    break;
            }
        }
        else
        {
            Debug.LogWarning("Unable to find tour item params, default value will used");

            // Without the parameter, the difficulty is forced to Medium.
            simonManager.difficult = GameDifficult.Medium;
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

        // Uses the second answer in the list, so the tour item needs at least two answers.
        TourItemAnswer answer = NorvoTorCache.instance.CurrentTourItem.tourItemAnswerList[1];
        DoPostTourItemAnswer(answer, false);

    }

    #region manage skip
    public void OnGameSkippedMessage(object parameter)
    {
        if (gameObject.activeInHierarchy)
        {
            timeScript.StopTimer();
            // The manager is stopped so the game halts before the skip answer is posted.
            simonManager.StopGame();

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
            // Restarts only after the base class accepts the retry.
            simonManager.RestartGame();
            return true;
        }
        return false;
    }
    #endregion
}
