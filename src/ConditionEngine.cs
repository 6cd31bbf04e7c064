/*
 * Finds runs of equal-type items in the grid's rows and columns, and searches for a single move
 * that would create a run of three. GetCombination scans every row and column run by run and
 * gathers the valid items of runs at least minCombinationCondition long into one set, so an item
 * in both a row run and a column run appears once. GetCompleteCombination walks rows, then
 * columns, keeping the current line and its neighbours in the shared currentLine, previuosLine and
 * nextLine fields, and returns the three items of the first move pattern it meets. Both measure a
 * run from its first item with the recursive helpers CalculateLastIndex and
 * CountsItemsSameTypeAtIndex.
 */
using System.Collections.Generic;

public class ConditionEngine {

    /// <summary>
    /// Run length that counts as a match; GetCombinationByItems needs it to be at least 2.
    /// </summary>
    public int minCombinationCondition;
    /// <summary>
    /// These three fields are set by SetRows or SetColumns before each GetPreCombinationList call;
    /// at the first line previuosLine, and at the last line nextLine, keep an older value, which
    /// GetPreCombinationList then does not read.
    /// </summary>
    Item[] currentLine;
    Item[] previuosLine;
    Item[] nextLine;

    public ConditionEngine(int minCombinationCondition) {
        this.minCombinationCondition = minCombinationCondition;
    }

    /// <summary>
    /// Returns an empty set when no row or column has a run of minCombinationCondition valid items.
    /// </summary>
    public HashSet<Item> GetCombination(Grid grid) {

        HashSet<Item> combinationList = new HashSet<Item>();

        for (int i = 0; i < grid.GetRowCount(); i++) {
            combinationList.UnionWith(GetCombinationByItems(grid.GetRowAtIndex(i)));
        }

        for (int i = 0; i < grid.GetColumnCount(); i++) {
            combinationList.UnionWith(GetCombinationByItems(grid.GetColumnAtIndex(i)));
        }

        return combinationList;
    }

    /// <summary>
    /// Returns either an empty list or the three items of one possible move: every line is searched
    /// only until a pattern appears, and each line's search adds at most three items. Rows are
    /// tried before columns, so a row pattern wins over a column pattern. SetRows and SetColumns
    /// read index 1 when at index 0, so the grid needs at least two rows and two columns.
    /// </summary>
    public List<Item> GetCompleteCombination(Grid grid) {

        bool checkComplete = false;

        List<Item> itemList = new List<Item>();

        for (int i = 0; i < grid.GetRowCount(); i++) {
            SetRows(i, grid);
            itemList.AddRange(GetPreCombinationList(currentLine, previuosLine, nextLine, i, grid.GetRowCount()));

            if (itemList.Count > 0) {
                checkComplete = true;
                break;
            }
        }

        if (checkComplete == false) {

            for (int i = 0; i < grid.GetColumnCount(); i++) {
                SetColumns(i, grid);
                itemList.AddRange(GetPreCombinationList(currentLine, previuosLine, nextLine, i, grid.GetColumnCount()));

                if (itemList.Count > 0) {
                    break;
                }
            }
        }

        return itemList;
    }

    /// <summary>
    /// Loads the row at currentIndex and whichever neighbours exist; index 0 has no previous row
    /// and the last index has no next row, so those fields are left as they were.
    /// </summary>
    private void SetRows(int currentIndex, Grid grid) {

        if (currentIndex == 0) {
            currentLine = grid.GetRowAtIndex(currentIndex);
            nextLine = grid.GetRowAtIndex(currentIndex + 1);
        } else if (currentIndex == grid.GetRowCount() - 1) {
            currentLine = grid.GetRowAtIndex(currentIndex);
            previuosLine = grid.GetRowAtIndex(currentIndex - 1);
        } else {
            currentLine = grid.GetRowAtIndex(currentIndex);
            nextLine = grid.GetRowAtIndex(currentIndex + 1);
            previuosLine = grid.GetRowAtIndex(currentIndex - 1);
        }
    }

    private void SetColumns(int currentIndex, Grid grid) {

        if (currentIndex == 0) {
            currentLine = grid.GetColumnAtIndex(currentIndex);
            nextLine = grid.GetColumnAtIndex(currentIndex + 1);
        } else if (currentIndex == grid.GetColumnCount() - 1) {
            currentLine = grid.GetColumnAtIndex(currentIndex);
            previuosLine = grid.GetColumnAtIndex(currentIndex - 1);
        } else {
            currentLine = grid.GetColumnAtIndex(currentIndex);
            nextLine = grid.GetColumnAtIndex(currentIndex + 1);
            previuosLine = grid.GetColumnAtIndex(currentIndex - 1);
        }
    }

    //la riga dove ha luogo la combinazione
    private List<Item> GetPreCombinationList(Item[] currentLine, Item[] previuosLine, Item[] nextLine, int indexItems, int lineCount) {

        // Steps through currentLine one run at a time and tests only the first item of each run
        // against the in-line and neighbouring-line patterns. Each check adds nothing once
        // itemList holds a pattern, so the first pattern found is the only one returned.
        List<Item> itemList = new List<Item>();

        int startIndex = 0;
        int lastIndex = 0;

        while (startIndex < currentLine.Length) {

            lastIndex = CalculateLastIndex(currentLine, startIndex);

            // The first and last lines have only one neighbour.
            if (indexItems == 0) {
                OnCompleteCombinationCurrentLine(currentLine, startIndex, itemList);
                CheckCompleteCombinationOnAdjacentLine(currentLine, nextLine, startIndex, itemList);

            } else if (indexItems == lineCount - 1) {
                OnCompleteCombinationCurrentLine(currentLine, startIndex, itemList);
                CheckCompleteCombinationOnAdjacentLine(currentLine, previuosLine, startIndex, itemList);

            } else {
                OnCompleteCombinationCurrentLine(currentLine, startIndex, itemList);
                CheckCompleteCombinationOnAdjacentLine(currentLine, nextLine, startIndex, itemList);
                CheckCompleteCombinationOnAdjacentLine(currentLine, previuosLine, startIndex, itemList);
            }

            // Jumps past the whole run; e.g. A A B with start 0 gives lastIndex 1 and the next
            // start 2.
            startIndex = lastIndex + 1;
        }

        return itemList;
    }

    //controllo sulla riga corrente
    private void OnCompleteCombinationCurrentLine(Item[] items, int index, List<Item> itemsList) {

        // The in-line patterns reach three places past index, so index+3 must lie inside the line.
        int nextIndex = index + 3;

        // Skipped once an earlier check has already filled the list.
        if (itemsList.Count == 0 && !IsEndedRow(nextIndex, items.Length)) {

            int countSameItemsAtIndex = 1 + CountsItemsSameTypeAtIndex(items, index);

            // Lone X at index with X at index+2 and index+3, e.g. A B A A: moving the first A into
            // place 1 gives A A A, and items 0, 2 and 3 are returned.
            if (countSameItemsAtIndex == 1) {
                if (items[nextIndex - 1].type.Equals(items[index].type) && items[nextIndex].type.Equals(items[index].type)) {
                    itemsList.Add(items[index]);
                    itemsList.Add(items[nextIndex - 1]);
                    itemsList.Add(items[nextIndex]);
                }
            } else if (countSameItemsAtIndex == 2 && items[index].type.Equals(items[nextIndex].type)) {
                // Pair X X at index and index+1 with X at index+3, e.g. A A B A: moving the last A
                // into place 2 completes three. Runs of three or more are not tested, as they
                // already are matches.
                itemsList.Add(items[index]);
                itemsList.Add(items[index + 1]);
                itemsList.Add(items[nextIndex]);
            }
        }
    }

    //controllo sulla riga adiacente
    private void CheckCompleteCombinationOnAdjacentLine(Item[] itemsFirst, Item[] itemsSec, int currentIndex, List<Item> itemsList) {

        // This is the run length starting at currentIndex. itemsSec is read up to currentIndex+2,
        // so it must be at least as long as itemsFirst, as rows or columns of one Grid are.
        int currentSameItemsAtIndex = CountsItemsSameTypeAtIndex(itemsFirst, currentIndex) + 1;
        int nextGeneratedIndex = currentIndex + 2;

        // Needs two places to the right of currentIndex inside the line.
        if (itemsList.Count == 0 && !IsEndedRow(nextGeneratedIndex, itemsFirst.Length)) {

            if (currentSameItemsAtIndex == 1) {

                // X ? X in this line with X in the neighbouring line beside the gap, e.g. this
                // line A B A and the neighbour's place 1 is A: that A moves into the gap.
                if (itemsFirst[nextGeneratedIndex].type.Equals(itemsFirst[currentIndex].type)) {

                    if (itemsFirst[currentIndex].type.Equals(itemsSec[currentIndex + 1].type)) {
                        itemsList.Add(itemsFirst[currentIndex]);
                        itemsList.Add(itemsSec[currentIndex + 1]);
                        itemsList.Add(itemsFirst[nextGeneratedIndex]);
                    }

                } else if (itemsFirst[currentIndex].type.Equals(itemsSec[nextGeneratedIndex].type) && itemsFirst[currentIndex].type.Equals(itemsSec[nextGeneratedIndex - 1].type)) {
                    // Otherwise X at currentIndex here and X X at currentIndex+1 and +2 of the
                    // neighbouring line: moving this X across into the neighbour completes three
                    // there.
                    itemsList.Add(itemsFirst[currentIndex]);
                    itemsList.Add(itemsSec[nextGeneratedIndex]);
                    itemsList.Add(itemsSec[nextGeneratedIndex - 1]);
                }

            } else if (currentSameItemsAtIndex == 2) {

                nextGeneratedIndex = currentIndex + 2;

                // Pair X X here with X at currentIndex+2 of the neighbouring line, which can move
                // into place currentIndex+2 of this line.
                if (itemsFirst[currentIndex].type.Equals(itemsSec[nextGeneratedIndex].type)) {
                    itemsList.Add(itemsFirst[currentIndex]);
                    itemsList.Add(itemsFirst[currentIndex + 1]);
                    itemsList.Add(itemsSec[nextGeneratedIndex]);
                }
            }
        }
    }

    //calcola la combinazione di items
    private HashSet<Item> GetCombinationByItems(Item[] items) {

        // After destruction the emptied cells have type N and are invalid, so a run of them
        // matches by type but adds no item here.
        HashSet<Item> itemList = new HashSet<Item>();
        int startIndex = 0;
        int lastIndex = 0;

        // The loop tests lastIndex, so after the last run one more pass starts at items.Length;
        // there the run length is 1 and CalculateLastIndex returns items.Length, ending the loop,
        // and nothing is read while minCombinationCondition is above 1.
        while (!IsEndedRow(lastIndex, items.Length)) {

            int countSameItemsAtIndex = 1 + CountsItemsSameTypeAtIndex(items, startIndex);

            lastIndex = CalculateLastIndex(items, startIndex);

            // Example with minCombinationCondition 3: A A A B gives count 3 at start 0 and
            // lastIndex 2, so items 0 to 2 are added; then B gives count 1 and is skipped.
            if (minCombinationCondition <= countSameItemsAtIndex) {
                for (int i = startIndex; i <= lastIndex; i++) {
                    if (items[i].IsValid()) {
                        itemList.Add(items[i]);
                    }
                }
            }
            startIndex = lastIndex + 1;
        }

        return itemList;
    }

    /// <summary>
    /// True once an index has reached or passed the line length.
    /// </summary>
    private bool IsEndedRow(int lastIndex, int lengthRow) {
        return (lastIndex >= lengthRow);
    }

    //controlla se il gemmello successivo è uguale, in tal caso ci sposta da una riga all'altra sino a quando non becco sequenza precedente diversa da questa
    private int CalculateLastIndex(Item[] items, int startIndex) {

        // Follows equal neighbours to the right and returns the index of the last item of the run
        // starting at startIndex; A A B from 0 gives 1, and a start at or past the end is returned
        // unchanged.
        if ((startIndex + 1 <= items.Length - 1) && IsNextEquals(items[startIndex], items[startIndex + 1])) {
            return CalculateLastIndex(items, startIndex + 1);
        } else {
            return startIndex;
        }
    }

    /// <summary>
    /// Compares types only, so two N items count as equal.
    /// </summary>
    private bool IsNextEquals(Item firstItem, Item secondItem) {
        return firstItem.type.Equals(secondItem.type);
    }

    /// <summary>
    /// Counts the items after index that continue its run, which equals CalculateLastIndex(items,
    /// index) - index; A A A B at 0 gives 2, and callers add 1 for the item at index.
    /// </summary>
    private int CountsItemsSameTypeAtIndex(Item[] items, int index) {

        int countEquals = 0;

        if ((index + 1 <= items.Length - 1) && IsNextEquals(items[index], items[index + 1])) {
            countEquals = 1 + CountsItemsSameTypeAtIndex(items, index + 1);
        }

        return countEquals;
    }
}
