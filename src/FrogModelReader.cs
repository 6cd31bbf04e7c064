/*
 * Loads a level file through the FrogWWWScript on the controller's object, parses its JSON into
 * FrogData and turns each layer's text into a grid of sprite cells. The code-to-sprite dictionary
 * is built first, because building the grids looks up every code in it. The result reaches the
 * caller through the callback once loading finishes, not as a return value.
 */
using UnityEngine;
using System;
using UnityEngine.Events;
using System.Collections.Generic;

public class FrogModelReader {

	private Dictionary<string, FrogSprite> frogSpriteDict;

	private FrogController frogController;
	
	public FrogModelReader(FrogController frogController) {
		this.frogController = frogController;
	}

    public void GetMatrice(string fileName, UnityAction<FrogData> callback)
    {
        FrogData frogData = null;
		FrogWWWScript frogWWW = frogController.GetComponent<FrogWWWScript> ();
        frogWWW.GetFileContet(fileName, delegate (WWWResponse response) {
            if (response.text != null)
            {
                frogData = Deserialize<FrogData>(response.text);
                SetFrogSpriteDict(frogData);
                SetFrogSpriteMap(frogData);
			} else {
				Debug.Log("*************************** ERRORE, FROGDATA NULLO");
			}
			// Runs on failure too, so the caller gets null when no text came back.
			callback.Invoke(frogData);
		});
	}

    private void SetFrogSpriteMap(FrogData data)
    {
        for (int i = 0; i < data.frog_layers.Length; i++)
        {
            FrogLayer fLayer = data.frog_layers[i];
            SetFrogSpriteMap(fLayer);
        }
    }

    /**
     * Data un FrogLayer, setta dall'occorrenze di FrogSprite
     * frogSpriteMap contiene i riferimenti agli oggetti frog sprite in base
     * al codice indicato in frog_layer->data.
     */
    private void SetFrogSpriteMap(FrogLayer layer)
    {
        // Each line of data is a row, and every two characters form a cell code; an odd last
        // character is dropped. Each row gets an empty cell at both ends. For example, "0102"
        // yields four cells: empty at col 0, 01 at col 1, 02 at col 2, and empty at col 3.
        string[] data = layer.data.Split('\n');
        layer.frogSpriteMap = new FrogSprite[data.Length][];
        for (int j = 0; j < data.Length; j++)
        {
            int lenAr = data[j].Length / 2;
            layer.frogSpriteMap[j] = new FrogSprite[lenAr + 2];
            layer.frogSpriteMap[j][0] = new FrogSprite(j, 0);
            for (int k = 0; k < lenAr; k++)
            {
                string code = new string(data[j].ToCharArray(k * 2, 2));
                // An unknown code gives back an empty cell.
                FrogSprite sprite = GetSpriteMapByCode(code);
                sprite.row = j;
                sprite.col = k + 1;
                sprite.SetId(layer.name);
                layer.frogSpriteMap[j][k + 1] = sprite;
            }
            layer.frogSpriteMap[j][lenAr + 1] = new FrogSprite(j, lenAr + 1);
        }
    }

    private void SetFrogSpriteDict(FrogData frogData)
	{
		frogSpriteDict = new Dictionary<string, FrogSprite> ();			
		// A code listed twice makes Add throw, which stops the load before any grid is built.
		foreach (FrogSprite entry in frogData.frog_sprite) {
			frogSpriteDict.Add (entry.code, entry); 
		}
	}

	/// <summary>
	/// The lookup returns a clone, so each cell's position fields are its own; an unknown code
	/// returns an empty cell.
	/// </summary>
	public FrogSprite GetSpriteMapByCode (string code) {
		try {
			FrogSprite sprite = frogSpriteDict [code];
            return (FrogSprite)sprite.Clone();
		} catch (Exception) {
			Debug.Log ("code not found: " + code);			
		}
		return new FrogSprite();
	}

	/// <summary>
	/// Parsing uses Unity's JsonUtility, so field names in the file must match the public fields of
	/// T.
	/// </summary>
	private static T Deserialize<T>(string json) {
		return JsonUtility.FromJson<T>(json);
	}
}
