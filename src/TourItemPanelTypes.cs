/*
 * Maps the current tour item's type string from NorvoTorCache to one of the question panels
 * assigned in the Inspector. It also flags whether that panel is an ad panel. Start makes the
 * first instance the static Instance, and GetTourItemGameObjectType returns a new wrapper on each
 * call, or null for an unknown type.
 */
using UnityEngine;
using System.Collections.Generic;

public class TourItemPanelTypes : MonoBehaviour
{

    /// <summary>
    /// Matched exactly against CurrentTourItem.type in the switch below; SPONSOR_CONTENT is also
    /// compared in QuestionSendResponse's offline branch.
    /// </summary>
    public const string IMAGE_MULTIPLE_TEXT = "tour_item_type.image_multiple_text";
    public const string TEXT_MULTIPLE_IMAGE = "tour_item_type.text_multiple_image";
    public const string TEXT_MULTIPLE_TEXT = "tour_item_type.text_multiple_text";
    public const string RECIPE = "tour_item_type.recipe";
    public const string MEMO_GAME = "tour_item_type.memo_game";
    public const string PUZZLE_GAME = "tour_item_type.puzzle_game";
    public const string AVOID_OBSTACLES_GAME = "tour_item_type.avoid_obstacles";
    public const string ADS_ENGINE = "tour_item_type.ads_engine";
    public const string SPONSOR_CONTENT = "tour_item_type.sponsor_content";
    public const string CRASH_GAME = "tour_item_type.crash_game";
    public const string SIMON_GAME = "tour_item_type.simon_game";
    public const string SUDOKU_GAME = "tour_item_type.sudoku_game";
    public const string FRUIT_GAME = "tour_item_type.fruit_ninja_game";
    public const string FROG_GAME = "tour_item_type.frog_game";

    /// <summary>
    /// Pairs a panel with an ad flag; isAds is true only for ADS_ENGINE and SPONSOR_CONTENT.
    /// </summary>
    public class TourItemGameObjectType
    {
        public TourItemGameObjectType(GameObject gameobject, bool isAds)
        {
            this.Gameobject = gameobject;
            this.isAds = isAds;
        }

        public GameObject Gameobject { get; set; }

        public bool isAds { get; set; }
    }

    /// <summary>
    /// Null until the first instance's Start runs, so a caller that runs earlier gets null.
    /// </summary>
    public static TourItemPanelTypes Instance
    {
        get
        {
            return _tourItemPanelTypes;
        }
    }

    private static TourItemPanelTypes _tourItemPanelTypes = null;

    /// <summary>
    /// Each field must be assigned in the Inspector; an unassigned one is returned inside the
    /// wrapper as a null Gameobject.
    /// </summary>
    [Header("Panels Question")]
    public GameObject QuestionImageMultipleText;
    public GameObject QuestionTextMultipleImage;
    public GameObject QuestionTextMultipleAnswer;
    public GameObject QuestionGameMemo;
    public GameObject QuestionGamePuzzle;
    public GameObject QuestionGameAvoidObstacoles;
    public GameObject QuestionAds;
    public GameObject QuestionGameCrash;
    public GameObject QuestionGameSimon;
    public GameObject QuestionGameSudoku;
    public GameObject QuestionGameFruit;
    public GameObject QuestionGameFrog;

    void Start()
    {
        // The first instance wins; later instances never replace it.
        if (_tourItemPanelTypes == null)
        {
            _tourItemPanelTypes = this;
        }
    }

    /// <summary>
    /// Builds a new wrapper on each call. Callers must check for null, which is returned when the
    /// type matches no case.
    /// </summary>
    public TourItemPanelTypes.TourItemGameObjectType GetTourItemGameObjectType()
    {
        TourItemPanelTypes.TourItemGameObjectType tourItemGameObjectType = null;

        string type = NorvoTorCache.instance.CurrentTourItem.type;
        switch (type)
        {
            case IMAGE_MULTIPLE_TEXT:
                tourItemGameObjectType = new TourItemPanelTypes.TourItemGameObjectType(QuestionImageMultipleText, false);
                break;
            case TEXT_MULTIPLE_IMAGE:
                tourItemGameObjectType = new TourItemPanelTypes.TourItemGameObjectType(QuestionTextMultipleImage, false);
                break;
            case TEXT_MULTIPLE_TEXT:
                tourItemGameObjectType = new TourItemPanelTypes.TourItemGameObjectType(QuestionTextMultipleAnswer, false);
                break;
            // RECIPE reuses the text multiple answer panel.
            case RECIPE:
                tourItemGameObjectType = new TourItemPanelTypes.TourItemGameObjectType(QuestionTextMultipleAnswer, false);
                break;
            case MEMO_GAME:
                tourItemGameObjectType = new TourItemPanelTypes.TourItemGameObjectType(QuestionGameMemo, false);
                break;
            case PUZZLE_GAME:
                tourItemGameObjectType = new TourItemPanelTypes.TourItemGameObjectType(QuestionGamePuzzle, false);
                break;
            case AVOID_OBSTACLES_GAME:
                tourItemGameObjectType = new TourItemPanelTypes.TourItemGameObjectType(QuestionGameAvoidObstacoles, false);
                break;
            // Both ad types share QuestionAds and are the only ones flagged as ads.
            case ADS_ENGINE:
                tourItemGameObjectType = new TourItemPanelTypes.TourItemGameObjectType(QuestionAds, true);
                break;
            case SPONSOR_CONTENT:
                tourItemGameObjectType = new TourItemPanelTypes.TourItemGameObjectType(QuestionAds, true);
                break;
            case CRASH_GAME:
                tourItemGameObjectType = new TourItemPanelTypes.TourItemGameObjectType(QuestionGameCrash, false);
                break;
            case SIMON_GAME:
                tourItemGameObjectType = new TourItemPanelTypes.TourItemGameObjectType(QuestionGameSimon, false);
                break;
            case SUDOKU_GAME:
                tourItemGameObjectType = new TourItemPanelTypes.TourItemGameObjectType(QuestionGameSudoku, false);
                break;
            case FRUIT_GAME:
                tourItemGameObjectType = new TourItemPanelTypes.TourItemGameObjectType(QuestionGameFruit, false);
                break;
            case FROG_GAME:
                tourItemGameObjectType = new TourItemPanelTypes.TourItemGameObjectType(QuestionGameFrog, false);
                break;
            // An unknown type, including a null one, only logs an error, and the method returns
            // null.
            default:
                Debug.LogError(string.Format("GetPanelAsGameObject - tourItem with type invalid!!! ({0})", type));
                break;
        }

        return tourItemGameObjectType;
    }
}
