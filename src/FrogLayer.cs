/*
 * Holds one board layer as a grid of sprite cells and, for dynamic layers, rotates each row by one
 * cell on a fixed interval. LayerUpdate adds up frame time. Once the total passes update, DoUpdate
 * picks each row's direction with GetMove, moves every cell to its new column and writes the row
 * back with DoMove, then invokes the callback once for the whole step. The shift relies on each
 * cell's col equalling its index in the row. The loader sets it that way and every shift keeps it.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

[Serializable]
public class FrogLayer
{
	public class TYPE {
		public static string DYNAMIC = "dynamic";
		public static string STATIC = "static";
	}

    public class MOVE
    {
        public static string LEFT = "left";
        public static string RIGHT = "right";
    }

	public string name;
	public string type;
	public string collision;
	public float update;
	public string data;
	public int sort_order;
    public string win = "false";

    /* Matrice di clone. Essendo la struttura di frogData non clonabile,
     * ho inserito nel modello un array di array contenente le referencce alle frog sprite
     */
    public FrogSprite[][] frogSpriteMap;

	private float dtCount;
		
	/// <summary>
	/// Static layers never shift. When the total passes update it resets to zero, so time beyond
	/// the interval is dropped rather than carried into the next step.
	/// </summary>
	public void LayerUpdate(float dt, UnityAction<FrogLayer> doUpdateCallback)
	{
		if (type.Equals (TYPE.DYNAMIC)) {
			dtCount += dt;
			if (dtCount > update) {
				dtCount = 0;
				DoUpdate (doUpdateCallback);
			}
		}		
	}

	private void DoUpdate(UnityAction<FrogLayer> doUpdateCallback) {
        // Per ogni riga del frogSpriteMap dovuta alla moltiplicazioni delle righe dello spriteUnico 
		for (int i=0; i < frogSpriteMap.Length; i++) {
			// A fresh row is filled so that moved cells never overwrite cells not yet read. Moving
			// left, index 0 wraps to the last column, so [A,B,C,D] becomes [B,C,D,A].
			FrogSprite[] spriteRow = new FrogSprite[frogSpriteMap [i].Length];			
            string move = GetMove(i);
            for (int j = 0; j < frogSpriteMap[i].Length; j++)
            {
                FrogSprite fSprite = frogSpriteMap[i][j];
                if (move.Equals(MOVE.LEFT))
                {
                    if ( j == 0 )
                    {
                        fSprite.col = frogSpriteMap[i].Length - 1; 
                    } else
                    {
                        fSprite.col--;
                    } 
                }
                else if (move.Equals(MOVE.RIGHT))
                {
                    if ( j == frogSpriteMap[i].Length - 1)
                    {
                        fSprite.col = 0;
                    } else
                    {
                        fSprite.col++;
                    }
                }
                // A move value other than left or right leaves col unchanged, so that cell keeps
                // its place.
                spriteRow[fSprite.col] = fSprite;
            }
            DoMove(spriteRow, i);
        }
		// Invoke FrogController OnDrawLayer function
		doUpdateCallback.Invoke (this);
	}

    private void DoMove(FrogSprite[] spriteRow, int rowIndex)
    {
        for (int i = 0; i < frogSpriteMap[rowIndex].Length; i++)
        {
            frogSpriteMap[rowIndex][i] = spriteRow[i];
        }
    }

    /// <summary>
    /// The first non-empty cell decides the direction for the whole row. A row holding only empty
    /// cells defaults to left.
    /// </summary>
    private string GetMove(int rowIndex)
    {
        string move = MOVE.LEFT;
        for (int j = 0; j < frogSpriteMap[rowIndex].Length; j++)
        {
            FrogSprite fSprite = frogSpriteMap[rowIndex][j];
            if (!fSprite.IsEmpty())
            {
                move = frogSpriteMap[rowIndex][j].move;
                break;
            }
            
        }
        return move;
    }

    public override string ToString()
    {
        string res = string.Empty;
        for (int i = 0; i < frogSpriteMap.Length; i++)
        {
            for (int j = 0; j < frogSpriteMap[i].Length; j++)
            {
                // Empty cells print as "__", and each row ends with a newline.
                if (frogSpriteMap[i][j].code.Equals("00"))
                {
                    res += "__";
                }
                else
                {
                    res += frogSpriteMap[i][j].code;
                }
            }
            res += "\n";
        }
        return res;
    }

    public bool IsLayerStatic()
    {
        return this.type.Equals(TYPE.STATIC);
    }

    public bool IsWin()
    {
        return win.Equals("true");
    }

    public bool IsCollision()
    {
        return this.collision.Equals("true");
    }
}
