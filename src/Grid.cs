/*
 * Holds the board as a jagged array of Item objects indexed [row][column], each created with its
 * own coordinates, type N and valid. Rows are handed out as the stored arrays and columns as new
 * arrays of the same Item objects, so the engines that change an item's type or validity through
 * either view change the grid itself. The print methods log the board by type or by validity.
 */
using UnityEngine;

public class Grid {

    protected Item[][] items;
    int rowCount;
    int columnCount;

    public Grid(int rowCount, int columnCount) {
        this.rowCount = rowCount;
        this.columnCount = columnCount;

        items = new Item[rowCount][];

        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++) {

            Item[] row = new Item[columnCount];

            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++) {
                items[rowIndex] = row;
                Item item = new Item(rowIndex, columnIndex);
                items[rowIndex][columnIndex] = item;
            }
        }
    }

    public int GetRowCount() {
        return rowCount;
    }

    public int GetColumnCount() {
        return columnCount;
    }

    public Item[][] GetData() {
        return items;
    }

    public Item GetItem(int indexRow, int indexColumn) {
        return items[indexRow][indexColumn];
    }

    /// <summary>
    /// Returns the stored row array itself, not a copy.
    /// </summary>
    public Item[] GetRowAtIndex(int indexRow) {
        return items[indexRow];
    }

    /// <summary>
    /// Builds a fresh array on every call; only the Item objects in it are shared with the grid.
    /// </summary>
    public Item[] GetColumnAtIndex(int indexColumn) {
        Item[] itemArray = new Item[rowCount];

        for (int i = 0; i < rowCount; i++) {
            itemArray[i] = items[i][indexColumn];
        }

        return itemArray;
    }

    public void printGridForType() {
        string log = "Griglia per tipo\n";

        for (int i = 0; i < rowCount; i++) {

            for (int j = 0; j < columnCount; j++) {
                log += items[i][j].type + " ";

            }

            log += "\n";
        }

        Debug.Log(log);
    }

    public void printGridForValid() {
        string log = "Grid per validita\n";

        for (int i = 0; i < rowCount; i++) {

            for (int j = 0; j < columnCount; j++) {
                log += string.Format("{0}   ", items[i][j].IsValid());

            }

            log += "\n";
        }

        Debug.Log(log);
    }
}

/// <summary>
/// Fixed-size boards: 5 rows by 10 columns here, 5 by 5 below.
/// </summary>
public class GridTest5x10 : Grid {
    public GridTest5x10() : base(5, 10) {}
}

public class GridTest5x5 : Grid {
    public GridTest5x5() : base(5, 5) { }
}
