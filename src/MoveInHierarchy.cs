/*
 * Reorders GameObjects among their siblings. The instance methods act on this object, and the
 * static versions take the objects as arguments.
 */
using UnityEngine;

public class MoveInHierarchy : MonoBehaviour {
	
	public void Move(int delta) {
		int index = transform.GetSiblingIndex ();
		transform.SetSiblingIndex (index + delta);
	}
	
	/// <summary>
	/// Both indices are read before either is set. Items at 1 and 4 end up at 4 and 1, and the
	/// others keep their order.
	/// </summary>
	public static void Switch(GameObject item1, GameObject item2){
		int item1Index = item1.transform.GetSiblingIndex ();
		int item2Index = item2.transform.GetSiblingIndex ();
		item2.transform.SetSiblingIndex (item1Index);
		item1.transform.SetSiblingIndex (item2Index);
		
	}
	
	public static void Move(GameObject item, int delta) {
		int index = item.transform.GetSiblingIndex ();
		item.transform.SetSiblingIndex (index + delta);
		// Only this static Move renormalizes NGUI panel depths afterward.
		NGUITools.NormalizePanelDepths ();
	}
	
	public static void MoveAfterItem(GameObject item1, GameObject item2){
		int item1Index = item1.transform.GetSiblingIndex ();
		int item2Index = item2.transform.GetSiblingIndex ();
		// Taking out an item1 that comes first moves item2 down one slot, so item1 then takes item2's
		// index.
		item1.transform.SetSiblingIndex (item1Index < item2Index ? item2Index : item2Index+1);
	}
	
	/// <summary>
	/// Same rule as the static version. With this object at 5 and item2 at 2, this object lands at
	/// 3.
	/// </summary>
	public void MoveAfterItem(GameObject item2){
		int item1Index = transform.GetSiblingIndex ();
		int item2Index = item2.transform.GetSiblingIndex ();
		transform.SetSiblingIndex (item1Index < item2Index ? item2Index : item2Index+1);
	}
	
	public void Switch(GameObject item2){
		int item1Index = transform.GetSiblingIndex ();
		int item2Index = item2.transform.GetSiblingIndex ();
		item2.transform.SetSiblingIndex (item1Index);
		transform.SetSiblingIndex (item2Index);
		
	}
}
