/*
 * Configures a crash game's handlerController from the current tour item and starts the game once
 * its sprite atlas texture is chosen. Each refresh reads the INDICATE_NEXT_STEP and DIFFICULT
 * parameters. Only the first refresh swaps the atlas texture, using the tour item's loaded image,
 * or atlasDefaultTexture when there is no image id or loading fails, and the game starts only
 * after that texture is set. Complete, incomplete and skip stop the timer and post answer 0 or 1;
 * retry calls the controller's restart.
 */
using UnityEngine;
using System;

public class PanelQuestionGameCrashScript : AbstractPanelQuestion
{
    public const string PARAM_KEY_DIFFICULT = "DIFFICULT";
    public const string PARAM_INDICATE_NEXT_STEP = "INDICATE_NEXT_STEP";


    [Header("Crash game")]
    public UIButton buttonSound;
    public UIButton buttonMusic;
    public HandlerController handlerController;

    public ImageLoading imageLoading;
    public UIAtlas crashAtlas;
    public Texture2D atlasDefaultTexture;

    /// <summary>
    /// Set on the first refresh so the atlas load and game start happen once; later refreshes only
    /// reapply the parameters.
    /// </summary>
    private bool firstTime;

    public override void StartQuestionMessage()
    {
        base.StartQuestionMessage();
    }

    void StartGame()
    {
        handlerController.StartGame();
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
        TourItemParam indicateNextStep = Array.Find(tourItem.tourItemParamList, item => item.tkey == PanelQuestionGameCrashScript.PARAM_INDICATE_NEXT_STEP);

        TourItemParam tourItemParam = Array.Find(tourItem.tourItemParamList, item => item.tkey == PanelQuestionGameCrashScript.PARAM_KEY_DIFFICULT);

        // Both parameters must be present. If either is missing, only the difficulty is reset to
        // Medium and helpActiveMove keeps its current value.
        if (indicateNextStep != null && tourItemParam != null)
        {
            // Boolean.Parse accepts "true" or "false" in any letter case and throws
            // FormatException on any other text.
            handlerController.helpActiveMove = Boolean.Parse(indicateNextStep.tvalue);
            
            // For example, "0" gives Easy; a number outside 0–2 leaves the difficulty as it was.
            switch (Int32.Parse(tourItemParam.tvalue))
            {
                case 0:
                    handlerController.difficult = GameDifficult.Easy;
                    break;
                case 1:
                    handlerController.difficult = GameDifficult.Medium;
                    break;
                case 2:
                    handlerController.difficult = GameDifficult.Hard;
                    break;
                default:
                    break;
            }
        }
        else
        {
            Debug.LogWarning("Unable to find tour item params, default value will used");

            handlerController.difficult = GameDifficult.Medium;
            
        }

        if (!firstTime)
        {
            firstTime = true;
            // ChangeCrashAtlas returns true when it has started an image load, and the load
            // callbacks then start the game. StartGame is called here only when there was no image
            // to load.
            if (!ChangeCrashAtlas(tourItem))
            {
                StartGame();
            }
        }
    }

    private bool ChangeCrashAtlas(TourItem tourItem)
    {
        if (tourItem.imageId != null)
        {
            // On success, the loaded texture becomes the atlas material's texture before the game
            // starts, so the sprites show the tour item's image.
            imageLoading.imageLoadingRetrieveSuccessEvent.AddListener(
            delegate (int imageId, Texture2D imageTexture)
            {
                crashAtlas.spriteMaterial.mainTexture = imageTexture;
                StartGame();
            });
            imageLoading.imageLoadingRetrieveInvalidEvent.AddListener(
            delegate (int imageId, int errorMessageCode, ServicePopUp.ErrorMessageType errorMessageCodeType)
            {
                crashAtlas.spriteMaterial.mainTexture = atlasDefaultTexture;
                StartGame();
            });
            // The listeners are registered before the load begins, so a result reported right away
            // still reaches them.
            imageLoading.LoadImageWithId(tourItem.imageId.id);
            return true;
        }
        else
        {
            // With no image id, the default texture is set synchronously, and the false result
            // tells the caller to start the game itself.
            crashAtlas.spriteMaterial.mainTexture = atlasDefaultTexture;
            return false;
        }
    }

    public void GameComplete()
    {
        timeScript.StopTimer();

        // Answer 0 is posted for a completed game and answer 1 for an incomplete one.
        TourItemAnswer answer = NorvoTorCache.instance.CurrentTourItem.tourItemAnswerList[0];
        DoPostTourItemAnswer(answer, false);
    }

    public void GameIncomplete()
    {
        timeScript.StopTimer();

        TourItemAnswer answer = NorvoTorCache.instance.CurrentTourItem.tourItemAnswerList[1];
        DoPostTourItemAnswer(answer, false);

    }

    #region manage skip
    public void OnGameSkippedMessage(object parameter)
    {
        if (gameObject.activeInHierarchy)
        {
            // On skip, only the timer is stopped and the answer posted; handlerController gets no
            // call.
            timeScript.StopTimer();

            TourItemAnswer answer = NorvoTorCache.instance.CurrentTourItem.tourItemAnswerList[0];
            DoPostTourItemAnswer(answer, false, true);
        }
    }
    #endregion

    #region manage retry
    public override bool OnAnswerRetryClickMessage(object parameter)
    {
        // The controller restarts only if the base class accepts the retry.
        if (base.OnAnswerRetryClickMessage(parameter))
        {
            handlerController.OnRestartGame();
            return true;
        }
        return false;
    }
    #endregion

}
