/*
 * Runs a touch-driven sudoku board built with NGUI labels. Start creates 81 grid squares and 9
 * digit buttons and lays them out as a square grid with the button row below it. StartGame picks a
 * clue count, generates a solution in SudokuMatrix, shows the clues and clears any selection. Taps
 * select a digit from the buttons or from a filled cell, then place it in an empty cell.
 * SudokuMatrix validates each entry, and the manager raises onCompleteSudokuGame when the board
 * matches the solution or onErrorSudokuGame after a wrong entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using Lean.Touch;

[System.Serializable]
public class OnCompleteSudokuGame : UnityEvent { }
[System.Serializable]
public class OnErrorSudokuGame : UnityEvent { }

public class SudokuManager : MonoBehaviour {

	public PanelQuestionGameSudokuScript panelSudoku;
	public UITexture griglia;
	public UILabel numberPrefab;
	public UITexture numberBackgroundPrefab;
	//## Delegates and Events ##\\
	[Header("Events")]
	public OnCompleteSudokuGame onCompleteSudokuGame;
	public OnErrorSudokuGame onErrorSudokuGame;
	
	public GameDifficult difficult = GameDifficult.Medium;
	/// <summary>
	/// Holds both the generated solution and the user's board, so every placement and the end check
	/// go through it.
	/// </summary>
	private SudokuMatrix matrix = new SudokuMatrix();
	private SquareNumber[] numbers, baseNumbers;
	private Camera cam;
	private string currentNumberSelected;
	private AudioSource aud;
	/// <summary>
	/// The sample counter for the procedural beep. Unity's audio callbacks read and reset it.
	/// </summary>
	private int position;
    private bool isFinish;
	private int numberOfSudokuNumbers;

	private List<GameObject> lstWrong = new List<GameObject> ();

	int samplerate = 44100;

	#region Unity Methods

	void OnEnable() { LeanTouch.OnGesture += OnGesture; }
	void OnDisable() { LeanTouch.OnGesture -= OnGesture; }

	void Start () {
		// A prefab copy builds no cells. StartGame uses numbers and baseNumbers, so it needs this
		// setup to have run first.
		if(!panelSudoku.isPrefab)
		{
			InitialSettings ();
			InstantiateBackgroundCell ();
			InstantiateNumbersBottom ();									
			OnChangeOrientation ();
		}
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// SetDifficult must come first. Otherwise numberOfSudokuNumbers stays 0 and no clues are
	/// shown.
	/// </summary>
	public void StartGame()
	{
		SetDifficult ();
		StartGameImpl ();
	}

	private void InitialSettings()
	{
		// The first registered NGUI camera converts taps to world points.
		cam = UICamera.list[0].gameObject.GetComponent<Camera>();
		aud = GetComponent<AudioSource>();
		// A streamed mono clip of 7350 samples at 44100 Hz, about 0.17 s. Its samples come from
		// OnAudioRead, and OnAudioSetPosition resets the phase.
		aud.clip = AudioClip.Create("beep", 735 * 10, 1, samplerate, true, OnAudioRead, OnAudioSetPosition);
		// The templates are hidden so that only their clones show.
		numberPrefab.gameObject.SetActive(false);
        numberBackgroundPrefab.gameObject.SetActive(false);
	}

	private void InstantiateBackgroundCell()
	{
		// Each cell pairs a visible label with a hidden background that RefreshGrid shows for
		// highlighting. The cell index i maps to column i % 9 and row i / 9 in SudokuMatrix.
		numbers = new SquareNumber[81];
        for (int i = 0; i < 81; i++)
        {
            GameObject go = NGUITools.AddChild(this.gameObject, numberPrefab.gameObject);
            go.name = "Numero" + i;
            go.SetActive(true);

            GameObject goB = NGUITools.AddChild(this.gameObject, numberBackgroundPrefab.gameObject);
            goB.name = "NumberBG" + i;

            goB.SetActive(false);

            numbers[i] = new SquareNumber(go, goB);
            numbers[i].setDestination(SquareNumber.SquareDestination.UNDEFINED);
        }
	}

	private void InstantiateNumbersBottom()
	{
		baseNumbers = new SquareNumber[9];
        for (int i = 0; i < 9; i++)
        {
            GameObject go = NGUITools.AddChild(this.gameObject, numberPrefab.gameObject);
            go.name = "BaseNumber" + i;
            // Button i shows the digit i + 1, and a tap on it selects that digit.
            go.GetComponent<UILabel>().text = (i + 1) + "";
            go.SetActive(true);

            GameObject gb = NGUITools.AddChild(this.gameObject, numberBackgroundPrefab.gameObject);
            gb.name = "BaseNumberBG" + i;
            gb.SetActive(true);

            baseNumbers[i] = new SquareNumber(go, gb);
            numbers[i].setDestination(SquareNumber.SquareDestination.BASE);
        }
	}

	private void OnChangeOrientation()
	{
		UIPanel pn = this.GetComponent<UIPanel>();
        // The shorter panel side sets the board size, and two ninths of it are kept back for the
        // button row. A 1080×1920 panel gives 1080 − 240 = 840, so each cell is about 93.3.
        float screenHeight = pn.width > pn.height ? pn.height : pn.width;
        screenHeight -= screenHeight / 9f * 2;

        griglia.transform.localPosition = Vector3.zero;
        griglia.gameObject.GetComponent<UIWidget>().SetDimensions((int)screenHeight, (int)screenHeight);

        float dim = screenHeight / 9f;
        for (int i = 0; i < 81; i++)
        {
            // The grid is centred on the origin. Cell 0 sits at about (−373.3, −373.3) for an 840
            // board, and y grows with the row, so row 0 is at the bottom.
            float x = (i % 9) * dim - screenHeight / 2 + dim / 2;
            float y = (i / 9) * dim - screenHeight / 2 + dim / 2;

            numbers[i].setPosition(x, y);
            numbers[i].setDimension((int)dim);
        }

        for (int i = 0; i < 9; i++)
        {
            float x = i * dim - screenHeight / 2 + dim / 2;
            // The button row sits one half-cell plus 5 units below the grid's lower edge, at about
            // −471.7 for an 840 board.
            float y = -screenHeight / 2 - dim / 2 - 5;
            baseNumbers[i].setPosition(x, y);
            baseNumbers[i].setDimension((int)dim);
        }
	}

	private void OnGesture(List<LeanFinger> lst)
    {
        foreach (LeanFinger f in lst)
        {
            if (f.Tap)
            {
                // The ray uses the mouse position rather than the finger's own position.
                Vector3 pos = cam.ScreenToWorldPoint(Input.mousePosition);
                RaycastHit2D hit =Physics2D.Raycast(pos, Vector2.zero);
                if (hit.collider != null)
                {
                    GameObject go = hit.collider.gameObject;
                    UILabel l = go.GetComponent<UILabel>();
                    if (l != null)
                    {
                        // A label reading X clears the selection.
                        if (l.text == "X")
                        {
                            currentNumberSelected = null;
                        }
                        else
                        {
                            SquareNumber number = null;
                            int index = 0;
                            // When no grid cell matches, index ends at 81 and number stays null,
                            // so the digit buttons are checked next.
                            for (; index < numbers.Length; index++)
                            {
                                if (numbers[index].equals(go))
                                {
                                    number = numbers[index];
                                    break;
                                }
                            }

                            if (number == null)
                            {

                                for (int i = 0; i < baseNumbers.Length; i++)
                                {
                                    if (baseNumbers[i].equals(go))
                                    {
                                        currentNumberSelected = l.text;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // Tapping a filled cell selects its digit, while tapping an empty
                                // cell places the selected digit there.
                                if (number.isGenerated() || number.isUser())
                                    currentNumberSelected = l.text;
                                else
                                {
                                    if (currentNumberSelected != null)
                                    {
                                        int newNumberUser = int.Parse(currentNumberSelected);
                                        // AddUserNumber accepts only the solution's digit, and
                                        // then only if the user's row, column and box do not
                                        // already hold it.
                                        bool isValid = matrix.AddUserNumber(index, newNumberUser);
                                        if (isValid)
                                        {
                                            number.setDestination(SquareNumber.SquareDestination.USER);
                                            number.setLabel(currentNumberSelected);
                                            CheckEndGame();
                                        }
                                        else
                                        {
                                            StartCoroutine(ErrorNumber());
                                        }
                                    }
                                }

                                // counts[d] counts digit d across the user board, which includes
                                // the clues. Slot 0 counts the empty cells. Once all 9 copies of a
                                // digit are placed, its button is hidden.
                                int[] counts = new int[10];
                                for (int i = 0; i < 81; i++)
                                {
                                    counts[matrix.getUserElementAt(i)]++;
                                }
                                for (int i = 0; i < 9; i++)
                                {
                                    baseNumbers[i].setActive(counts[i + 1] < 9);
                                }
                            }
                        }
                    }

                    // Stops at the first finger whose tap hits a collider, so one gesture handles
                    // at most one hit.
                    RefreshGrid();
                    break;
                }
            }
        }
    }
	
	private void CheckEndGame() 
	{
		// Only a board identical to the solution counts as finished.
		isFinish = matrix.isFinish ();
        if (isFinish)
            onCompleteSudokuGame.Invoke ();
    }

	private IEnumerator ErrorNumber()
    {
        aud.Play();
        griglia.color = Color.red;
        // The grid stays red for half a second, and the error event fires only after it turns
        // white again.
        yield return new WaitForSeconds(0.5f);
        griglia.color = Color.white;
        onErrorSudokuGame.Invoke ();
    }

	private void RefreshGrid()
    {
		for (int i = 0; i < numbers.Length; i++)
        {
            SquareNumber number = numbers[i];
            // With no selection nothing is highlighted, because a label's text is compared against
            // null.
            if (number.getLabel() == currentNumberSelected)
            {
                number.setColor(Color.yellow);
                number.setShowBackground(true);
            }
            else
            {
                number.setColor(number.isUser() ? Color.blue : Color.black);
                number.setShowBackground(false);
            }
        }

        for (int i = 0; i < baseNumbers.Length; i++)
        {
            baseNumbers[i].setBackgroundColor(Color.white);
        }
        if (currentNumberSelected != null)
        {
            // The selected digit's button is highlighted cyan; for example, "5" maps to
            // baseNumbers[4].
            baseNumbers[int.Parse(currentNumberSelected) - 1].setBackgroundColor(Color.cyan);
        }
    }

	#endregion

	#region Sudoku Implementation

	private void StartGameImpl()
    {
        for (int i = 0; i < numbers.Length; i++)
        {
			numbers[i].setLabel(string.Empty);
        }
        for (int i = 0; i < baseNumbers.Length; i++)
        {
			baseNumbers[i].setActive(true);
        }

		// Removes and destroys any leftover objects from an earlier round before the new board is
		// built.
		while (lstWrong.Count > 0)
		{						
			Destroy (lstWrong [0]);
			lstWrong.RemoveAt (0);
		}

		// generate must run before getRandomFixedList, which copies the clue values from the new
		// solution into the user board.
		matrix.generate();
		isFinish = false;
		
		currentNumberSelected = null;
		
		List<int> lst = matrix.getRandomFixedList(numberOfSudokuNumbers);
		for (int i = 0; i < 81; i++)
        {
            SquareNumber number = numbers[i];
            number.setLabel(string.Empty);
            number.setColor(Color.black);
            number.setDestination(SquareNumber.SquareDestination.UNDEFINED);
            number.setShowBackground(false);
            if (lst.Contains(i))
            {
                number.setLabel(matrix.getElementAt(i).ToString());
                number.setDestination(SquareNumber.SquareDestination.GENERATED);
            }
        }
        RefreshGrid();
    }

    private void SetDifficult()
    {
        // Easy shows 40 clues, Medium 36 and Hard 32. Any other value keeps the previous count.
        switch (difficult)
        {
            case GameDifficult.Easy:
			numberOfSudokuNumbers = 40;
                break;
            case GameDifficult.Medium:
			numberOfSudokuNumbers = 36;
                break;
            case GameDifficult.Hard:
			numberOfSudokuNumbers = 32;
                break;
        }
    }

	//##AudioSud##//
	private void OnAudioRead(float[] data)
    {
        for (int i = 0; i < data.Length; ++i)
        {
            // The phase grows by 1643.8699 / 44100 radians per sample, and Mathf.Sign turns the
            // sine into a square wave of ±1.
            data[i] = Mathf.Sign(Mathf.Sin(1643.8699f * position / samplerate));
            position++;
        }
    }

    private void OnAudioSetPosition(int newPosition)
    {
        // Unity calls this when the clip position is set, so the wave restarts from that sample.
        position = newPosition;
    }

    #endregion

}
