/*
 * Runs a fruit-slicing game inside a question panel. The timer starts with the question message.
 * Each refresh sets fruitNinjaManager's difficulty from DIFFICULT, defaulting to Medium. The first
 * refresh swaps the ninja atlas texture to the tour item's image, or the default, and the game
 * starts once that texture is in place. Every ending (complete, incomplete, skip, time-out) sets
 * the looping sound to NONE after its own handling, and retry restarts the manager.
 */
using UnityEngine;
using System;

public class PanelQuestionGameFruitNinjaScript : AbstractPanelQuestion
{
    public const string PARAM_KEY_DIFFICULT = "DIFFICULT";


    [Header("Fruit game")]
    public UIButton buttonSound;
    public UIButton buttonMusic;

    public FruitNinjaManager fruitNinjaManager;

    public ImageLoading imageLoading;
    public UIAtlas ninjaAtlas;
    public Texture2D atlasDefaultTexture;

    /// <summary>
    /// Makes the atlas swap and first game start happen only on the first refresh.
    /// </summary>
    private bool firstTime;

    public override void StartQuestionMessage()
    {
        base.StartQuestionMessage();
        // The timer starts here, not when the game starts, so time spent loading the atlas image
        // is counted.
        StartTimer();
    }

    void StartGame()
    {
        fruitNinjaManager.StartGame();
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
        // DIFFICULT "0", "1" or "2" maps to Easy, Medium or Hard; other numbers leave it
        // unchanged, and non-numeric text throws.
        TourItemParam tourItemParam = Array.Find(tourItem.tourItemParamList, item => item.tkey == PanelQuestionGameFruitNinjaScript.PARAM_KEY_DIFFICULT);

        if (tourItemParam != null)
        {
            switch (Int32.Parse(tourItemParam.tvalue))
            {
                case 0:
                    fruitNinjaManager.difficult = GameDifficult.Easy;
                    break;
                case 1:
                    fruitNinjaManager.difficult = GameDifficult.Medium;
                    break;
                case 2:
                    fruitNinjaManager.difficult = GameDifficult.Hard;
                    break;
                default:
                    break;
            }
        }
        else
        {
            Debug.LogWarning("Unable to find tour item params, default value will used");

            fruitNinjaManager.difficult = GameDifficult.Medium;

        }

        if (!firstTime)
        {
            firstTime = true;
            // A false result means no image load was started, so the game starts right away on the
            // default texture.
            if (!ChangeNinjaAtlas(tourItem))
            {
                StartGame();
            }
        }
    }

    private bool ChangeNinjaAtlas(TourItem tourItem)
    {
        if (tourItem.imageId != null)
        {
            // The game starts only after the loaded texture is on the atlas material.
            imageLoading.imageLoadingRetrieveSuccessEvent.AddListener(
            delegate (int imageId, Texture2D imageTexture)
            {
                ninjaAtlas.spriteMaterial.mainTexture = imageTexture;
                StartGame();
            });
            // A failed load falls back to the default texture and still starts the game.
            imageLoading.imageLoadingRetrieveInvalidEvent.AddListener(
            delegate (int imageId, int errorMessageCode, ServicePopUp.ErrorMessageType errorMessageCodeType)
            {
                ninjaAtlas.spriteMaterial.mainTexture = atlasDefaultTexture;
                StartGame();
            });
            // The listeners are attached before the load is requested, so an immediate result is
            // still received.
            imageLoading.LoadImageWithId(tourItem.imageId.id);
            return true;
        }
        else
        {
            ninjaAtlas.spriteMaterial.mainTexture = atlasDefaultTexture;
            return false;
        }
    }

    public void GameComplete()
    {
        timeScript.StopTimer();

        TourItemAnswer answer = NorvoTorCache.instance.CurrentTourItem.tourItemAnswerList[0];
        DoPostTourItemAnswer(answer, false);
        // The looping sound is switched off after the answer is posted, so no game loop keeps
        // playing on the result screen.
        MusicManagerScript.instance.PlaySoundLoop(MusicManagerScript.instance.NONE);
    }

    public void GameIncomplete()
    {
        timeScript.StopTimer();

        TourItemAnswer answer = NorvoTorCache.instance.CurrentTourItem.tourItemAnswerList[1];
        DoPostTourItemAnswer(answer, false);
        MusicManagerScript.instance.PlaySoundLoop(MusicManagerScript.instance.NONE);

    }

    #region manage skip
    public void OnGameSkippedMessage(object parameter)
    {
        if (gameObject.activeInHierarchy)
        {
            timeScript.StopTimer();

            // The manager is told about the skip before the answer is posted with the skip flag.
            fruitNinjaManager.SkippedGame();

            TourItemAnswer answer = NorvoTorCache.instance.CurrentTourItem.tourItemAnswerList[0];
            DoPostTourItemAnswer(answer, false, true);
            MusicManagerScript.instance.PlaySoundLoop(MusicManagerScript.instance.NONE);
        }
    }
    #endregion

    #region manage retry
    public override bool OnAnswerRetryClickMessage(object parameter)
    {
        if (base.OnAnswerRetryClickMessage(parameter))
        {
            // The manager restarts only when the base class accepts the retry.
            fruitNinjaManager.RestartGame();
            return true;
        }
        return false;
    }
    #endregion


    public override void TimeElapsedMessage()
    {
        // The base time-out handling runs first, and then the loop sound is silenced the same way
        // as on the other endings.
        base.TimeElapsedMessage();
        MusicManagerScript.instance.PlaySoundLoop(MusicManagerScript.instance.NONE);
    }

}
