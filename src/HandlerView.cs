/*
 * Unity component that builds the on-screen grid with NGUI and shows the four score counters.
 * Start sets the UIGrid line width to the controller's column count and hides the item template;
 * OnItemGridCreation then clones the template as a child for each cell, names it by row and column
 * and links its ItemCandyScript to the model Item at that place.
 */
using UnityEngine;

public class HandlerView : MonoBehaviour {

    public HandlerController handlerController;    //riferimento al file HanderController
    public UIGrid uiGrid;

	/*score*/
    [Header("UISprites")]
    public UISprite[] spScoreArray;

    [Header("UILabel")]
    public UILabel labelMoves;//dovrebbe essere sempre visibile nell'intero gameplay
    public UILabel scoreAmpoule;
    public UILabel scoreHelmet;
    public UILabel scoreSun;
    public UILabel scoreAtom;
    public UILabel labelNotCombination;

    [Header("GameObject")]
    public GameObject itemUIPrefab;

    void Start() {
        uiGrid.maxPerLine = handlerController.column;
        itemUIPrefab.SetActive(false);
    }

    public GameObject OnItemGridCreation(int row, int column) {
        string itemName = string.Format("Item {0},{1}", row, column);

        GameObject item = NGUITools.AddChild(gameObject, itemUIPrefab);//creo un item nella scena

        item.GetComponent<ItemCandyScript>().modelItem = (handlerController.GetItemByRowAndColumn(row, column));

        item.name = itemName;

        return item;
    }

    /// <summary>
    /// Negative scores are shown as 0; scoreA to scoreD go to the ampoule, helmet, sun and atom
    /// labels in that order.
    /// </summary>
    public void OnSettingScoreView(int scoreA, int scoreB, int scoreC, int scoreD) {
        string sep = string.Empty;

        if (scoreA < 0) {
            scoreA = 0;
        }

        if (scoreB < 0) {
            scoreB = 0;
        }

        if (scoreC < 0) {
            scoreC = 0;
        }

        if (scoreD < 0) {
            scoreD = 0;
        }

        scoreAmpoule.text = sep + scoreA;
        scoreHelmet.text = sep + scoreB;
        scoreSun.text = sep + scoreC;
        scoreAtom.text = sep + scoreD;
    }
}
