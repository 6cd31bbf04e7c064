/*
 * Passes the puzzle animation's completion on to the game controller.
 */
using UnityEngine;

public class TexturePuzzleScript : MonoBehaviour 
{
	public GameControllerPuzzleScript gameControllerPuzzle;

	public void OnCompletePuzzleAnimation()
	{
		gameControllerPuzzle.OnCompletePuzzleAnimation ();
	}
}
