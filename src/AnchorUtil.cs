/*
 * Places a UIWidget in one of three horizontal slots. It rewrites the relative values of the
 * widget's left and right anchors, then has the widget apply them.
 */
using UnityEngine;

/// <summary>
/// Holds anchor fractions for each edge; SetLeftRightAnchor reads only left and right.
/// </summary>
public class AnchorRelative
{
    public AnchorRelative() { }
    public AnchorRelative(float left, float right, float bottom, float top)
    {
        this.left = left;
        this.right = right;
        this.bottom = bottom;
        this.top = top;
    }

    public float left { get; set; }
    public float right { get; set; }
    public float bottom { get; set; }
    public float top { get; set; }
}

public class AnchorAbsolute
{
    public AnchorAbsolute() { }
    public AnchorAbsolute(int left, int right, int bottom, int top)
    {
        this.left = left;
        this.right = right;
        this.bottom = bottom;
        this.top = top;
    }

    public int left { get; set; }
    public int right { get; set; }
    public int bottom { get; set; }
    public int top { get; set; }
}

public class AnchorUtil
{
    public enum PositionObject
    {
        left, center, right
    }

    /// <summary>
    /// Each slot is 0.26 wide, with a 0.11 gap between slots: left spans 0 to 0.26, center 0.37 to
    /// 0.63, right 0.74 to 1. Only the horizontal anchors change.
    /// </summary>
    public static void SetLeftRightAnchor(UIWidget uiWidget, PositionObject positionObject)
    {
        AnchorRelative anchorRelative = null;
        
        switch(positionObject)
        {
            case PositionObject.left:
                anchorRelative = new AnchorRelative(0f, 0.26f, 0f, 0f);
                break;
            case PositionObject.center:
                anchorRelative = new AnchorRelative(0.37f, 0.63f, 0f, 0f);
                break;
            case PositionObject.right:
                anchorRelative = new AnchorRelative(0.74f, 1f, 0f, 0f);
                break;
        }

        uiWidget.leftAnchor.relative = anchorRelative.left;
        uiWidget.rightAnchor.relative = anchorRelative.right;
        
        // ResetAnchors followed by UpdateAnchors applies the new relative values to the widget
        // straight away.
        uiWidget.ResetAnchors();
        uiWidget.UpdateAnchors();
    }
}
