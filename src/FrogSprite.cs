/*
 * Holds one cell's data as read from JSON: a two-character code, a display name, scale flips and
 * string flags. The Is methods compare these flags exactly against "true" or a move name. Cells
 * placed in a grid are clones, so each cell carries its own row and col.
 */
using UnityEngine;
using System;

[Serializable]
public class FrogSprite : ICloneable
{

	public float scale_x;

	public float scale_y;

    // 00 is empty
	public string code = "00";

	public string name = string.Empty;

	public string move = "no";

	public string player = "false";

    public string win = "false";

	public string id = string.Empty;

    public int row;

    public int col;

    public FrogSprite()
    {

    }

    public FrogSprite(int row, int col)
    {
        this.row = row;
        this.col = col;
    }

    public bool IsPlayer()
    {
        return this.player.Equals("true");
    }

    public bool IsWin()
    {
        return this.win.Equals("true");
    }

    public bool IsEmpty()
    {
        return this.code.Equals("00");
    }

    public void SetId(string layerName)
    {
        // Only an empty id is filled, for example "road_car_2_3", so an id supplied in the data is
        // kept.
        if (this.id.Length == 0)
        {
            this.id = layerName + "_" + name + "_" + row + "_" + col;
        }
    }

	public object Clone () {
		return this.MemberwiseClone ();
	}
	
	public bool IsSpriteAtPosition (int row, int col) {
		return this.row == row && this.col == col;
	}

	public bool IsMoveLeft() {
		return this.move.Equals(FrogLayer.MOVE.LEFT);
	}

	public bool IsMoveRight() {
		return this.move.Equals(FrogLayer.MOVE.RIGHT);
	}
}
