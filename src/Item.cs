/*
 * Holds one grid cell's fixed row and column, its type and a validity flag kept apart from the
 * type, starting valid with type N.
 */
using UnityEngine;

public class Item {

    bool valid;
    int row;
    int column;
    public ItemType type;

    public enum ItemType {
        A, B, C, D, N
    }

    public Item(int row, int column) {
        this.row = row;
        this.column = column;
        type = ItemType.N;
        valid = true;
    }

    public void Invalidate() {
        this.valid = false;
    }

    public int GetRow() {
        return this.row;
    }

    public int GetColumn() {
        return this.column;
    }

    public bool IsValid() {
        return valid;
    }

    public void Validate() {
        valid = true;
    }
}
