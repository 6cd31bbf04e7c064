/*
 * Drives the game as a state machine over the shared temporaryGrid: each Step call does the work
 * of the current status once, sets the status for the next call and reports to HandlerController.
 * A turn runs STABLE (look for a possible move), SWIPE (try the player's swap), DESTRUCTION (clear
 * matches), TRANSLATE (drop items down) and GENERATION (refill), and TRANSLATE and GENERATION go
 * back to DESTRUCTION while matches remain. START and REGENERATION_GRID rebuild the board until it
 * has no match but at least one possible move. The step objects call back before DoStep returns,
 * so each status change is made within the same StepImpl call.
 */
using System.Collections.Generic;
using UnityEngine;

public class HandlerEngine {

    public Status status;
    public Grid temporaryGrid;

    public bool isDebug;

    int moves = 0;

    ConditionEngine conditionEngine;
    TraslantionEngine translationEngine;

    HandlerController handlerController;
    GenerationEngine generationEngine;

    bool isReadyGrid;
    bool swipeValid = true;

    /// <summary>
    /// Starts in START, so the first Step fills the board.
    /// </summary>
    public HandlerEngine(HandlerController controller, int minCondition, Grid grid) {
        this.temporaryGrid = grid;
        this.conditionEngine = new ConditionEngine(minCondition);
        this.translationEngine = new TraslantionEngine();
        this.handlerController = controller;
        this.generationEngine = new GenerationEngine();
        this.status = Status.START;
        this.isDebug = handlerController.isDebug;
    }

    /// <summary>
    /// Passes no items, so it suits every status except SWIPE, which swaps the two items it is
    /// given.
    /// </summary>
    public void Step() {
        Step(null, null);
    }

    public void Step(Item itemFrom, Item itemTo) {
        StepImpl(itemFrom, itemTo);
    }

    public void StepImpl(Item itemFrom, Item itemTo) {

        switch (status) {

            case Status.STABLE:
                if (isDebug) {
                    Debug.Log("STABLE");
                }

                // If VerifyConditionGame returns true, the status stays START and the next Step
                // rebuilds the board.
                status = Status.START;

                if (!handlerController.VerifyConditionGame()) {

                    if (isDebug) {
                        temporaryGrid.printGridForType();
                    }

                    List<Item> list = conditionEngine.GetCompleteCombination(temporaryGrid);

                    status = Status.SWIPE;

                    // No possible move is left: the board is marked for rebuilding and the
                    // controller is asked for the next step.
                    if (list.Count == 0) {
                        status = Status.REGENERATION_GRID;
                        handlerController.OnNextStep();
                    } else {

                        handlerController.SetSwipeStatus(swipeValid);

                        if (handlerController.helpActiveMove) {
                            handlerController.OnHelpSwipe(list);
                        }
                    }
                }

                break;

            case Status.SWIPE:

                if (isDebug) {
                    Debug.Log("SWIPE");
                }

                handlerController.OnEndHelpSwipe();

                StepEngineSwap stepSwap = new StepEngineSwap(this);
                stepSwap.itemFrom = itemFrom;
                stepSwap.itemTo = itemTo;
                // A failed swap returns to STABLE; a successful one goes on to DESTRUCTION and
                // costs a move.
                stepSwap.DoStep((result) => {

                    status = Status.STABLE;

                    if (result) {
                        status = Status.DESTRUCTION;
                        DecreasesMoves();
                    }

                    if (isDebug) {
                        temporaryGrid.printGridForType();
                    }

                    // swipeValid is private and never reassigned in this class, so this passes
                    // false while the call in STABLE passes true: input is turned off after each
                    // swipe attempt.
                    handlerController.SetSwipeStatus(!swipeValid);
                    handlerController.OnCombinationSwipe(result);
                });
                break;

            case Status.DESTRUCTION:

                if (isDebug) {
                    Debug.Log("DESTRUCTION");
                    temporaryGrid.printGridForType();
                }

                StepEngineDestruction stepDestruction = new StepEngineDestruction(this);
                stepDestruction.conditionEngine = conditionEngine;

                // Scoring must come before the destruction step, because that step sets the
                // matched items to N and this set holds the same Item objects.
                handlerController.OnSettingScore(conditionEngine.GetCombination(temporaryGrid));

                stepDestruction.DoStep((resultList) => {

                    status = Status.TRANSLATE;
                    handlerController.OnDestructionItems(resultList);
                });

                break;

            case Status.TRANSLATE:

                if (isDebug) {
                    Debug.Log("TRANSLATE");
                    temporaryGrid.printGridForType();
                }

                StepEngineTranslate stepTraslation = new StepEngineTranslate(this);
                stepTraslation.traslationEngine = translationEngine;
                stepTraslation.DoStep((result) => {

                    status = Status.GENERATION;

                    // A drop can line up new matches, so destruction repeats before any refill.
                    if (CheckCombination()) {
                        status = Status.DESTRUCTION;
                    }

                    handlerController.OnTranslationItems(result);
                });
                break;

            case Status.GENERATION:

                if (isDebug) {
                    Debug.Log("GENERATE");
                    temporaryGrid.printGridForType();
                }

                List<Item> resultsList = new List<Item>();

                StepEngineGeneration stepGeneration = new StepEngineGeneration(this);
                stepGeneration.generationEngine = generationEngine;
                stepGeneration.DoStep((result) => {

                    status = Status.STABLE;
                    resultsList = result;

                    // New random types can form matches, which go back to destruction; otherwise
                    // the board rests in STABLE.
                    if (CheckCombination()) {
                        status = Status.DESTRUCTION;
                    }
                });
                // resultsList already holds the refilled items here, because DoStep ran the
                // callback before returning.
                handlerController.OnGenerationItems(resultsList);

                break;

            case Status.START:

                if (isDebug) {
                    Debug.Log("START GAME");
                }

                StepEngineStart stepStart = new StepEngineStart(this);
                stepStart.generationEngine = generationEngine;
                stepStart.conditionEngine = conditionEngine;

                isReadyGrid = false;

                // Each pass rebuilds the whole board with no matches, and the loop repeats until
                // GetCompleteCombination finds a possible move, which the callback signals through
                // isReadyGrid.
                while (!isReadyGrid) {

                    stepStart.DoStep((grid) => {
                        status = Status.STABLE;

                        List<Item> list = conditionEngine.GetCompleteCombination(temporaryGrid);

                        if (list.Count > 0) {

                            isReadyGrid = true;
                            handlerController.OnTranslationGridWithDelay();

                        }

                        if (isDebug) {
                            temporaryGrid.printGridForType();
                        }
                    });
                }

                break;

            case Status.REGENERATION_GRID:

                if (isDebug) {
                    Debug.Log("Rigenerazione griglia");
                }

                StepEngineStart stepReGeneration = new StepEngineStart(this);
                stepReGeneration.generationEngine = generationEngine;
                stepReGeneration.conditionEngine = conditionEngine;

                isReadyGrid = false;

                // Same loop as START, but on success the controller also retypes and redraws the
                // board and moves on to the next step.
                while (!isReadyGrid) {

                    stepReGeneration.DoStep((grid) => {
                        status = Status.STABLE;

                        List<Item> list = conditionEngine.GetCompleteCombination(temporaryGrid);

                        if (list.Count > 0) {

                            isReadyGrid = true;

                            handlerController.OnSetTypeGrid();
                            handlerController.OnRegenerationAndTraslationGrid();
                            handlerController.OnNextStep();
                        }

                        if (isDebug) {
                            temporaryGrid.printGridForType();
                        }
                    });
                }
                break;

            case Status.ENDED:

                if (isDebug) {
                    Debug.Log("END GAME\n\n GIOCO FINITO");
                }

                // The game restarts with a fresh board on the next Step.
                status = Status.START;

                break;

        }

    }

    #region CheckMethod

    /// <summary>
    /// True when any row or column holds a run of at least the minimum length of valid items.
    /// </summary>
    public bool CheckCombination() {
        return conditionEngine.GetCombination(temporaryGrid).Count > 0;
    }

    #endregion

    #region OtherMethods
    private void DecreasesMoves() {

        handlerController.OnSettingMoves();

    }
    #endregion

    public enum Status {

        STABLE,
        SWIPE,
        DESTRUCTION,
        TRANSLATE,
        GENERATION,
        START,
        ENDED,
        REGENERATION_GRID
    }
}
