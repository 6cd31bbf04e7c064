/*
 * Holds a 9×9 sudoku solution in Matrix and the player's board in userMatrix, both indexed
 * [column, row]. A flat index idx maps to column idx % 9 and row idx / 9. generate fills Matrix by
 * random placement with backtracking. getRandomFixedList then picks clue cells and starts
 * userMatrix from them. AddUserNumber accepts only digits that match the solution and do not
 * repeat in the player's row, column or box.
 */
using UnityEngine;
using System.Collections.Generic;

public class SudokuMatrix {

    private int[,] Matrix = new int[9, 9], userMatrix;

    public int getElementAt(int idx)
    {
        int x = idx % 9;
        // idx / 9 is already integer division, so the ceiling leaves the row unchanged; for
        // example, idx 40 is column 4, row 4.
        int y = Mathf.CeilToInt(idx / 9);
        return Matrix[x, y];
    }

    public int getUserElementAt(int idx)
    {
        int x = idx % 9;
        int y = Mathf.CeilToInt(idx / 9);
        return userMatrix[x, y];
    }

    public void generate()
    {
        int iter = 0;
        bool isAllRight = generateMatrix();
        // Up to 11 attempts in total. If all fail, Matrix keeps whatever the last attempt left in
        // it.
        while (!isAllRight && iter < 10)
        {
            iter++;
            isAllRight = generateMatrix();
        }
    }

    bool generateMatrix()
    {
        bool isAllRight = false;
        // previousMatrixes keeps one copy of the board after each successful placement, and
        // backtracking returns to these copies.
        List<int[,]> previousMatrixes = new List<int[,]>();
        int totalIter = 0;

        Matrix = new int[9, 9];

        for (int i = 0; i < 81; i++)
        {
            totalIter++;
            // An attempt stops after 5000 steps, counting both forward steps and backtracking.
            if (totalIter > 5000)
            {
                break;
            }

            int x = i % 9;
            int y = Mathf.CeilToInt(i / 9);

            bool repeatNumber = false;
            for (int j = 0; j < 1000; j++)
            {
                // A digit from 1 to 9 is drawn up to 1000 times until one fits the partly filled
                // column, row and box.
                int n = Random.Range(1, 10);
                if (checkColumn(Matrix, i, n) && checkRow(Matrix, i, n) && checkGroup(Matrix, i, n))
                {
                    Matrix[x, y] = n;
                    repeatNumber = true;
                    break;
                }
            }
            if (!repeatNumber)
            {
                // With no digit fitting, the copy from six placements back is restored, it and
                // later copies are dropped, and i is moved so that filling resumes six cells
                // earlier.
                int iter = 6; //back more iterations to try a new solution with less probability of repeted error
                Matrix = previousMatrixes[previousMatrixes.Count - iter];
                previousMatrixes.RemoveRange(previousMatrixes.Count - iter, iter);
                i -= iter + 1;
            }
            else
            {
                previousMatrixes.Add((int[,])Matrix.Clone());
            }

            // The result is true only after cell 80 is placed, since a failure at cell 80 moves i
            // back.
            if (i == 80) isAllRight = true;
        }

        return isAllRight;
    }

    public bool isFinish()
    {
        bool res = true;
        for (int i = 0; i < 81; i++)
        {
            int x = i % 9;
            int y = Mathf.CeilToInt(i / 9);
            if (Matrix[x, y] != userMatrix[x, y])
            {
                res = false;
                break;
            }
        }
        return res;        
    }

    public List<int> getRandomFixedList(int clueCount)
    {
        List<int> res = new List<int>();
        // The division is integer. 36 clues give 36 / 9 − 1 = 3 per box, so 27 cells, and the loop
        // below adds 9 random ones. 32 clues give 2 per box.
        int minInSegment = Mathf.CeilToInt(clueCount / 9) - 1;
        Debug.Log("min: " + clueCount + " " + minInSegment);
        int totalIter = 0;
        // One pass of the per-box minimum; the loop below adds the rest up to clueCount.
        if (res.Count < clueCount && totalIter < 10000)
        {
            totalIter++;
            for (int i = 0; i < 9; i++)
            {
                for (int j = 0; j < minInSegment; j++)
                {
                    totalIter++;
                    if (totalIter > 10000) break;
                    int rrand = Random.Range(0, 81);
                    // The draw is repeated until the index is in the box and not yet taken.
                    while (!isIdxInGroup(rrand, i) || res.Contains(rrand))
                    {
                        rrand = Random.Range(0, 81);
                    }                    
                    res.Add(rrand);
                }
            }
        }

        totalIter = 0;
        while (res.Count < clueCount && totalIter < 10000)
        {
            totalIter++;
            // Indices are redrawn until one is free, which gives distinct clue cells up to
            // clueCount.
            int rrand = Random.Range(0, 81);
            while (res.Contains(rrand))
            {
                rrand = Random.Range(0, 81);
            }
            res.Add(rrand);
        }

        // The user board starts with only the clue digits, and every other cell is 0.
        userMatrix = new int[9, 9];

        for (int i = 0; i < 81; i++)
        {
            if (res.Contains(i))
            {
                int x = i % 9;
                int y = Mathf.CeilToInt(i / 9);
                userMatrix[x, y] = Matrix[x, y];
            }
        }

        return res;
    }

    private bool isIdxInGroup(int idx, int grp)
    {
        // Box number is row-band × 3 + column-band. idx 40 is in column 4 and row 4, which gives
        // box 1 × 3 + 1 = 4.
        int x = (idx % 9) / 3;
        int y = (idx / 9) / 3;

        return (y * 3 + x) == grp;
    }

    public bool isValidNumber(int idx, int n)
    {
        return checkColumn(Matrix, idx, n) && checkRow(Matrix, idx, n) && checkGroup(Matrix, idx, n);
    }

    public bool isValidUserNumber(int idx, int n)
    {        
        int x = idx % 9;
        int y = Mathf.CeilToInt(idx / 9);
        // The digit must equal the solution at idx and must not already appear in the user's
        // column, row or box.
        return Matrix[x, y] == n && checkColumn(userMatrix, idx, n) && checkRow(userMatrix, idx, n) && checkGroup(userMatrix, idx, n);
    }

    public bool AddUserNumber(int idx, int n)
    {
        bool res = isValidUserNumber(idx, n);
        if(res)
        {
            int x = idx % 9;
            int y = Mathf.CeilToInt(idx / 9);
            userMatrix[x, y] = n;
        }
        return res;
    }

    public void RemoveUserNumber(int idx)
    {
        int x = idx % 9;
        int y = Mathf.CeilToInt(idx / 9);
        // Setting the cell to 0 marks it empty, and 0 never matches the digits 1 to 9.
        userMatrix[x, y] = 0;
    }

    private bool checkColumn(int[,] mtx, int idx, int n)
    {
        bool res = true;
        int x = idx % 9;
        for (int j = 0; j < 9; j++)
        {
            // mtx[x, j] with a fixed x walks the column.
            if (mtx[x, j] == n)
            {
                res = false;
                break;
            }
        }
        return res;
    }

    private bool checkRow(int[,] mtx, int idx, int n)
    {
        bool res = true;
        int y = Mathf.CeilToInt(idx / 9);
        for (int j = 0; j < 9; j++)
        {
            // mtx[j, y] with a fixed y walks the row.
            if (mtx[j, y] == n)
            {
                res = false;
                break;
            }
        }
        return res;
    }

    private bool checkGroup(int[,] mtx, int idx, int n)
    {
        bool res = true;
        int x = idx % 9;
        int y = Mathf.CeilToInt(idx / 9);
        // The band starts are 0, 3 or 6; for idx 40 the box starts at column 3, row 3. After a
        // match the outer loop goes on, but res stays false.
        int startX = Mathf.CeilToInt(x / 3) * 3;
        int startY = Mathf.CeilToInt(y / 3) * 3;
        for (int i = startX; i < startX + 3; i++)
        {
            for (int j = startY; j < startY + 3; j++)
            {
                if (mtx[i, j] == n)
                {
                    res = false;
                    break;
                }
            }
        }
        return res;
    }
}
