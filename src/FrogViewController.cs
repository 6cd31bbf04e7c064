using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds NGUI objects from the layers and keeps them in step with the shifting layer model.
/// </summary>
public class FrogViewController : MonoBehaviour
{
	public UIPanel panelParent;
	public GameObject layerPrefab;
	public GameObject spritePrefab;
	// Size of a row (column) for main_background
	public float rowSize;
	public float columnSize;
	public UIWidget refWidget;
	// Ref sizes for main_background
	public Vector2 refSize;
	public int depth;
	public int depthDyna;
	public FrogPlayerScript frogPlayer;
	public int startIndexFrogColumn;
	public int startIndexFrogRow;
	// This is a copy of frogSprite id as key, and gameObject of the animation as value
	private Dictionary<string, GameObject> dynamicObjects;
	private Dictionary<string, GameObject> layerDict;
	private float wWidth;
	float newScale;
	bool ifNewScaleIsCalculated = false;
    bool isStartGame = true;

	void Start () {
		dynamicObjects = new Dictionary<string, GameObject> ();
		layerDict = new Dictionary<string, GameObject> ();
	}

	/// <summary>
	/// The scaling is done once. It scales the cell sizes to the reference widget's height, for
	/// example refSize.y 1000 against a widget 500 tall gives 0.5.
	/// </summary>
	private void CalculateNewScaleAndSetClipRegion() {
		if (!ifNewScaleIsCalculated) {
			ifNewScaleIsCalculated = true;
			float referenceY = refWidget.localSize.y;
			// Create 1:1 == ref
			newScale = referenceY / refSize.y;
			columnSize *= newScale;
			rowSize *= newScale;
			// Set the background panel mask in order to make the faster poiinting of the lake
			// The width and height cannot be infinite and fit to any mobile device, so the game
			// provide a 12x12 view, that then get clipped out side of the visualization in order to 
			// create the fieling of infinite games (columns example)
			UIWidget frogPanelMask = this.gameObject.GetComponent<UIWidget>();
			// The mask shows a 12x12 cell area, and the rest is clipped.
			frogPanelMask.width = (int) Mathf.Round (columnSize * 12);
			frogPanelMask.height = (int) Mathf.Round (rowSize * 12);
		}
	}

	/// <summary>
	/// Called on every layer step. The player is placed on the first call only, and again after a
	/// restart.
	/// </summary>
	public void OnDrawLayer(FrogLayer frogLayer)
	{
		CalculateNewScaleAndSetClipRegion ();
        if (isStartGame) {
            isStartGame = false;
            // INIT FROG PLAYER MUST BE DONE BEFORE THE SPRITE VIEW CONTROLLER, otherwise frogless
            // column North west will be clipped
            InitFrogPlayer(  );
        }
		if(FrogLayer.TYPE.STATIC.Equals(frogLayer.type)){
			DrawStaticLayer(frogLayer);            
		} else if (FrogLayer.TYPE.DYNAMIC.Equals(frogLayer.type)){
			DrawDynamicLayer (frogLayer);
		}
        
    }        

	/**
	 * Create and Populate a FrogLayer
	 */
	private void DrawStaticLayer(FrogLayer frogLayer)
	{
		// Static layers are built once and never change after that.
		if (!layerDict.ContainsKey (frogLayer.name)) {
			GameObject layerObject = NGUITools.AddChild (this.panelParent.gameObject, layerPrefab);
			// 1000 is the background
			layerObject.GetComponent<UIWidget> ().depth = depth -= 1;
			layerObject.SetActive (true);
			layerObject.name = frogLayer.name;
			// Save instance of layer
			layerDict.Add (frogLayer.name, layerObject);
			// If layerObject has FrogLayerScript component, set the frogLayer
			layerObject.GetComponent<FrogLayerScript> ().frogLayer = frogLayer;

			// frogSpriteMap is PERFECTLY populated
			for (int i = 0; i < frogLayer.frogSpriteMap.Length; i++) {
                // rimuove i primi e gli ultimi elementi presenti per via della matrice 12x12
                    for (int j = 1; j < frogLayer.frogSpriteMap[i].Length-1; j++)
                {
                        FrogSprite sprite = frogLayer.frogSpriteMap[i][j];
                        if (!sprite.IsEmpty())
                        {
                            GameObject spriteMapGO = NGUITools.AddChild(layerObject, spritePrefab);
                            spriteMapGO.name = frogLayer.name + "_" + i + "_" + j;
                            // Column j-1 is used because of the padding cell at index 0.
                            spriteMapGO.transform.localPosition = new Vector3((j-1) * columnSize, i * -rowSize);
                            spriteMapGO.transform.localScale = new Vector3(newScale, newScale, newScale);
                            spriteMapGO.SetActive(true);
                            FrogSpriteScript script = spriteMapGO.GetComponent<FrogSpriteScript>();
                            script.Init(frogLayer, sprite, columnSize, false);                            
                            UISprite sprtr = spriteMapGO.GetComponent<UISprite>();
                            if (sprite.scale_y == -1 && sprite.scale_x == -1)
                            {
                                sprtr.flip = UIBasicSprite.Flip.Both;
                            }
                            else if (sprite.scale_x == -1)
                            {
                                sprtr.flip = UIBasicSprite.Flip.Horizontally;
                            }
                            else if (sprite.scale_y == -1)
                            {
                                sprtr.flip = UIBasicSprite.Flip.Vertically;
                            }
                            sprtr.spriteName = sprite.name;
                            sprtr.depth = depth -= 1;
                            
                        }
                    }
				}
		}
        
    }

	private void DrawDynamicLayer (FrogLayer frogLayer) {
		// Dynamic layers are built once, and their sprites are placed again on every step.
		if (!layerDict.ContainsKey (frogLayer.name)) {
			GameObject layerObject = NGUITools.AddChild (this.panelParent.gameObject, layerPrefab);
			// 1000 is the background
			layerObject.GetComponent<UIWidget> ().depth = depth -= 1;
			layerObject.SetActive (true);
			layerObject.name = frogLayer.name;
			// Save instance of layer
			layerDict.Add (frogLayer.name, layerObject);
		}
        GameObject layerObjectEntry = layerDict[frogLayer.name];

        for (int i = 0; i < frogLayer.frogSpriteMap.Length; i++) {
			int len = frogLayer.frogSpriteMap [i].Length;
			for (int j = 0; j < len; j++) {
                FrogSprite sprite = frogLayer.frogSpriteMap[i][j];
                if (!sprite.IsEmpty())
                {
                    GameObject spriteObject;
                    // Objects are keyed by sprite id, so the same GameObject follows its sprite as
                    // the sprite changes column.
                    if (!dynamicObjects.ContainsKey(sprite.id))
                    {
                        // Create new sprite
                        spriteObject = CreateNewFrogSprite(layerObjectEntry, spritePrefab, sprite);
                        spriteObject.name = frogLayer.name + "_" + i + "_" + j;
                        spriteObject.transform.localPosition = new Vector3((j - 1) * columnSize, i * -rowSize);
                    }
                    // For an object that already exists, only the out-of-bound wrap cases change
                    // its position. Otherwise it keeps the smooth slide from FrogSpriteScript.
                    spriteObject = dynamicObjects[sprite.id];
                    FrogSpriteScript script = spriteObject.GetComponent<FrogSpriteScript>();
                    script.Init(frogLayer, sprite, columnSize, true);
                    script.outOfBound = false;
                    // First column, need to move at the end of the row
                    if (sprite.IsMoveLeft() && j == 0)
                    {
                        Vector3 newPos = new Vector3((len - 1) * columnSize, i * -rowSize);
                        script.transform.localPosition = newPos;
                        script.outOfBound = true;
                    }
                    // Last column, need to set this item visible outOfBounds
                    else if (sprite.IsMoveRight() && j == len - 1)
                    {
                        Vector3 newPos = new Vector3(0 - columnSize, i * -rowSize);
                        script.transform.localPosition = newPos;
                        script.outOfBound = true;
                    }                    
                }				
			}
		}
       
    }

	private GameObject CreateNewFrogSprite(GameObject layerObject, GameObject spritePrefab, FrogSprite frogSprite)
	{
		GameObject spriteObject = NGUITools.AddChild (layerObject, spritePrefab);
		spriteObject.transform.localScale = new Vector3 (newScale, newScale, newScale);
		spriteObject.SetActive (true);

		UISprite sprtr = spriteObject.GetComponent<UISprite> ();
		sprtr.spriteName = frogSprite.name;
		// Dynamic sprites use their own depth counter, apart from static layers.
		sprtr.depth = depthDyna--;

		if (frogSprite.scale_y == -1 && frogSprite.scale_x == -1)
		{
			sprtr.flip = UIBasicSprite.Flip.Both;
		}
		else if (frogSprite.scale_x == -1)
		{
			sprtr.flip = UIBasicSprite.Flip.Horizontally;
		}
		else if (frogSprite.scale_y == -1)
		{
			sprtr.flip = UIBasicSprite.Flip.Vertically;
		}

		dynamicObjects.Add (frogSprite.id, spriteObject);

		return spriteObject;
	}

	public void InitFrogPlayer() {		
		this.frogPlayer.rowSize = rowSize;
		this.frogPlayer.columnSize = columnSize;
		frogPlayer.transform.localScale = new Vector3 (newScale, newScale, newScale);
		frogPlayer.gameObject.SetActive(true);

		// The player is centred in the start cell; rows go downward, so y is negative.
		this.frogPlayer.transform.localPosition = new Vector3(
			(columnSize / 2) + (startIndexFrogColumn * columnSize),
			startIndexFrogRow * -rowSize - (rowSize / 2)
		);
	}

	/// <summary>
	/// Freezes the sliding sprites. The layer models keep any state they had.
	/// </summary>
	public void StopAllDynamicObjects() {		
		foreach (GameObject obj in dynamicObjects.Values) {
			obj.GetComponent<FrogSpriteScript>().EnableUpdate = false;
		}
	}

	/// <summary>
	/// Destroying the layer objects removes their sprite children too. The flag lets the next draw
	/// set up the player again.
	/// </summary>
	public void RestartFrogGame() {
		foreach (GameObject layerObj in layerDict.Values) {
			Destroy (layerObj);
		}
		dynamicObjects.Clear ();
		layerDict.Clear ();
        isStartGame = true;
    }
}
