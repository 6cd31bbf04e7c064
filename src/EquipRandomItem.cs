using UnityEngine;

/// <summary>
/// This script is here for demonstration purposes only, showing you how to create an item and equip it.
/// In your game's scripts you would want to have a better-defined way of equipping items.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// Check the database to verify in integrity
		var list = InvDatabase.list[0].items;
		// Only the first database is drawn from.
		if (list.Count == 0) return; // There are no items there -- don't waste time with this

		// Assume that 12 is the max possible quality for an item
		int maxItemQualityDivision = 12;

		// Create a random item from the list
		int index = Random.Range(0, list.Count);
		// The integer Random.Range excludes list.Count, so the index is always a valid position.
		InvBaseItem template = list[index];
		InvGameItem newItem = new InvGameItem(index, template);

		// Add some random stats to it
		newItem.quality = (InvGameItem.Quality)Random.Range(0, maxItemQualityDivision);
		newItem.itemLevel = NGUITools.RandomRange(template.minItemLevel, template.maxItemLevel);

		// Equip it
		equipment.Equip(newItem);
	}
}
