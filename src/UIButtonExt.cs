/*
 * Extends NGUI's UIButton so a click can be fired from code and isEnabled can be toggled through
 * IUIButtonEnabler.
 */
using UnityEngine;

public class UIButtonExt : UIButton, IUIButtonEnabler {

	public void DoClick(){
		current = null;
		base.OnClick ();
		if (UICamera.onClick != null) 
			UICamera.onClick(base.gameObject);
	}

	public void SetInteractable(bool value)
	{
		this.isEnabled = value;
	}
}
