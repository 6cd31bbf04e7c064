/*
 * Gives a random ItemType for a grid cell, never N, since an N result is drawn again.
 */
using UnityEngine;
using System;

public class GenerationEngine {

    public GenerationEngine() {

    }

    public Item.ItemType GetRandomType() {

        Item.ItemType[] values = (Item.ItemType[])Enum.GetValues(typeof(Item.ItemType));
        int randomIndex = UnityEngine.Random.Range(0, values.Length - 1);

        Item.ItemType itemType = values[randomIndex];

        if (itemType.Equals(Item.ItemType.N)) {
            itemType = GetRandomType();
        }
        return itemType;
    }
}
