/*
 * Reads four grid coordinates typed into input fields, clears each field, and forwards the values
 * through viewEvent as from-row, from-column, to-row and to-column.
 */
using UnityEngine;
using UnityEngine.UI;

public class View : MonoBehaviour {

    public InputField inputItemFromRow, inputItemFromColumn;
    public InputField inputItemToRow, inputItemToColumn;

    public ViewEvent viewEvent;

    public void onButtonEvent() {

        // int.Parse throws FormatException on empty or non-numeric text. In that case the fields
        // parsed before the failing one have already been cleared, and no event fires.
        int fromRow = int.Parse(inputItemFromRow.text);
        inputItemFromRow.text = string.Empty;

        int fromColumn = int.Parse(inputItemFromColumn.text);
        inputItemFromColumn.text = string.Empty;

        int toRow = int.Parse(inputItemToRow.text);
        inputItemToRow.text = string.Empty;

        int toColumn = int.Parse(inputItemToColumn.text);
        inputItemToColumn.text = string.Empty;
        
        viewEvent.Invoke(fromRow, fromColumn, toRow, toColumn);
    }

    public void OnActiveSwipe() {
        this.gameObject.SetActive(true);
    }
}

[System.Serializable]
public class ViewEvent : UnityEngine.Events.UnityEvent<int, int, int, int> {}
