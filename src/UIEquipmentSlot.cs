using UnityEngine;

/// <summary>
/// Convenience wrapper around UIItemSlot that makes it draw and store items in InvEquipment.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	/// <summary>
	/// Shows whatever the equipment holds in this slot, or nothing when no equipment is set.
	/// </summary>
	protected override InvGameItem observedItem { get { return equipment != null ? equipment.GetItem(slot) : null; } }

	protected override InvGameItem Replace (InvGameItem item)
	{
		// Without equipment, the item is handed back unchanged, so nothing gets stored.
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
