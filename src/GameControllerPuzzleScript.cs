/*
 * Runs an image jigsaw. StartGame asks ImageLoading for an image, and OnImageLoaded stores the
 * texture and calls InitialSetting, which picks the 4-, 9- or 16-piece prefab, a start delay and a
 * grid scale by difficulty. The next Update schedules StartPieces after one second to configure
 * every piece, and PutPiecesIntoGrid after the level's delay to move the pieces in random order
 * into the grid. PositionCorrect counts placed pieces. When all are placed with time left, it
 * stops the timer and plays the completion tween. RestartGame tears everything down and reruns
 * InitialSetting with the stored texture.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Bundles the per-piece settings handed to each PanelPuzzlePieceScript in StartPieces.
/// </summary>
public class ConfigurationPiecePuzzle
{
	public Texture texture;
	public float minDistance;
	public int depthToIncrease;
	public int depthDefault;
	public int depth;
	public GameControllerPuzzleScript gameController;

	public ConfigurationPiecePuzzle (GameControllerPuzzleScript gameController, Texture texture, float minDistance, 
	                                int depthToIncrease, int dephtDefault, int depth)
	{
		this.gameController = gameController;
		this.texture = texture;
		this.minDistance = minDistance;
		this.depthToIncrease = depthToIncrease;
		this.depthDefault = dephtDefault;
		this.depth = depth;
	}
}

[Serializable]
public class OnStartPuzzle : UnityEvent{}

[Serializable]
public class OnCompletePuzzle : UnityEvent{}

public class GameControllerPuzzleScript : MonoBehaviour
{
	[Header("Debug")]
	public bool isDebug;

	[Header("Configuration")]
	public PanelQuestionGamePuzzleScript panelQuestionGamePuzzle;

	public UIPanel gamePanel;
	public GameDifficult difficult;
	public float minDistance;
	public int depthToIncrease;
	public int depthDefault;
	public Transform containerPieces;
	
	[Header("Component")]
	public ImageLoading puzzleImageLoading;
	public iTweenEvent puzzleImageITween;
	public UIGrid grid;
	public GameObject prefabPuzzle4Pieces;
	public GameObject prefabPuzzle9Pieces;
	public GameObject prefabPuzzle16Pieces;
	public GameObject containerPiece;
	public Transform repositionTransform;
	
	[Header("Event")]
	public OnStartPuzzle onStartPuzzle;
	public OnCompletePuzzle onCompletePuzzle;

	[HideInInspector]
	public bool IsEnabled;
	/// <summary>
	/// Animator trigger name held as a constant; nothing in this class reads it.
	/// </summary>
	private const string TRIGGER_PUZZLE_COMPLETE = "IsComplete";

	private int countPieceInPositionCorrect;
	private int countPiecePuzzle;
	private PanelPuzzlePieceScript[] panelPuzzlePieces;
	public float factorScalePiece;
	private float timeDelayStart;
	private GameObject puzzle;
	private Texture texture;

	/// <summary>
	/// Records which piece indices have already been drawn for the grid; RestartGame replaces it so
	/// draws start over.
	/// </summary>
	private System.Collections.Generic.HashSet<int> checkPieces = new System.Collections.Generic.HashSet<int>();
	private bool initialPiecesNextFrame;

	#region Start Puzzle
	public void StartGame(int imageId)
	{
		puzzleImageLoading.LoadImageWithId(imageId);
	}

	public void OnImageLoaded(int imageId, Texture2D texture)
	{
		this.texture = texture;
		InitialSetting();
	}

	public void InitialSetting()
	{
		this.IsEnabled = true;
		// Pieces start one depth above the game panel so they draw over it.
		this.depthDefault = gamePanel.depth+1;
		this.countPieceInPositionCorrect = 0;
		SelectNumberPiecesByLevelDifficult(this.difficult);
		initialPiecesNextFrame = true;
	}

	private void Update()
	{
		if(initialPiecesNextFrame)
		{
			// Both calls are invoked by name; each level's delay (2, 2.5 or 4 s) is longer than
			// one second, so the pieces are configured before they move to the grid.
			Invoke("StartPieces", 1f);
			initialPiecesNextFrame = false;
			Invoke("PutPiecesIntoGrid", timeDelayStart + Time.deltaTime);
		}
	}

	private void StartPieces()
	{
		for(var contador = 0; contador < this.panelPuzzlePieces.Length; contador ++)
		{
			ConfigurationPiecePuzzle configurationController = new ConfigurationPiecePuzzle(this, this.texture,
			                                                                                this.minDistance, this.depthToIncrease, this.depthDefault, this.depthDefault + contador + 1);
			this.panelPuzzlePieces[contador].OnStartPiece(configurationController);
		}
	}

	private void PutPiecesIntoGrid()
	{
		for(var contador = 0; contador < this.panelPuzzlePieces.Length; contador++)
		{
			// Each call draws one more index from 0 to countPiecePuzzle−1 using checkPieces, so
			// the prefab for the level needs that many pieces.
			PutPiecesIntoGrid(this.panelPuzzlePieces);
		}
		this.ResetGrid();
		this.onStartPuzzle.Invoke();
		// Ad banners are hidden once the puzzle is laid out and play begins.
		this.panelQuestionGamePuzzle.adsEngineHelper.HideAllBanner();
	}

	#endregion

	#region How To Play

	private void PutPiecesIntoGrid(PanelPuzzlePieceScript[] panelPuzzlePieceScript)
	{
		PanelPuzzlePieceScript panelPuzzlePiece = panelPuzzlePieceScript[RandomUtil.SetRandomIndex(this.countPiecePuzzle, checkPieces)];
		panelPuzzlePiece.transform.SetParent(this.grid.transform);
		panelPuzzlePiece.gameObject.GetComponent<UIDragDropItemEvents>().interactable = true;
		panelPuzzlePiece.SetGridScale(new Vector3(this.factorScalePiece, this.factorScalePiece, this.factorScalePiece));
	}

	public void PositionCorrect()
	{
		MusicManagerScript.instance.PlaySound(MusicManagerScript.instance.PUZZLE_PLACE);
		countPieceInPositionCorrect++;
		if(countPieceInPositionCorrect == countPiecePuzzle)
		{
			// Completion only happens while the time bar is above zero; a piece placed after time
			// runs out does not trigger it.
			if(panelQuestionGamePuzzle.timeScript.timeBar.value != 0f)
			{
				panelQuestionGamePuzzle.timeScript.StopTimer();
				TurnOffContainerPuzzle();
				PlayCompleteAnimation();
			}
		}
	}
	
	public void OnCompletePuzzleAnimation()
	{
		// Completion is only reported while IsEnabled is set, which InitialSetting turns on.
		if(this.IsEnabled)
		{
			this.onCompletePuzzle.Invoke();
		}
	}
	
	private void ResetGrid()
	{
		grid.Reposition();
	}
	
	private void ClearGrid()
	{
		ServiceInput.DestroyChildGrid(grid);
		ResetGrid();
	}
	
	private void DestroyPuzzle()
	{
		GameObject.Destroy(puzzle);
		ResetContainerPiece();
	}
	
	public void RestartGame()
	{
		this.checkPieces = new System.Collections.Generic.HashSet<int>();
		this.puzzleImageLoading.gameObject.SetActive(false);
		// containerPiece is shown again because completion turns it off.
		this.containerPiece.SetActive(true);
		this.ClearGrid();
		// Destroys the prefab instance and any piece still under containerPiece before
		// InitialSetting builds a fresh one.
		this.DestroyPuzzle();
		this.InitialSetting();
	}
	
	private void ResetContainerPiece()
	{
		PanelPuzzlePieceScript[] panelPuzzlePiece = this.containerPiece.GetComponentsInChildren<PanelPuzzlePieceScript>();
		foreach(PanelPuzzlePieceScript panel in panelPuzzlePiece)
		{
			GameObject.Destroy(panel.gameObject);
		}
	}
	#endregion

	#region Set Hide and Active

	private void SelectNumberPiecesByLevelDifficult (GameDifficult gameDifficult)
	{
		switch(gameDifficult)
		{
			case GameDifficult.Easy:
				// Arguments are piece count, start delay in seconds and grid scale; Easy is 4
				// pieces, 2 s and 0.45.
				SettingParameterInitial(4, 2f, 0.45f);
				this.AddChildPuzzle(this.prefabPuzzle4Pieces);
				break;
			case GameDifficult.Medium:
				SettingParameterInitial(9, 2.5f, 0.7f);
				this.AddChildPuzzle(this.prefabPuzzle9Pieces);
				break;
			case GameDifficult.Hard:
				SettingParameterInitial(16, 4f, 0.7f);
				this.AddChildPuzzle(this.prefabPuzzle16Pieces);
				break;
		}
	}
	
	public void AddChildPuzzle(GameObject prefabPuzzle)
	{
		// The prefab instance goes under containerPiece, and its pieces are collected for
		// StartPieces and PutPiecesIntoGrid.
		puzzle = NGUITools.AddChild (this.containerPiece, prefabPuzzle);
		puzzle.SetActive(true);
		this.panelPuzzlePieces = puzzle.GetComponentsInChildren<PanelPuzzlePieceScript>();
	}
	
	private void SettingParameterInitial(int countPiecePuzzle, float timeDelayStart, float factorScalePiece)
	{
		this.countPiecePuzzle = countPiecePuzzle;
		this.timeDelayStart = timeDelayStart;
		this.factorScalePiece = factorScalePiece;
	}
	
	public void TurnOffContainerPuzzle()
	{
		containerPiece.SetActive(false);
	}

	public void PlayCompleteAnimation()
	{
		puzzleImageITween.gameObject.SetActive(true);
		puzzleImageITween.Play();
	}


	public void MessageRepositionPieceToCenter(Transform pieceTransform)
	{
		// Snaps the piece to the world position of the reposition anchor.
		pieceTransform.position = repositionTransform.position;
	}
	#endregion
}
