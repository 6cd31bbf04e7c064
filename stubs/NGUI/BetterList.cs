// Stand-in for NGUI: BetterList<T>, the list type of UICamera.list.
using System.Collections.Generic;

public class BetterList<T>
{
	readonly List<T> items = new List<T>();

	public T this[int i] { get { return items[i]; } set { items[i] = value; } }
	public int size { get { return items.Count; } }

	internal void Add(T item) { items.Add(item); }
	internal bool Remove(T item) { return items.Remove(item); }
}
