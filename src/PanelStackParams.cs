/*
 * Params type that PanelStack delivers to a pushed panel in its StackParams message.
 */
using UnityEngine;

public class PanelStackParams : PanelParams<PanelParam>{}
