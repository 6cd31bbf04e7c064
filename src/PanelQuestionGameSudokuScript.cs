/*
 * Wraps a sudoku game in a question panel. A refresh sets sudokuManager's difficulty from
 * DIFFICULT, using Medium when it is missing. The game starts when the panel's entry animation
 * completes. Completion posts answer 0 and an incomplete game posts answer 1, both after stopping
 * the timer. A skip posts answer 0 with the skip flag.
 */
using UnityEngine;
using System;

public class PanelQuestionGameSudokuScript : AbstractPanelQuestion
{
    public const string PARAM_KEY_DIFFICULT = "DIFFICULT";

    [Header("Sudoku game")]
    public SudokuManager sudokuManager;
    public UIButton buttonSound;
    public UIButton buttonMusic;

    public override void StartQuestionMessage()
    {
        base.StartQuestionMessage();
    }

    public void OnPanelAnimationInComplete()
    {
        // The game starts once the entry animation is done, with whatever difficulty the last
        // refresh set.
        sudokuManager.StartGame();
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
        // "0", "1" and "2" select Easy, Medium and Hard; other numbers leave the difficulty
        // unchanged.
        TourItemParam tourItemParam = Array.Find(tourItem.tourItemParamList, item => item.tkey == PanelQuestionGameSudokuScript.PARAM_KEY_DIFFICULT);
        if (tourItemParam != null)
        {
            switch (Int32.Parse(tourItemParam.tvalue))
            {
                case 0:
                    sudokuManager.difficult = GameDifficult.Easy;
                    break;
                case 1:
                    sudokuManager.difficult = GameDifficult.Medium;
                    break;
                case 2:
                    sudokuManager.difficult = GameDifficult.Hard;
                    break;
                default:
                    break;
            }
        }
        else
        {
            Debug.LogWarning("Unable to find tour item params, default value will used");

            // A missing parameter resets the difficulty to Medium.
            sudokuManager.difficult = GameDifficult.Medium;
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

        // The incomplete outcome posts the second answer in the list.
        TourItemAnswer answer = NorvoTorCache.instance.CurrentTourItem.tourItemAnswerList[1];
        DoPostTourItemAnswer(answer, false);

    }

    #region manage skip
    public void OnGameSkippedMessage(object parameter)
    {
        if (gameObject.activeInHierarchy)
        {
            // Only the timer is stopped on skip; sudokuManager receives no call.
            timeScript.StopTimer();

            TourItemAnswer answer = NorvoTorCache.instance.CurrentTourItem.tourItemAnswerList[0];
            DoPostTourItemAnswer(answer, false, true);
        }
    }
    #endregion

    #region manage retry
    public override bool OnAnswerRetryClickMessage(object parameter)
    {
        // Retry only passes back the base result; the sudoku manager is not restarted here.
        if (base.OnAnswerRetryClickMessage(parameter))
        {
            return true;
        }
        return false;
    }
    #endregion

}
