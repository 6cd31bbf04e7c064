/*
 * Lets IUIButtonEnabler callers enable or disable the UIButton on the same GameObject, looking it
 * up again on every call.
 */
using UnityEngine;


[RequireComponent (typeof (UIButton))]
public class UIButtonWrapper : MonoBehaviour, IUIButtonEnabler {
	
	UIButton button;

	public void SetInteractable(bool value)
	{

		button = GetComponent<UIButton>();
		button.isEnabled = value;		
	}
}
