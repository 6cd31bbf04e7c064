/*
 * Implements one step object per HandlerEngine state, each working on the engine's temporaryGrid
 * through the engine given at construction. StepEngine.DoStep runs DoStepImpl and hands its result
 * to the callback on the same call. Swap exchanges two items' types and undoes it when no match
 * appears; Destruction empties matched items; Translate moves types down along the pairs from
 * TraslantionEngine; Generation gives invalid items new random types; Start fills the board
 * randomly and rerolls until no match is left. Cells change only through their type and validity
 * flag, and Item objects never move between cells.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Source and destination of one downward move; Translate copies itemFrom's type into itemTo.
/// </summary>
public class Pair {

    public Item itemFrom { get; set; }
    public Item itemTo { get; set; }

    public Pair(Item itemFrom, Item itemTo) {
        this.itemFrom = itemFrom;
        this.itemTo = itemTo;
    }
}

//Contratto dell'HandlerEngine
public abstract class StepEngine<Result> {

    protected HandlerEngine engine;

    protected abstract Result DoStepImpl();

    public StepEngine(HandlerEngine engine) {
        this.engine = engine;
    }

    /// <summary>
    /// The callback runs before DoStep returns, which HandlerEngine relies on to read results and
    /// status right after the call.
    /// </summary>
    public void DoStep(UnityEngine.Events.UnityAction<Result> callback) {

        Result result = DoStepImpl();
        callback(result);

    }

}

//Contratto dell'HandlerEngine per il caso di Swap
public class StepEngineSwap : StepEngine<bool> {

    public Item itemFrom { get; set; }
    public Item itemTo { get; set; }

    public StepEngineSwap(HandlerEngine engine) : base(engine) { }

    /// <summary>
    /// The match check covers the whole grid, so it relies on the board having no match before the
    /// swap; with none found the second swap restores both types and false is returned.
    /// </summary>
    protected override bool DoStepImpl() {

        bool result = true;


        SwapItems(itemFrom, itemTo);

        if (!engine.CheckCombination()) {
            result = false;
            SwapItems(itemFrom, itemTo);
        }

        return result;
    }

    //scambio dei due item 
    private void SwapItems(Item itemFrom, Item itemTo) {

        // Only types are exchanged, so each Item keeps its row and column.
        Item.ItemType temp = itemFrom.type;
        itemFrom.type = itemTo.type;

        itemTo.type = temp;

    }
}

//Contratto dell'HandlerEngine per il caso di Destruction
public class StepEngineDestruction : StepEngine<HashSet<Item>> {

    public ConditionEngine conditionEngine;

    public StepEngineDestruction(HandlerEngine engine) : base(engine) { }

    /// <summary>
    /// Computes the match set again from the grid, giving the same items HandlerEngine scored just
    /// before.
    /// </summary>
    protected override HashSet<Item> DoStepImpl() {

        HashSet<Item> result = conditionEngine.GetCombination(engine.temporaryGrid);

        InvalidateItems(result);

        return result;
    }

    private void InvalidateItems(HashSet<Item> combinationList) {

        foreach (Item item in combinationList) {

            // Type N together with the invalid flag marks an emptied cell, which the generation
            // step later refills.
            item.type = Item.ItemType.N;
            item.Invalidate();
        }
    }

    

}


//Contratto dell'HandlerEngine per il caso di Translate
public class StepEngineTranslate : StepEngine<List<Pair>> {

    public TraslantionEngine traslationEngine;

    public StepEngineTranslate(HandlerEngine engine) : base(engine) { }

    /// <summary>
    /// TraslantionEngine already marks each pair's itemFrom invalid and itemTo valid while building
    /// the list, so this step only moves the types.
    /// </summary>
    protected override List<Pair> DoStepImpl() {

        List<Pair> pairList = traslationEngine.GetListPairTranslationItems(engine.temporaryGrid);

        TranslateItems(pairList);

        return pairList;
    }

    private void TranslateItems(List<Pair> translatedPairItems) {

        foreach (Pair pair in translatedPairItems) {
            // Pairs are applied in list order: a cell emptied here as a source can be filled by a
            // later pair in the same column as a destination.
            pair.itemTo.type = pair.itemFrom.type;
            pair.itemFrom.type = Item.ItemType.N;
        }
    }
}

//Contratto dell'HandlerEngine per il caso di Generation
public class StepEngineGeneration : StepEngine<List<Item>> {

    public GenerationEngine generationEngine;

    public StepEngineGeneration(HandlerEngine engine) : base(engine) { }

    protected override List<Item> DoStepImpl() {

        return GenerateItems();
    }

    //Ricerca e rigenerazione degli Item not valid nella griglia
    private List<Item> GetAllInvalidateItem(Grid grid) {
        // Collects every invalid item in row-major order.
        List<Item> results = new List<Item>();

        Item[][] data = grid.GetData();

        for (int i = 0; i < grid.GetRowCount(); i++) {

            for (int j = 0; j < grid.GetColumnCount(); j++) {

                if (!data[i][j].IsValid()) {
                    results.Add(data[i][j]);

                }
            }
        }

        return results;
    }

    //Setta il tipo Item random ai not valid
    private List<Item> GenerateItems() {

        // Each invalid item is made valid and given a random type; the list of refilled items is
        // what HandlerEngine passes to the controller.
        List<Item> results = new List<Item>();

        foreach (Item item in GetAllInvalidateItem(engine.temporaryGrid)) {

            item.Validate();
            item.type = generationEngine.GetRandomType();
            results.Add(item);

        }

        return results;
    }
}

//Contratto dell'HandlerEngine per il caso di ReGeneration e Start
public class StepEngineStart : StepEngine<Grid> {

    public GenerationEngine generationEngine;
    public ConditionEngine conditionEngine;

    public StepEngineStart(HandlerEngine engine) : base(engine) { }

    protected override Grid DoStepImpl() {

        return GenerateStableGrid(engine.temporaryGrid);
    }

    /// <summary>
    /// Fills every cell with a random type, then, while GetCombination finds a match, marks the
    /// matched items invalid and rerolls every invalid item. Validity is the only marker here, as
    /// types are not set to N first. The loop ends only when a random draw leaves no match, so its
    /// number of passes has no fixed bound.
    /// </summary>
    public Grid GenerateStableGrid(Grid grid) {

        bool isStable = false;
        Item[][] data = grid.GetData();

        //Generazione dei Type
        for (int i = 0; i < grid.GetRowCount(); i++) {
            for (int j = 0; j < grid.GetColumnCount(); j++) {
                data[i][j].type = generationEngine.GetRandomType();
            }
        }


        //Check per la stabilità della griglia,
        // se non stabile per ogni item rigenero e riverifico la stabilità fino ad arrivare ad una condizione di stabilità
        while (!isStable) {

            HashSet<Item> combinationList = conditionEngine.GetCombination(grid);

            if (combinationList.Count > 0) {

                InvalidateItems(combinationList);

                foreach (Item item in GetAllInvalidateItem(grid)) {
                    item.type = generationEngine.GetRandomType();
                    item.Validate();
                }
            } else {
                isStable = true;
            }
        }

        return grid;

    }

    private void InvalidateItems(HashSet<Item> combinationList) {



        foreach (Item item in combinationList) {

            item.Invalidate();

        }
    }

    private List<Item> GetAllInvalidateItem(Grid grid) {

        List<Item> result = new List<Item>();
        Item[][] data = grid.GetData();

        for (int i = 0; i < grid.GetRowCount(); i++) {

            for (int j = 0; j < grid.GetColumnCount(); j++) {

                if (!data[i][j].IsValid()) {
                    result.Add(data[i][j]);

                }
            }
        }

        return result;
    }
}
