/*
 * Runs a memory pairs game on an NGUI grid. StartGame sets up counts for the difficulty and clears
 * the grid, and then over the next frames Update creates the pieces, assigns sprite names in
 * pairs, broadcasts OnStart and repositions the grid. Pieces report clicks through ClickOnPiece,
 * and the first click is stored. The second click triggers MatchPieces, which messages both pieces
 * with a right or wrong result and counts matched pieces. The completion event fires once every
 * piece is matched. OnCheckedPlayed broadcasts turn unopened pieces off and on while a pair is
 * being handled.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Events;

[Serializable]
public class OnStart : UnityEvent{}

[Serializable]
public class OnCompleteGame : UnityEvent{}

[Serializable]
public class OnIncompleteGame : UnityEvent{}

public class GameControllerMemoScript : MonoBehaviour 
{
	#region Variables
	[Header("Configuration Memo")]
	public int row;
	public int column;
	public GameDifficult difficult = GameDifficult.Hard;

	[Header("Configuration ItemPieceMemo")]
	public UIGrid grid;
	public string[] listSpriteName;

	public GameObject itemPieceMemo;

	[Header("Event")]
	public OnStart onStart;
	public OnCompleteGame onCompleteGame;
	public OnIncompleteGame onIncompleteGame;

	private int numberPieces;
	private int countPieces;
	private string nameFirstPiece;
	private string nameSecondPiece;
	private List<GameObject> listPieces;
	private HashSet<int> checkGameObjects;
	private HashSet<int> checkSpriteName;
	private int numberSpriteMax;
	private GameObject firstGameObjectClicked;
	private GameObject lastGameObjectClicked;
	private bool inCheck;

	// Variables for NextFrame
	private bool repositionNextFrame;
	private bool imageIntoCouplePiecesNextFrame;
	private bool createPieceNextFrame;
	#endregion 

	#region Start Methods
	public void StartGame()
	{
		SettingStartGameController();
		GeneratePieces();
		onStart.Invoke();
	}
	#endregion

	#region Setting 
	private void SettingStartGameController()
	{
		switch(difficult)
		{
		case GameDifficult.Easy:
			numberSpriteMax = 3;
			break;
		case GameDifficult.Medium:
			numberSpriteMax = 5;
			break;
		case GameDifficult.Hard:
			numberSpriteMax = 8;
			break;
		}

		nameFirstPiece = string.Empty;
		nameSecondPiece = string.Empty;
		listPieces = new List<GameObject>();
		checkGameObjects = new HashSet<int>();
		checkSpriteName = new HashSet<int>();
		// An odd grid gets one extra piece so that every piece has a partner; a 3×3 grid builds 10
		// pieces.
		numberPieces = row * column;

		if(numberPieces % 2 != 0)
		{
			numberPieces += 1;
		}

		// Wraps the grid after each column count, so the rows follow from the number of pieces.
		this.grid.maxPerLine = column;
		this.countPieces = 0;
	}
	#endregion 

	#region How To Play
	public void ClickOnPiece(PieceControllerMemoScript pieceControllerMemoScript)
	{
		// Every click first disables all closed, unmatched pieces; SetActiveAllPiece turns them
		// back on later.
		DisactiveAllPiece();

		if(nameFirstPiece.Equals(string.Empty))
		{
			nameFirstPiece = pieceControllerMemoScript.spriteName;
			firstGameObjectClicked = pieceControllerMemoScript.gameObject;
			inCheck = false;
		}
		else
		{
			nameSecondPiece = pieceControllerMemoScript.spriteName;
			lastGameObjectClicked = pieceControllerMemoScript.gameObject;
			inCheck = true;
			MatchPieces();
		}
	}

	public void SetActiveAllPiece()
	{
		// No re-enabling happens while a second piece is being compared.
		if(!inCheck)
		{
			BroadcastMessage("OnCheckedPlayed", false);
		}
	}

	public void DisactiveAllPiece()
	{
		BroadcastMessage("OnCheckedPlayed", true);
	}

	public void MatchPieces()
	{
		if(nameFirstPiece.Equals(nameSecondPiece))
		{
			// Counts matched pieces two at a time so the total can be compared with numberPieces.
			countPieces += 2;
			lastGameObjectClicked.SendMessage("RightPlay");
			firstGameObjectClicked.SendMessage("EndRightPlay");
			ResetPiecesClick();
		}
		else
		{
			lastGameObjectClicked.SendMessage("WrongPlay");
			// The first piece gets a broadcast, so its children receive EndWrongPlay too.
			firstGameObjectClicked.BroadcastMessage("EndWrongPlay");
			ResetPiecesClick();
		}

		inCheck = false;

		// All pieces matched: the click state is cleared and completion is signalled.
		if(countPieces == numberPieces)
		{
			ResetPiecesClick();
			GameOver();
		}
	}

	public void GameOver()
	{
		onCompleteGame.Invoke();
	}

	private void ResetPiecesClick()
	{
		nameFirstPiece = string.Empty;
		nameSecondPiece = string.Empty;
		firstGameObjectClicked = null;
		lastGameObjectClicked = null;
	}
	#endregion 

	#region Generate Pieces
	public void GeneratePieces()
	{
		ServiceInput.DestroyChildGrid(this.grid);
		createPieceNextFrame = true;
	}

	private void CreatePiecesAndReposition()
	{
		for(var contador = 0; contador < this.numberPieces; contador++)
		{
			GameObject newGameObject = NGUITools.AddChild(this.grid.gameObject, this.itemPieceMemo);
			newGameObject.SetActive(true);
			listPieces.Add(newGameObject);
		}
		imageIntoCouplePiecesNextFrame = true;
	}

	private void Update()
	{
		// The else-if chain runs at most one stage per frame: pieces are created, sprites are
		// assigned on the next frame and the grid is repositioned on the frame after.
		if(createPieceNextFrame)
		{
			createPieceNextFrame = false;
			CreatePiecesAndReposition();
		}
		else if(repositionNextFrame)
		{
			repositionNextFrame = false;
			grid.Reposition();
		}
		else if(imageIntoCouplePiecesNextFrame)
		{
			imageIntoCouplePiecesNextFrame = false;
			SetImageIntoCouplePieces();
		}
	}

	private void SetImageIntoCouplePieces()
	{
		// Runs until checkGameObjects holds one entry per piece. Each pass draws two piece indices
		// and one sprite index through RandomUtil with these sets. checkSpriteName is cleared once
		// it holds numberSpriteMax entries, so sprites repeat when there are more pairs than
		// sprites; Easy with 10 pieces spreads 5 pairs over 3 sprites.
		while(checkGameObjects.Count != listPieces.Count)
		{
			int indexGameObjectFirst = SetRandomIndexGameobject();
			int indexGameObjectLast = SetRandomIndexGameobject();
			int indexSpriteName = SetRandomIndexSpriteName();

			SendSpriteNameToGameObject(indexGameObjectFirst, listSpriteName[indexSpriteName]);
			SendSpriteNameToGameObject(indexGameObjectLast, listSpriteName[indexSpriteName]);

			if(checkSpriteName.Count == numberSpriteMax)
			{
				checkSpriteName.Clear();
			}
		}
		// Pieces copy their assigned spriteName into their open sprite when they receive OnStart.
		gameObject.BroadcastMessage("OnStart");
		repositionNextFrame = true;
	}

	private int SetRandomIndexGameobject()
	{
		return RandomUtil.SetRandomIndex(listPieces.Count, checkGameObjects);
	}
	
	private int SetRandomIndexSpriteName()
	{
		return RandomUtil.SetRandomIndex(numberSpriteMax, checkSpriteName);
	}

	private void SendSpriteNameToGameObject(int index, string spriteName)
	{
		PieceControllerMemoScript pieceControllerMemoScript = listPieces[index].GetComponent<PieceControllerMemoScript>();
		pieceControllerMemoScript.spriteName = spriteName;
	}
	#endregion
}
