/*
 * Animates one reel of three cloned items with an iTween value tween instead of a scroll view.
 * Each pass tweens a value from 0 to two cell heights and moves the grid by each change. Passing
 * one cell height picks a random sprite name, and the end of the pass sets a flag that makes the
 * next Update rename the first and last items. A stop request is honoured at the end of the
 * current pass by one last eased pass, after which no pass follows.
 */
using UnityEngine;

public class PanelSlotItemScrollViewScriptN : MonoBehaviour {

    [Header("UI")]
    public UIGrid grid;

    [Header("Slot Item Clone")]
    public SlotItemSpriteScript slotItemSprite;
    private UISprite firstSlotItemSprite;
    private UISprite lastSlotItemSprite;
    private string newSpriteName;
    private string stopSpriteName;
    private bool bRandomSprite;
    private bool bSwapSprite;
    private bool bStop;
    private bool bStopped;
    /// <summary>
    /// Keeps the last value of the previous pass, so the first update of a new pass, which starts
    /// again near 0, moves the grid back up by about two cell heights before it moves on.
    /// </summary>
    private float oldScrollValue;

    [Header("Config")]
    public int velocity = 5;
    public bool autostart = true;
    private int childCount = 3;

    void Start () {
        slotItemSprite.gameObject.SetActive(false);
        for (int i = 0; i < childCount; i++) {
            CreateRandomSlotItemSprite();
        }

        Transform gridTransform = grid.transform;
        firstSlotItemSprite = gridTransform.GetChild(0).GetComponent<UISprite>();
        lastSlotItemSprite = gridTransform.GetChild(childCount - 1).GetComponent<UISprite>();
        grid.Reposition();

        if (autostart) {
            // Invoke, like iTween's onupdate and oncomplete, finds the method by its name string,
            // so renaming those methods stops them being called.
            Invoke("StartScroll", 0.5f);
        }
    }

    public void StopScrollWithSpriteName(string spriteName) {
        stopSpriteName = spriteName;
        bStop = true;
    }

    public void StartScroll() {
        bStop = false;
        bStopped = false;
        ScrollGrid(iTween.EaseType.linear);
    }

    public void SetVelocity(int value) {
        velocity = value;
    }

    private void ScrollGrid(iTween.EaseType easeType) {
        // Speed rather than time sets the duration, so a higher velocity makes each two-cell pass
        // shorter.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0,
                                               "to", grid.cellHeight * 2,
                                               "speed", velocity,
                                               "delay", 0f,
                                               "onupdatetarget", gameObject,
                                               "onupdate", "OnUpdateCenterItem",
                                               "oncomplete", "OnFinishedCenterItem",
                                               "easetype", easeType
                                               ));
    }

    private void OnFinishedCenterItem() {
        bRandomSprite = false;
        bSwapSprite = true;

        // The reel keeps looping while no stop is requested. Once one is, a single easeOutCirc
        // pass plays with the stop sound, and because bStopped is set, that pass's own completion
        // starts nothing more.
        if (!bStop) {
            ScrollGrid(iTween.EaseType.linear);
        }
        else if (!bStopped) {
            bStopped = true;
            ScrollGrid(iTween.EaseType.easeOutCirc);
            MusicManagerScript.instance.PlaySound(MusicManagerScript.instance.SLOT_STOP);
        }
    }

    private void OnUpdateCenterItem(float value) {
        float localPositionY = value - oldScrollValue;
        grid.transform.localPosition += new Vector3(0, -localPositionY, 0);
        oldScrollValue = value;
        if (!bRandomSprite && value > grid.cellHeight) {
            bRandomSprite = true;
            newSpriteName = slotItemSprite.GetRandomSpriteName();
        }
    }

    private void Update() {
        if (bSwapSprite) {
            bSwapSprite = false;
            SwapSprites();
        }
    }

    private void SwapSprites() {
        // This local holds the first item's current name, which moves to the last item. If a stop
        // is in effect and the stop name is empty, the random name picked during this pass is used
        // instead.
        string newSpriteName = firstSlotItemSprite.spriteName;
        if (bStop && stopSpriteName.Equals(string.Empty)) {
            stopSpriteName = this.newSpriteName;
        }

        firstSlotItemSprite.spriteName = !bStop ? this.newSpriteName : stopSpriteName;
        lastSlotItemSprite.spriteName = newSpriteName;
    }

    private void CreateRandomSlotItemSprite() {
        GameObject newSlotItemSprite = NGUITools.AddChild(grid.gameObject, slotItemSprite.gameObject);
        newSlotItemSprite.SetActive(true);
        newSlotItemSprite.GetComponent<SlotItemSpriteScript>().SetRandomSprite();
    }
}
