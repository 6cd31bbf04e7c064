/*
 * Holds the sprite names that obstacles spawned under this generator pick from at random.
 */
using UnityEngine;
using System.Collections.Generic;

public class GeneratorObstacolesScript : MonoBehaviour
{

    [Header("List Name Sprite")]
    public string[] listNameSprite;
}
