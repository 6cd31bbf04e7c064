/*
 * Sets interactability on each listed GameObject by calling SetInteractable on every component
 * there that implements IUIButtonEnabler, such as UIButtonExt or UIButtonWrapper.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIButtonEnabler : MonoBehaviour, IUIButtonEnabler {

	public List<GameObject> buttons;

	public void SetInteractable(bool value)
	{
		foreach (GameObject gObj in buttons) {
			Component[] components = gObj.GetComponents(typeof(Component));
			foreach(Component s in components){
				if(s is IUIButtonEnabler){
					IUIButtonEnabler enabler = (IUIButtonEnabler)s;
					enabler.SetInteractable(value);
				}
			}
		}
	}
}
