using UnityEngine;

/// <summary>
/// Attach to the same game object as InvEquipment, give it an array of item IDs, and it will
/// add all of them to the GameObject's inventory on start.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			// Get or add an inventory to the game object
			InvEquipment eq = GetComponent<InvEquipment>();
			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

			// Assume that 12 is the max possible quality for an item
			int maxItemQualityDivision = 12;

			// Iterate through all items
			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int itemID = itemIDs[i];
				InvBaseItem template = InvDatabase.FindByID(itemID);

				if (template != null)
				{
					// Add random stats
					InvGameItem newItem = new InvGameItem(itemID, template);
					// The integer Random.Range excludes its upper bound, so quality falls in 0 to
					// 11.
					newItem.quality = (InvGameItem.Quality)Random.Range(0, maxItemQualityDivision);
					newItem.itemLevel = NGUITools.RandomRange(template.minItemLevel, template.maxItemLevel);

					// Equip the resulting item
					eq.Equip(newItem);
					continue;
				}
				// Unknown IDs are skipped; the rest are still equipped.
				Debug.LogWarning("Can't resolve the item ID of " + itemID);
			}
		}
		// Removes only this component once it has run; the equipment and its items stay.
		Destroy(this);
	}
}
