/*
 * Timeout popup that reuses all wrong-answer behaviour under its own manager reference.
 */
using UnityEngine;

public class PopupAnswerTimeoutScript : PopupAnswerWrongScript 
{

}
