/*
 * Params type that PanelAnchor hands back in its AnchorParams and FadeParams messages.
 */
using UnityEngine;

public class PanelAnchorParams : PanelParams<PanelParam>{}
