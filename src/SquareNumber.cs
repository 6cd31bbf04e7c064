/*
 * Wraps one sudoku square as two GameObjects, a UILabel for the digit and a UITexture for the
 * background. It also holds a destination tag that tells generated clues from user-entered digits.
 * The label and texture components are fetched once in the constructor.
 */
using UnityEngine;

public class SquareNumber {

    private GameObject number, background;
    private SquareDestination destination;
    private UILabel lbl;
    private UITexture tex;

    /// <summary>
    /// GENERATED marks a given clue, USER a correct user entry and UNDEFINED an empty cell.
    /// SudokuManager sets BASE.
    /// </summary>
    public enum SquareDestination
    {
        GENERATED, USER, BASE, UNDEFINED
    }

    public SquareNumber(GameObject pFore, GameObject pBack)
    {
        number = pFore;
        background = pBack;
        lbl = number.GetComponent<UILabel>();
        tex = background.GetComponent<UITexture>();

    }

    public string getLabel()
    {
        return lbl.text;
    }

    public void setLabel(string pText)
    {
        lbl.text = pText;
    }

    public void setColor(Color foreColor)
    {
        lbl.color = foreColor;
    }

    public void setBackgroundColor(Color backgroundColor)
    {
        tex.color = backgroundColor;
    }

    public void setShowBackground(bool value)
    {
        // Only the background changes here; the digit label stays visible.
        background.SetActive(value);
    }

    public void setActive(bool value)
    {
        number.SetActive(value);
        background.SetActive(value);
    }

    public bool isActive()
    {
        // Only the number object is checked, because setActive always switches both together.
        return number.activeSelf;
    }

    public void setDestination(SquareDestination tp)
    {
        destination = tp;
    }

    public SquareDestination getDestination()
    {
        return destination;
    }

    public bool isUser()
    {
        return destination == SquareDestination.USER;
    }

    public bool isGenerated()
    {
        return destination == SquareDestination.GENERATED;
    }

    public bool equals(GameObject numberGo)
    {
        // The comparison is by object identity, so a raycast hit on the label finds its square. A
        // hit on the background does not match.
        return numberGo == number;
    }

    public void setPosition(float x, float y)
    {
        number.transform.localPosition = new Vector3(x, y, 0);
        background.transform.localPosition = new Vector3(x, y, 0);
    }

    public void setDimension(int width)
    {
        number.GetComponent<UIWidget>().SetDimensions(width, width);
        lbl.fontSize = width;
        // The background is two units narrower than the label, and both share the position that
        // setPosition gives them.
        background.GetComponent<UIWidget>().SetDimensions(width - 2, width - 2);
    }

}
