// Stand-in for NGUI: NGUITools (adding children from prefabs, activation, destruction, panel depths).
using UnityEngine;

public static class NGUITools
{
	// An empty child of parent.
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(parent, go);
		return go;
	}

	// A copy of prefab ("<name>(Clone)") placed under parent at its origin, unrotated, at scale one, on the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		Attach(parent, go);
		return go;
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (parent == null) return;
		Transform t = go.transform;
		t.SetParent(parent.transform, false);
		t.localPosition = Vector3.zero;
		t.localEulerAngles = Vector3.zero;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }

	// A GameObject leaves its parent at once (so grids stop counting it) and is destroyed at the end of the frame.
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	// Both ends included.
	public static int RandomRange(int min, int max) { return min >= max ? min : Random.Range(min, max + 1); }

	public static int NormalizePanelDepths() { return UIPanel.NormalizeDepths(); }

	// The first T on t or above it, active or not.
	internal static T FindInParents<T>(Transform t) where T : class
	{
		for (; t != null; t = t.parent)
		{
			T c = t.GetComponent<T>();
			if (c != null) return c;
		}
		return null;
	}
}
