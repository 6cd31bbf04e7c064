/*
 * Attaches a layer's data to its scene object so other components can read it.
 */
using UnityEngine;

public class FrogLayerScript : MonoBehaviour
{
	public FrogLayer frogLayer;
}
