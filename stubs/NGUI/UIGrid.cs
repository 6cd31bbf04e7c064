// Stand-in for NGUI: UIGrid, lays its active children out in cells, row by row or column by column.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public delegate void OnReposition();

	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	// Cells per row (Horizontal) or per column (Vertical); 0 means one line.
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public OnReposition onReposition;

	// The active children in layout order (by name when Alphabetic, else sibling order); a new list each call.
	public List<Transform> GetChildList()
	{
		var list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf) list.Add(t);
		}
		if (sorting == Sorting.Alphabetic) list = list.OrderBy(t => t.name, StringComparer.Ordinal).ToList();
		return list;
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index >= 0 && index < list.Count ? list[index] : null;
	}

	// Takes a child out of the grid (it leaves the hierarchy) and lays out the rest.
	public bool RemoveChild(Transform t)
	{
		if (t == null || t.parent != transform) return false;
		t.parent = null;
		Reposition();
		return true;
	}

	// Rows go right then down (Horizontal), columns go down then right (Vertical), from the grid's origin.
	public void Reposition()
	{
		int line = 0, pos = 0;
		foreach (Transform t in GetChildList())
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * pos, -cellHeight * line, z)
				: new Vector3(cellWidth * line, -cellHeight * pos, z);
			if (maxPerLine > 0 && ++pos >= maxPerLine) { pos = 0; line++; }
			else if (maxPerLine <= 0) pos++;
		}
		if (onReposition != null) onReposition();
	}

	void Start() { Reposition(); }
}
