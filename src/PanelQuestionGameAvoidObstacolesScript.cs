/*
 * Connects a quiz panel to an obstacle-avoidance game. When the panel finishes animating in, it
 * reads the current tour item from NorvoTorCache, starts the game with the item's image id and
 * shows the image description. A refresh maps the DIFFICULT parameter onto the controller. A
 * tutorial runs on entry only while the "tutorialAvoidObstacoles" pref is absent; Awake writes
 * that pref when enableTutorial is off, and the tutorial's end writes it and generates obstacles.
 * Complete, incomplete and skip stop the timer and post answer 0 or 1, retry restarts the game,
 * and reload starts it again from the same image.
 */
using UnityEngine;
using System;

public class PanelQuestionGameAvoidObstacolesScript : AbstractPanelQuestion
{
    /// <summary>
    /// Key searched for in the tour item's parameter list; its value is parsed as an integer where
    /// 0, 1 and 2 select a difficulty.
    /// </summary>
    public const string PARAM_KEY_DIFFICULT = "DIFFICULT";


    [Header("Component")]
    public GameControllerAvoidObstacolesScript gameControllerAvoidScript;
    public UIButton buttonSound;
    public UIButton buttonMusic;
    public UILabel lblAuthor;

    /// <summary>
    /// When false, Awake stores the tutorial pref up front, so OnPanelAnimationInComplete finds it
    /// and never starts the tutorial.
    /// </summary>
    public bool enableTutorial;

    private bool isImageLoaded;

    //GGN-1345 Tutorial
    private TutorialDataScript tutorialData;
    private void Awake()
    {
        // Unity calls only this most-derived Awake, so the base setup runs only through this
        // explicit call.
        base.Awake();
        // The tutorial component must sit on the same GameObject; if it is missing, tutorialData
        // stays null and starting the tutorial throws NullReferenceException.
        tutorialData = GetComponent<TutorialDataScript>();
        //GGN-1345 disable tutorial
        if (!enableTutorial)
        {
            PlayerPrefUtil.Merge("tutorialAvoidObstacoles", "true");
        }
    }

    public override void StartQuestionMessage()
    {
        base.StartQuestionMessage();
    }

    void RestartGame()
    {
        gameControllerAvoidScript.RestartGame();
    }

    public void OnPanelAnimationInComplete()
    {
        // Nothing starts while the panel is inactive in the hierarchy, so a hidden panel never
        // launches a game.
        if (gameObject.activeInHierarchy)
        {
            TourItem tourItem = NorvoTorCache.instance.CurrentTourItem;
            if (tourItem != null)
            {
                // The tour item must carry an imageId; if it is null, this line throws before the
                // game or the label is touched.
                int imageId = tourItem.imageId.id;
                gameControllerAvoidScript.StartGame(imageId);

                //GGN-1345 Cheack if tutorial was played
                if ( ! PlayerPrefUtil.Exits("tutorialAvoidObstacoles"))
                {
                    //GGN1345 Tutorial end: generate obstacles
                    tutorialData.tutorialEndEvent.AddListener(
                        delegate ()
                        {
                            // Storing the pref here marks the tutorial as played, so later entries
                            // skip it; obstacles are generated only after the tutorial ends.
                            PlayerPrefUtil.Merge("tutorialAvoidObstacoles", "true");
                            gameControllerAvoidScript.GenerateObstacoles();
                        });
                    // The end listener is added before the tutorial starts, so an end event raised
                    // during the start still reaches it.
                    tutorialData.StartTutorial();
                }

                lblAuthor.text = tourItem.imageId.description;

            }
        }
    }

    public void ImageLoaded()
    {
        if (!isImageLoaded)
        {
            isImageLoaded = true;
        }
    }

    /// <summary>
    /// The signature matches the image loader's error callback of (id, code, type); the id is
    /// dropped and only the code and type reach the popup.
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

    /// <summary>
    /// Returns false when the base refresh fails or there is no current tour item, and true once
    /// the controller has its difficulty.
    /// </summary>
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
        // Array.Find returns null when no parameter has the DIFFICULT key, and the difficulty then
        // stays as it was. For example, a value of "2" gives Hard, "5" falls to default and
        // changes nothing, and non-numeric text makes Int32.Parse throw FormatException.
        TourItemParam tourItemParam = Array.Find(tourItem.tourItemParamList, item => item.tkey == PanelQuestionGameAvoidObstacolesScript.PARAM_KEY_DIFFICULT);
        if (tourItemParam != null)
        {
            switch (Int32.Parse(tourItemParam.tvalue))
            {
                case 0:
                    gameControllerAvoidScript.difficult = GameDifficult.Easy;
                    break;
                case 1:
                    gameControllerAvoidScript.difficult = GameDifficult.Medium;
                    break;
                case 2:
                    gameControllerAvoidScript.difficult = GameDifficult.Hard;
                    break;
                default:
                    break;
            }
        }
    }

    public void GameComplete()
    {
        timeScript.StopTimer();

        // A completed game posts the first answer and an incomplete one posts the second, so
        // tourItemAnswerList needs at least two entries.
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
            timeScript.StopTimer();
            // The game is stopped before posting, so it does not keep running behind the answer.
            gameControllerAvoidScript.StopGame();

            TourItemAnswer answer = NorvoTorCache.instance.CurrentTourItem.tourItemAnswerList[0];
            // A skip posts the same answer as completion; the extra true argument is the only
            // difference from GameComplete's call.
            DoPostTourItemAnswer(answer, false, true);
        }
    }
    #endregion

    #region manage retry
    public override bool OnAnswerRetryClickMessage(object parameter)
    {
        // The game restarts only when the base class accepts the retry, and the base result is
        // passed back.
        if (base.OnAnswerRetryClickMessage(parameter))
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
        // Reload restarts the game only when the base handled the message and the panel is active.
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
        // Starts the game with the same image id as panel entry, but without the tutorial check or
        // the label update.
        gameControllerAvoidScript.StartGame(tourItem.imageId.id);
    }
    #endregion
}
