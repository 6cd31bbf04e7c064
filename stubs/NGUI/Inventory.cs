// Stand-in for NGUI: the inventory example types (UIItemSlot, InvBaseItem, InvGameItem, InvEquipment, InvDatabase).
using System;
using System.Collections.Generic;
using UnityEngine;

// A slot that shows an item; a click swaps the slot's item with the one the pointer holds.
public abstract class UIItemSlot : MonoBehaviour
{
	static InvGameItem mHeld;

	public UILabel label;

	protected abstract InvGameItem observedItem { get; }
	// Puts the item in the slot and returns what was there (or the item itself when it doesn't fit).
	protected abstract InvGameItem Replace(InvGameItem item);

	void OnClick()
	{
		if (mHeld == null && observedItem == null) return;
		mHeld = Replace(mHeld);
	}

	// Shows the observed item's name.
	void Update()
	{
		InvGameItem item = observedItem;
		if (label != null) label.text = item != null && item.baseItem != null ? item.baseItem.name : "";
	}
}

[Serializable]
public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Body, Head }

	public int id16;
	public string name = "";
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}

[Serializable]
public class InvGameItem
{
	public enum Quality { Lowest = 0, Highest = 11 }

	InvBaseItem mBaseItem;

	public int baseItemID;
	public Quality quality = Quality.Lowest;
	public int itemLevel = 1;

	public InvGameItem(int id, InvBaseItem bi) { baseItemID = id; mBaseItem = bi; }

	public InvBaseItem baseItem { get { return mBaseItem; } }
}

// The items an object wears, one per slot.
public class InvEquipment : MonoBehaviour
{
	Dictionary<InvBaseItem.Slot, InvGameItem> mItems = new Dictionary<InvBaseItem.Slot, InvGameItem>();

	public InvGameItem Equip(InvGameItem item)
	{
		if (item == null || item.baseItem == null) return item;
		return Replace(item.baseItem.slot, item);
	}

	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		if (slot == InvBaseItem.Slot.None || (item != null && (item.baseItem == null || item.baseItem.slot != slot))) return item;
		InvGameItem prev = GetItem(slot);
		if (item == null) mItems.Remove(slot); else mItems[slot] = item;
		return prev;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		InvGameItem item;
		return mItems.TryGetValue(slot, out item) ? item : null;
	}
}

// A list of item templates; every enabled database is in list.
public class InvDatabase : MonoBehaviour
{
	static readonly List<InvDatabase> all = new List<InvDatabase>();

	public List<InvBaseItem> items = new List<InvBaseItem>();

	public static InvDatabase[] list { get { return all.ToArray(); } }

	public static InvBaseItem FindByID(int id32)
	{
		foreach (InvDatabase db in all)
			foreach (InvBaseItem item in db.items)
				if (item.id16 == id32) return item;
		return null;
	}

	void OnEnable() { all.Add(this); }
	void OnDisable() { all.Remove(this); }
}
