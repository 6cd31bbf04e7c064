/*
 * Scrolls one reel through an NGUI scroll view by re-centring on a fresh child each time centring
 * ends. StartScroll subscribes to the centring and grid events, hides the template and centres on
 * it. Each finished centring drops the child at index maxChildCount - 1, adds a random clone as
 * first sibling and repositions the grid, whose reposition event centres on that clone and
 * restarts the cycle. StopScroll removes both subscriptions, so the loop ends after the current
 * centring.
 */
using UnityEngine;
using System.Collections;

public class PanelSlotItemScrollViewScript : MonoBehaviour {

    [Header("UI")]
    public UIGrid grid;
    public UICenterOnChild centerOnChild;
    public UIScrollView scrollView;

    [Header("Slot Item Clone")]
    public SlotItemSpriteScript slotItemSprite;
    private GameObject newSlotItemSprite;
    private GameObject slotItemSpriteToDestroy;

    [Header("Config")]
    [HideInInspector]
    public int velocity = 15;
    public int maxChildCount = 3;

    void Start () {
	}

    public void StopScroll() {
        centerOnChild.onFinished -= OnFinishedCenterItem;
        grid.onReposition -= OnRepositionCenterItem;
    }

    public void StartScroll() {
        centerOnChild.onFinished += OnFinishedCenterItem;
        grid.onReposition += OnRepositionCenterItem;
        slotItemSprite.gameObject.SetActive(false);
        centerOnChild.CenterOn(slotItemSprite.transform);
    }

    public void SetVelocity(int value) {
        // Speed comes from the centring spring strength, which this sets directly.
        centerOnChild.springStrength = value;
    }

    public void OnFinishedCenterItem() {
        Transform gridTransform = grid.transform;

        // With the default maxChildCount of 3, a grid of three or more children loses the child at
        // index 2 before the new clone is inserted at index 0.
        if (gridTransform.childCount > maxChildCount - 1) {
            slotItemSpriteToDestroy = gridTransform.GetChild(maxChildCount - 1).gameObject;
            grid.RemoveChild(slotItemSpriteToDestroy.transform);
            StartCoroutine(DestroryItem());
        }

        newSlotItemSprite = NGUITools.AddChild(grid.gameObject, slotItemSprite.gameObject);
        newSlotItemSprite.SetActive(true);
        newSlotItemSprite.GetComponent<SlotItemSpriteScript>().SetRandomSprite();
        newSlotItemSprite.transform.SetAsFirstSibling();
        grid.Reposition();
    }

    IEnumerator DestroryItem() {
        // At the end of the frame the scroll view is moved by one cell height along y, to make up
        // for the removed row.
        Destroy(slotItemSpriteToDestroy);
        yield return new WaitForEndOfFrame();
        scrollView.MoveRelative(new Vector3(0, grid.cellHeight, 0));
    }

    private void OnRepositionCenterItem() {
        if (newSlotItemSprite != null) {
            centerOnChild.CenterOn(newSlotItemSprite.transform);
        }
    }
}
