/*
 * Drives one draggable puzzle piece. OnStartPiece copies depth, snap distance and texture from a
 * ConfigurationPiecePuzzle and records the current position as the piece's target. After a drop,
 * CheckPositionPiece either snaps the piece home, locks it and tells its ancestors through
 * SendMessageUpwards, or plays the tween and rescales or recentres it. The UIWidget and
 * iTweenEvent come from Start, and the UIPanel comes from OnStartPiece, so both must have run
 * before the drop and depth methods are used.
 */
using UnityEngine;

public class PanelPuzzlePieceScript : MonoBehaviour 
{
	[Header("Game")]
	public bool positionCorrect;
	public UITexture texturePiece;
	public UISprite spShade;
	public Vector3 positionStart;

	#region private members

	private float minDistance;
	private UIPanel panelPiece;
	private int initialDepthPanelPiece;
	private int depthToIncrease;
	private int depthDefault;
	private bool isCorrect;
	private Vector3 gridScale;
	private ConfigurationPiecePuzzle configurationPiecePuzzle;
	private UIWidget widget;
	private iTweenEvent iTween;
	#endregion

	#region Unity Methods

	void Start()
	{
		widget = GetComponent<UIWidget> ();
		iTween = GetComponent<iTweenEvent> ();
		spShade.gameObject.SetActive (false);
	}

	#endregion

	public void OnStartPiece(ConfigurationPiecePuzzle configurationPiecePuzzle)
	{
	    this.configurationPiecePuzzle = configurationPiecePuzzle;
        isCorrect = false;
        panelPiece = GetComponentInChildren<UIPanel>();

		initialDepthPanelPiece = configurationPiecePuzzle.depth;
		SetDepthPanel(configurationPiecePuzzle.depth);
		depthDefault = configurationPiecePuzzle.depthDefault;
		depthToIncrease = configurationPiecePuzzle.depthToIncrease;
        // The position at setup is the piece's correct spot, and every later drop is measured
        // against it.
        positionStart = transform.position;
		minDistance = configurationPiecePuzzle.minDistance;
        texturePiece.mainTexture = configurationPiecePuzzle.texture;
	}

	public void CheckPositionPiece()
	{
		Vector3 newPosition = transform.position;

        // The world distance is scaled by 100 before the comparison. A piece 0.05 units from its
        // start gives 5, which snaps if minDistance is greater than 5.
        float distance = Vector3.Distance (positionStart, newPosition) * 100;
       
        if (distance < minDistance)
		{
			// Snapping sets isCorrect, which also freezes SetDepthPanelPiece. The collider is
			// disabled so the piece cannot be picked up again, and the depth returns to
			// depthDefault.
			isCorrect = true;
			transform.position = positionStart;
			SendMessageToFather ("PositionCorrect", null);
			DisableBoxColliderPieceCorrect ();
			SetDepthPanel (depthDefault);
			RefreshAnchorPiece ();
			iTween.Stop ();
			transform.localScale = new Vector3 (1,1,1);
		} 
		else 
		{
			iTween.Play ();

			// A piece whose widget parent still has a UIGrid is in the tray, so it only gets its
			// tray scale back and skips the visibility check.
			if (widget.parent.GetComponent<UIGrid>() != null)
			{
				RestoreStartScalePiece ();
				return;
			}

			// A piece dropped out of view asks its parent to move it back to the centre.
			if(widget.isVisible == false) 
			{
				RepositionPiece ();
            }
		}
	}

	public string BANNER_AREA_TAG = "BannerArea";
	void OnTriggerEnter2D(Collider2D other)
	{
		// Touching the banner area recentres the piece only while its widget parent is a drag-drop
		// container.
		if(other.tag.Equals (BANNER_AREA_TAG))
		{
			if (widget.parent.GetComponent<UIDragDropContainer> () != null)
			{
				RepositionPiece ();
			}		
		}
	}

	#region handler Destroy Script

	void OnDestroy()
	{
		// Drops the gameController reference held on the configuration object. This assumes
		// OnStartPiece set configurationPiecePuzzle.
		configurationPiecePuzzle.gameController = null;
	}

	#endregion

	private void RefreshAnchorPiece()
	{			
		widget.ResetAndUpdateAnchors();
	}

	#region SendMessage

	private void SendMessageToFather(string nameMethod, UnityEngine.Object obj)
	{
		// A null object uses the overload that sends no argument. DontRequireReceiver means the
		// call does nothing when no ancestor handles the method.
		if (obj == null)
			SendMessageUpwards (nameMethod, SendMessageOptions.DontRequireReceiver);
		else
			SendMessageUpwards (nameMethod, obj, SendMessageOptions.DontRequireReceiver);
	}

	#endregion

	#region Setup Scale

	public void ResetScalePiece()
	{
		transform.localScale = new Vector3 (1,1,1);
		iTween.Stop ();
	}

	[Header("Debug")]
	public bool isDebug = true;

	public void RestoreStartScalePiece()
	{		
		// Tray pieces use the game controller's uniform scale factor, and the scale tween is
		// stopped so it does not override it.
		float factorScale = configurationPiecePuzzle.gameController.factorScalePiece;		
		transform.localScale = new Vector3 (factorScale, factorScale, factorScale);
		iTween.Stop ();
	}
   
	public void ResetGridScale()
	{
		transform.localScale = gridScale;
	}

	#endregion

	#region Setup Depth

	public void SetDepthPanelPiece()
	{
		// Toggles between the initial depth and initial plus depthToIncrease. With 10 and 5, a
		// depth of 10 becomes 15 and 15 becomes 10. A snapped piece keeps its depth.
		if (!isCorrect) 
		{
			int nextDepth = panelPiece.depth;

			if (nextDepth > initialDepthPanelPiece) 
			{
				SetDepthPanel (initialDepthPanelPiece);
			} 
			else 
			{
				SetDepthPanel(initialDepthPanelPiece + depthToIncrease);
			}
		}
	}

	public void DisableBoxColliderPieceCorrect()
	{
		GetComponent<BoxCollider2D> ().enabled = false;
	}

	public void SetDepthPanel(int depthValue)
	{		
		panelPiece.depth = depthValue;			
	}

	public void SetGridScale(Vector3 scale)
	{
		// The scale is stored so that ResetGridScale can restore it later.
		gridScale = scale;
		transform.localScale = scale;
	}

	#endregion

	#region Setup Drag Drop

	public void DeleteComponentUIDragScrollView()
	{
		// Removing UIDragScrollView stops the piece from scrolling its container when dragged.
		Destroy (GetComponent<UIDragScrollView> ());
	}

	public void RepositionPiece()
	{		
		SendMessageToFather ("MessageRepositionPieceToCenter", transform);
	}

	#endregion

}
