using System.Collections.Generic;

/// <summary>
/// Builds the list of falls per column, from the bottom up, that close the gaps left by cleared
/// tiles.
/// </summary>
public class TraslantionEngine {

    public TraslantionEngine() {

    }

    public List<Pair> GetListPairTranslationItems(Grid grid) {

        List<Pair> pairList = new List<Pair>();

        for (int i = 0; i < grid.GetColumnCount(); i++) {

            Item[] items = grid.GetColumnAtIndex(i);

            SetMappingByItems(items, items.Length - 1, pairList);
        }

        return pairList;

    }

    //Getione caricanento lista di Traslazioni, contiene accoppiamento per ogni traslazione che si deve compiere per la Griglia
    /*la traslazione avviene per colonne nella griglia, parto dal fondo e seguendo la gravità sposto gli item validi sino ad arrivare alla prima riga.
    Il doppiaggio avviene su due item, itemTo e itemFrom
    con itemTo posto il tipo in base ad itemFrom
    posto itemFrom a non valid (quindi verrà ritipizzato in un'altra parte dell'operazione.*/
    private void SetMappingByItems(Item[] items, int startIndex, List<Pair> pairList) {

        // Index 0 itself is never looked at as a target, so a gap in the top row is not filled by
        // this method.
        if (startIndex - 1 >= 0) {

            if (items[startIndex].IsValid()) {
                SetMappingByItems(items, startIndex - 1, pairList);

            } else {

                // Finds the nearest valid tile above the gap; the result is -1 when every tile
                // above it is invalid.
                int firstValidItemIndex = GetFirstValidItemIndex(items, startIndex) - 1;

                if (firstValidItemIndex >= 0) {

                    Pair pair = new Pair(items[firstValidItemIndex], items[startIndex]);
                    pairList.Add(pair);

                    // Changing the validity at once lets the scan further up treat the tile that
                    // just fell as a new gap to fill.
                    items[firstValidItemIndex].Invalidate();
                    items[startIndex].Validate();
                    SetMappingByItems(items, startIndex - 1, pairList);
                }

                else {
                    SetMappingByItems(items, startIndex - 1, pairList);
                }
            }
        }
    }

    //Get dell'index per il primo item valido
    private int GetFirstValidItemIndex(Item[] items, int startIndex) {

        if ((startIndex - 1) >= 0 && !items[startIndex - 1].IsValid()) {

            return GetFirstValidItemIndex(items, startIndex - 1);

        } else {

            return startIndex;

        }
    }

}
