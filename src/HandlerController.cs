/*
 * Links a tile-matching grid model to its on-screen cells. Start builds the Grid, creates one view
 * object per cell, gives each item type a random atlas sprite and makes a HandlerEngine over the
 * grid, then steps it; StartGame sets targets and moves from the difficulty before stepping again.
 * Swipes become engine steps: the touched sprite is traced to its cell Item and to the neighbour
 * in the swipe direction. The remaining public methods turn Items into their view objects and pass
 * them on through UnityEvents, or update scores, moves and labels, while VerifyConditionGame
 * decides win or loss.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class HandlerController : MonoBehaviour
{
    [Header("Int")]
    public int scoreA;
    public int scoreB;
    public int scoreC;
    public int scoreD;
    public int row;
    public int column;

    public ViewGeneration generation;
    public ViewTranslation traslation;
    public ViewSwap viewSwap;

    [Header("Engine")]
    public HandlerEngine handlerEngine;
    public HandlerView handlerView;
    public UIAtlas atlas;

    [Header("Events")]
    public ControllerEventSwap swapEvent;
    public ControllerEventDestruction destructionEvent;
    public ControllerEventTranslation translationEvent;
    public ControllerEventGeneration generationEvent;
    public ControllerEventHelpSwipe helpSwipeEvent;
    public ControllerEventEndedHelpSwipe endHelpSwipe;
    public OnCompleteGameCrash completeGame;
    public OnIncompleteGameCrash incompleteGame;

    public bool helpActiveMove;
    public GameDifficult difficult = GameDifficult.Hard;
    public int minCombinationCondition = 3;
    public bool isDebug;
    public int moves = 5;
    public GameObject swipe;

    private Grid grid;
    /// <summary>
    /// Links each model Item in the grid to the view object created for its cell; built once in
    /// Start, so every lookup assumes the Item belongs to this grid.
    /// </summary>
    private Dictionary<Item, GameObject> mappingViewModelGrid;
    /// <summary>
    /// Item type to the atlas sprite drawn for it, shuffled anew each time the component starts.
    /// </summary>
    private Dictionary<Item.ItemType, UISpriteData> mappingTypeSprite;
    /// <summary>
    /// The two cells of the latest swipe, kept so OnCombinationSwipe can report them after the
    /// engine decides.
    /// </summary>
    private GameObject currentGameobjectFrom;
    private GameObject currentGameobjectTo;
    /// <summary>
    /// Set by OnRestartGame so the next full-grid redraw calls StartGame.
    /// </summary>
    private bool isOnRestartGame;

    private void Awake()
    {
        // The swipe object stays hidden until SetSwipeStatus(true) is called.
        SetSwipeStatus(false);
    }

    private void Start()
    {
        OnStartedConditionGame();
    }

    public void StartGame()
    {
        SetStartedAim();
        handlerView.OnSettingScoreView(scoreA, scoreB, scoreC, scoreD);
        handlerEngine.Step();
    }

    private void SetStartedAim()
    {
        SetDifficult();
        OnTweenAlphaEvent();
    }

    private void OnTweenAlphaEvent()
    {
        handlerView.labelMoves.GetComponent<TweenAlpha>().PlayForward();
        // The label fades out, its text changes after half a second, then it fades back in.
        Invoke("SetAlphaLabelMoves", 0.5f);
    }

    private void SetAlphaLabelMoves()
    {
        // The localized pattern receives the move count as its only argument.
        handlerView.labelMoves.text = string.Format(LanguageLoader.instance.GetWordByPageField("common", "moves"), moves);
        handlerView.labelMoves.GetComponent<TweenAlpha>().PlayReverse();
    }

    public void OnRestartGame()
    {
        // The flag makes the next OnTranslationGrid call StartGame, which restores targets and
        // moves.
        isOnRestartGame = true;
        handlerEngine.Step();
        ResetSpritesGrid();
    }

    private void OnStartedConditionGame()
    {
        // Order matters: the view map needs the grid's items, and the engine is built on the same
        // grid before its first Step.
        grid = new Grid(row, column);
        InitializeMapItemsGameObject();
        InitializeMapItemtypeSprite();
        handlerEngine = new HandlerEngine(this, minCombinationCondition, grid);
        handlerEngine.Step();
    }

    private void SetDifficult()
    {
        switch (difficult)
        {
            case GameDifficult.Easy:
                // Easy needs six of each type in ten moves; Medium eight of each in ten, Hard ten
                // of each in eleven.
                scoreA = 6;
                scoreB = 6;
                scoreC = 6;
                scoreD = 6;
                moves = 10;
                break;
            case GameDifficult.Medium:
                scoreA = 8;
                scoreB = 8;
                scoreC = 8;
                scoreD = 8;
                moves = 10;
                break;
            case GameDifficult.Hard:
                scoreA = 10;
                scoreB = 10;
                scoreC = 10;
                scoreD = 10;
                moves = 11;
                break;
        }
    }

    public Item GetItemByRowAndColumn(int row, int col)
    {
        return grid.GetItem(row, col);
    }

    private void InitializeMapItemtypeSprite()
    {
        mappingTypeSprite = new Dictionary<Item.ItemType, UISpriteData>();
        List<UISpriteData> listSprite = RandomSprites(atlas.spriteList);
        Item.ItemType[] itemTypes = (Item.ItemType[])Enum.GetValues(typeof(Item.ItemType));
        for (int i = 0; i < itemTypes.Length; i++)
        {
            // i is the enum position, so each type takes the sprite and score slot at its own
            // position and the N position is left unused; the atlas needs at least as many sprites
            // as the enum has values.
            if (!itemTypes[i].Equals(Item.ItemType.N))
            {
                mappingTypeSprite.Add(itemTypes[i], listSprite[i]);
                handlerView.spScoreArray[i].spriteName = listSprite[i].name;
            }
        }
    }

    private List<UISpriteData> RandomSprites(List<UISpriteData> sprites)
    {
        System.Random rnd = new System.Random();
        // Copies into a new list so the atlas's own spriteList keeps its order.
        UISpriteData[] tempSprites = new UISpriteData[sprites.Count];
        sprites.CopyTo(tempSprites);
        List<UISpriteData> spriteList = new List<UISpriteData>(tempSprites);
        // Shuffles by one random key drawn per sprite.
        spriteList = spriteList.OrderBy(item => rnd.Next()).ToList();
        return spriteList;
    }

    private void ResetSpritesGrid()
    {
        GameObject itemGrid;
        Item[][] data = grid.GetData();
        for (int row = 0; row < grid.GetRowCount(); row++)
        {
            for (int col = 0; col < grid.GetColumnCount(); col++)
            {
                itemGrid = mappingViewModelGrid[data[row][col]];
            }
        }
    }

    private void InitializeMapItemsGameObject()
    {
        mappingViewModelGrid = new Dictionary<Item, GameObject>();
        Item[][] data = grid.GetData();

        GameObject itemGrid;
        for (int row = 0; row < grid.GetRowCount(); row++)
        {
            for (int col = 0; col < grid.GetColumnCount(); col++)
            {
                // The view creates one object per cell in row-major order, and each is keyed by
                // the Item at that position.
                itemGrid = handlerView.OnItemGridCreation(row, col);
                mappingViewModelGrid.Add(data[row][col], itemGrid);
            }
        }
    }

    public void OnSettingMoves()
    {
        moves--;
        OnTweenAlphaEvent();
    }

    public void OnRegenerationAndTraslationGrid()
    {
        MusicManagerScript.instance.PlaySound(MusicManagerScript.instance.SLOT_LEVER);
        // The no-combination label stays visible for two seconds while the whole grid is redrawn.
        handlerView.labelNotCombination.gameObject.SetActive(true);
        OnTranslationGrid();
        Invoke("SetFalseLabelNotCombination", 2);
    }

    public void OnSetTypeGrid()
    {
        Item[][] data = grid.GetData();
        for (int row = 0; row < grid.GetRowCount(); row++)
        {
            for (int col = 0; col < grid.GetColumnCount(); col++)
            {
                OnSetTypeItem(data[row][col]);
            }
        }
    }

    public void OnSetTypeItem(Item item)
    {
        string nameSprite = mappingTypeSprite[item.type].name;
        GameObject itemGrid = mappingViewModelGrid[item];

        itemGrid.GetComponent<ItemCandyScript>().SetChildSpriteName(nameSprite);
    }

    public void OnTranslationGridWithDelay()
    {
        Invoke("OnTranslationGrid", 1f);
    }

    public void OnTranslationGrid()
    {
        GameObject itemGrid;
        Item[][] data = grid.GetData();
        for (int row = 0; row < grid.GetRowCount(); row++)
        {
            for (int col = 0; col < grid.GetColumnCount(); col++)
            {
                itemGrid = mappingViewModelGrid[data[row][col]];
                // Every cell is translated and repainted, not only the ones that changed.
                traslation.TranslateItem(itemGrid);
            }
        }
        OnSetTypeGrid();
        MusicManagerScript.instance.PlaySound(MusicManagerScript.instance.SLOT_LEVER);

        if (isOnRestartGame)
        {
            // The flag is cleared before StartGame so later redraws do not start the round again.
            isOnRestartGame = false;
            StartGame();
        }
    }

    private void SetFalseLabelNotCombination()
    {
        handlerView.labelNotCombination.gameObject.SetActive(false);
    }

    public void OnDestructionItems(HashSet<Item> destructionItemsList)
    {
        List<GameObject> resultList = new List<GameObject>();
        foreach (Item item in destructionItemsList)
        {
            // Items without a view object are dropped rather than failing the lookup.
            if (mappingViewModelGrid.ContainsKey(item))
            {
                resultList.Add(mappingViewModelGrid[item]);
            }
        }
        destructionEvent.Invoke(resultList);
    }

    public void SetSwipeStatus(bool valid)
    {
        swipe.SetActive(valid);
    }

    public void OnTranslationItems(List<Pair> listPairItems)
    {
        List<GameObject> listSourceTargetItem = new List<GameObject>();
        List<GameObject> listDestinationTargetItem = new List<GameObject>();
        // With nothing to move there is no animation to wait for, so the engine is stepped at
        // once; otherwise both lists share indices, source i moving to destination i.
        if (listPairItems.Count > 0)
        {
            foreach (Pair pair in listPairItems)
            {
                listSourceTargetItem.Add(mappingViewModelGrid[pair.itemFrom]);
                listDestinationTargetItem.Add(mappingViewModelGrid[pair.itemTo]);
            }

            translationEvent.Invoke(listSourceTargetItem, listDestinationTargetItem);
        }
        else
        {
            OnNextStep();
        }
    }

    public void OnGenerationItems(List<Item> listNewTypeItems)
    {
        GameObject itemGrid;
        // Counts down so listeners can tell the last item: three items are sent with 2, 1 and 0.
        int remainingCount = listNewTypeItems.Count;
        foreach (Item item in listNewTypeItems)
        {
            string nameSprite = mappingTypeSprite[item.type].name;
            itemGrid = mappingViewModelGrid[item];
            remainingCount--;

            generationEvent.Invoke(itemGrid, nameSprite, remainingCount);
        }
    }

    public void OnNextStep()
    {
        handlerEngine.Step();
    }

    public void OnSwapEvent(SwipeData data)
    {
        if (data.target != null)
        {
            // The swipe hits a child sprite; the mapped cell object is its parent.
            currentGameobjectFrom = GetFather(data.target);
            Item itemFrom = GetItemFromMap(currentGameobjectFrom);
            Item itemTo = GetSecondTarget(itemFrom, data.SwipeDirection);
            // A swipe off the grid edge yields null and is ignored.
            if (itemTo != null)
            {
                currentGameobjectTo = mappingViewModelGrid[itemTo];
                handlerEngine.Step(itemFrom, itemTo);
            }
        }

    }

    /// <summary>
    /// Same lookup as OnSwapEvent, but only passes the pair to viewSwap for the in-motion display;
    /// the engine is not stepped.
    /// </summary>
    public void OnSwapMovedEvent(SwipeData data)
    {
        if (data.target != null)
        {
            currentGameobjectFrom = GetFather(data.target);
            Item itemFrom = GetItemFromMap(currentGameobjectFrom);
            Item itemTo = GetSecondTarget(itemFrom, data.SwipeDirection);
            if (itemTo != null)
            {
                currentGameobjectTo = mappingViewModelGrid[itemTo];
                viewSwap.OnSwapMovedEvent(currentGameobjectFrom, currentGameobjectTo, data);
            }
        }
    }

    public bool VerifyConditionGame()
    {
        bool isConditionFinished = false;
        // The goal is checked first, so clearing the last targets on the last move counts as a
        // win: moves 0 with every score at 0 calls completeGame.
        if (CheckAim())
        {
            isConditionFinished = true;
            Debug.Log("Obiettivo raggiunto");
            completeGame.Invoke();
        }
        else if (moves == 0)
        {
            isConditionFinished = true;
            Debug.Log("MOSSE FINITE");
            incompleteGame.Invoke();
        }
        return isConditionFinished;
    }

    public bool CheckAim()
    {
        // Scores can go negative when a move clears more than needed; at or below zero counts as
        // done.
        if (scoreA <= 0 &&
            scoreB <= 0 &&
            scoreC <= 0 &&
            scoreD <= 0)
        {
            return true;
        }
        else
        {
            return false;
        }

    }

    public void OnSettingScore(HashSet<Item> resultList)
    {
        // Each cleared item lowers its type's counter by one; types other than A to D, such as N,
        // are not counted.
        foreach (Item item in resultList)
        {
            if (item.type.Equals(Item.ItemType.A))
            {
                scoreA--;
            }
            else if (item.type.Equals(Item.ItemType.B))
            {
                scoreB--;
            }
            else if (item.type.Equals(Item.ItemType.C))
            {
                scoreC--;
            }
            else if (item.type.Equals(Item.ItemType.D))
            {
                scoreD--;
            }
        }
        handlerView.OnSettingScoreView(scoreA, scoreB, scoreC, scoreD);
    }

    #region Swipe methods
    private GameObject GetFather(GameObject child)
    {
        return child.transform.parent.gameObject;
    }

    private Item GetItemFromMap(GameObject target)
    {
        Item result = null;
        // Scans every pair and returns the last matching key, or null when the object is not a
        // mapped cell.
        foreach (KeyValuePair<Item, GameObject> pairItem in mappingViewModelGrid)
        {
            if (pairItem.Value.Equals(target))
            {
                result = pairItem.Key;
            }
        }
        return result;
    }

    private Vector3 RayDirection(Swipe.Directional directional)
    {
        Vector3 result = Vector3.zero;
        if (directional == Swipe.Directional.top)
        {
            result = Vector3.up;
        }
        else if (directional == Swipe.Directional.bottom)
        {
            result = Vector3.down;
        }
        else if (directional == Swipe.Directional.right)
        {
            result = Vector3.right;
        }
        else if (directional == Swipe.Directional.left)
        {
            result = Vector3.left;
        }
        return result;
    }

    private bool ValidIndex(int row, int column)
    {
        // Row and column must each lie between 0 and their count minus 1.
        return row >= 0 && column >= 0 && row < grid.GetRowCount() && column < grid.GetColumnCount();
    }

    private bool CheckGreater(int aimType, int type)
    {
        return type >= aimType;
    }

    private Item GetSecondTarget(Item item, Swipe.Directional directional)
    {
        Item result = null;
        int rowTmp = item.GetRow();
        int colTmp = item.GetColumn();

        // Top decreases the row, so row 0 is the top line; from row 0 a top swipe checks row -1
        // and returns null.
        if (directional.Equals(Swipe.Directional.top))
        {
            rowTmp--;
            if (ValidIndex(rowTmp, colTmp))
            {
                result = grid.GetItem(rowTmp, colTmp);
            }
        }
        else if (directional.Equals(Swipe.Directional.bottom))
        {
            rowTmp++;
            if (ValidIndex(rowTmp, colTmp))
            {
                result = grid.GetItem(rowTmp, colTmp);
            }
        }
        else if (directional.Equals(Swipe.Directional.right))
        {
            colTmp++;
            if (ValidIndex(rowTmp, colTmp))
            {
                result = grid.GetItem(rowTmp, colTmp);
            }
        }
        else if (directional.Equals(Swipe.Directional.left))
        {
            colTmp--;
            if (ValidIndex(rowTmp, colTmp))
            {
                result = grid.GetItem(rowTmp, colTmp);
            }
        }

        return result;
    }
    #endregion

    public void OnHelpSwipe(List<Item> itemsList)
    {
        List<GameObject> listTarget = new List<GameObject>();
        foreach (Item item in itemsList)
        {
            // Each item must be in the view map or the lookup throws.
            listTarget.Add(mappingViewModelGrid[item]);
        }
        helpSwipeEvent.Invoke(listTarget);
    }

    public void OnEndHelpSwipe()
    {
        endHelpSwipe.Invoke();
    }


    public void OnCombinationSwipe(bool validSwipe)
    {
        // Reports the pair stored by the latest OnSwapEvent or OnSwapMovedEvent.
        swapEvent.Invoke(currentGameobjectFrom, currentGameobjectTo, validSwipe);
    }
}

[System.Serializable]
public class ControllerEventSwap : UnityEvent<GameObject, GameObject, bool>
{
}

[System.Serializable]
public class ControllerEventDestruction : UnityEvent<List<GameObject>>
{
}

[System.Serializable]
public class ControllerEventTranslation : UnityEvent<List<GameObject>, List<GameObject>>
{
}

/// <summary>
/// Carries the cell object, its new sprite name and how many items remain after it.
/// </summary>
[System.Serializable]
public class ControllerEventGeneration : UnityEvent<GameObject, string, int>
{
}

[System.Serializable]
public class ControllerEventHelpSwipe : UnityEvent<List<GameObject>>
{
}

[System.Serializable]
public class ControllerEventEndedHelpSwipe : UnityEvent
{
}

[System.Serializable]
public class OnCompleteGameCrash : UnityEvent
{
}

[System.Serializable]
public class OnIncompleteGameCrash : UnityEvent
{
}
