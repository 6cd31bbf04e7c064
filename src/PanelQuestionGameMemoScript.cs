/*
 * Sets up a memory game in a question panel. A refresh reads ROW, COLUMN and DIFFICULT into
 * gameControllerMemoScript, falling back to 2×2 Easy if any of them is missing. The first refresh
 * puts the tour item's image, or the default texture, on the memo atlas and then starts the game.
 * StartGame also starts the timer, so the countdown begins with each game start, including
 * retries. Completion and skip post answer 0; these and time-out set the sound loop to NONE.
 */
using UnityEngine;
using System;

public class PanelQuestionGameMemoScript : AbstractPanelQuestion
{
    public const string PARAM_KEY_DIFFICULT = "DIFFICULT";
    public const string PARAM_KEY_ROW = "ROW";
    public const string PARAM_KEY_COLUMN = "COLUMN";

    [Header("Memo game")]
    public UIButton buttonSound;
    public UIButton buttonMusic;
    public GameControllerMemoScript gameControllerMemoScript;

    public ImageLoading imageLoading;
    public UIAtlas memoAtlas;
    public Texture2D memoAtlasDefaultTexture;

    /// <summary>
    /// Keeps the atlas swap and first start to a single run; later refreshes only update the grid
    /// size and difficulty.
    /// </summary>
    private bool firstTime;

    public override void StartQuestionMessage()
    {
        base.StartQuestionMessage();
    }

    void StartGame()
    {
        // The timer is started together with the game, so it does not run while the atlas image is
        // still loading.
        StartTimer();
        gameControllerMemoScript.StartGame();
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
        TourItemParam tourItemParamRow = Array.Find(tourItem.tourItemParamList, item => item.tkey == PanelQuestionGameMemoScript.PARAM_KEY_ROW);
        TourItemParam tourItemParamColumn = Array.Find(tourItem.tourItemParamList, item => item.tkey == PanelQuestionGameMemoScript.PARAM_KEY_COLUMN);
        TourItemParam tourItemParamDifficult = Array.Find(tourItem.tourItemParamList, item => item.tkey == PanelQuestionGameMemoScript.PARAM_KEY_DIFFICULT);

        // All three parameters must exist. For example, ROW "3" and COLUMN "4" give a 3-row by
        // 4-column grid, and a missing one sends all three to the fallback.
        if (tourItemParamRow != null && tourItemParamColumn != null && tourItemParamDifficult != null)
        {
            gameControllerMemoScript.row = Int32.Parse(tourItemParamRow.tvalue);
            gameControllerMemoScript.column = Int32.Parse(tourItemParamColumn.tvalue);
            switch (Int32.Parse(tourItemParamDifficult.tvalue))
            {
                case 0:
                    gameControllerMemoScript.difficult = GameDifficult.Easy;
                    break;
                case 1:
                    gameControllerMemoScript.difficult = GameDifficult.Medium;
                    break;
                case 2:
                    gameControllerMemoScript.difficult = GameDifficult.Hard;
                    break;
                default:
                    break;
            }
        }
        else
        {
            Debug.LogWarning("Unable to find tour item params, default value will used");

            // The fallback is 2×2 with Easy difficulty, unlike the Medium fallback the other games
            // use.
            gameControllerMemoScript.row = 2;
            gameControllerMemoScript.column = 2;
            gameControllerMemoScript.difficult = GameDifficult.Easy;
            
        }

        if (!firstTime)
        {
            firstTime = true;
            // When no image load was started, the game starts immediately with the default
            // texture.
            if (!ChangeMemoCardAtlas(tourItem))
            {
                StartGame();
            }
        }
    }

    private bool ChangeMemoCardAtlas(TourItem tourItem)
    {
        if (tourItem.imageId != null)
        {
            // On success, the loaded texture is applied to the memo atlas and then the game and
            // timer start.
            imageLoading.imageLoadingRetrieveSuccessEvent.AddListener(
            delegate (int imageId, Texture2D imageTexture)
            {
                memoAtlas.spriteMaterial.mainTexture = imageTexture;
                StartGame();
            });
            // On a load error, the default texture is used and the game still starts.
            imageLoading.imageLoadingRetrieveInvalidEvent.AddListener(
            delegate (int imageId, int errorMessageCode, ServicePopUp.ErrorMessageType errorMessageCodeType)
            {
                memoAtlas.spriteMaterial.mainTexture = memoAtlasDefaultTexture;
                StartGame();
            });
            imageLoading.LoadImageWithId(tourItem.imageId.id);
            return true;
        }
        else
        {
            memoAtlas.spriteMaterial.mainTexture = memoAtlasDefaultTexture;
            return false;
        }
    }

    public void GameComplete()
    {
        timeScript.StopTimer();

        // Only answer 0 is posted from this class, since there is no incomplete handler here.
        TourItemAnswer answer = NorvoTorCache.instance.CurrentTourItem.tourItemAnswerList[0];
        DoPostTourItemAnswer(answer, false);
        MusicManagerScript.instance.PlaySoundLoop(MusicManagerScript.instance.NONE);
    }

    #region manage skip
    public void OnGameSkippedMessage(object parameter)
    {
        if (gameObject.activeInHierarchy)
        {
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
        if (base.OnAnswerRetryClickMessage(parameter))
        {
            // Retry goes through StartGame, which starts the timer again along with the
            // controller.
            StartGame();
            return true;
        }
        return false;
    }
    #endregion

    public override void TimeElapsedMessage()
    {
        // The base time-out runs first, and then the loop sound is set to NONE.
        base.TimeElapsedMessage();
        MusicManagerScript.instance.PlaySoundLoop(MusicManagerScript.instance.NONE);
    }

}
