/*
 * Error popup whose buttons depend on flags set beforehand. SetEnableButton chooses between Close
 * and Reload, and OnEnable applies that choice each time the object is enabled.
 * ShowOrHideBtBackToHome swaps Close for Back Home. Reload closes the popup, broadcasts
 * ON_RELOAD_CLICK_MESSAGE with a one-shot parameter and invokes onReloadClickEvent. Closing also
 * clears the manager's isErrorPopUpOpen flag.
 */
using System;
using UnityEngine;

/// <summary>
/// Concrete, non-generic UnityEvent subclass marked Serializable so that Unity can serialize the
/// field.
/// </summary>
[System.Serializable]
public class OnReloadClickEvent : UnityEngine.Events.UnityEvent
{
    public OnReloadClickEvent() { /*Needed*/ }
}

public class PopupErrorScript : MonoBehaviour, PopUpInterface
{
	public const string ON_RELOAD_CLICK_MESSAGE = "OnReloadMessage";
	
	[Header("Component")]
	public UIButton btClose;
	public UIButton btBackHome;
	public UIButton btReload;
	public WordSelector lblErrorMessage;
	
	[HideInInspector]
	public OnReloadClickEvent onReloadClickEvent; 
	
	private PanelAnchor panelAnchor;
	
	private bool showReloadButton;
	
	private bool isOpen = false;
	
	private object parameter;
	
	private bool isChangeParameter = false;

	void Awake()
	{
		this.panelAnchor = GetComponent<PanelAnchor>();
	}

	void OnEnable()
	{
		// This runs on every enable, and closing deactivates the object, so showReloadButton must
		// be set before the popup is shown again.
		btClose.gameObject.SetActive(!showReloadButton);
		btReload.gameObject.SetActive(showReloadButton);
	}

	public void SetParameter(object parameter)
	{
		this.parameter = parameter;
        this.isChangeParameter = true;
	}

	public void SetEnableButton(bool showReloadButton)
	{
		this.showReloadButton = showReloadButton;
	}
    
	public void ShowOrHideBtBackToHome(bool show)
	{
		btBackHome.gameObject.SetActive(show);
		btClose.gameObject.SetActive(!show);
	}

	public void RemoveAllListenerToEventReload()
	{
		onReloadClickEvent.RemoveAllListeners();
	}

	public void TogglePopup()
	{
        if (!isOpen)
        {
            panelAnchor.AnimateAnchorsToggle();
            MusicManagerScript.instance.PlaySoundPopup(MusicManagerScript.instance.ERROR_OCCUR);
        }
        else
        {
            ResetAnchorToDefaultPopUp();
            PopUpManagerScript.instance.PopUpIsClosed();
        }

		isOpen = !isOpen;
	}
	
	public void RestorePanel()
	{
		showReloadButton = false;
	}

	public void OnClickReload()
	{
		DoClosePopUp();
		object brodcastParameter = null;

		// The parameter is sent only once. The flag is cleared here, so later reloads send null
		// until SetParameter is called again.
		if(isChangeParameter)
		{
			brodcastParameter = parameter;
			isChangeParameter = false;
        }

		NorvoTorCache.instance.SendBrodcastAllMessage(ON_RELOAD_CLICK_MESSAGE, brodcastParameter);
		onReloadClickEvent.Invoke();
	}
	    
	public void DoClosePopUp()
	{
		ShowOrHideBtBackToHome(false);
		// The flag is cleared before ClosePopUp so that popups the manager reopens after the error
		// get toggled instead of only being recorded.
		PopUpManagerScript.instance.isErrorPopUpOpen = false;
		PopUpManagerScript.instance.ClosePopUp();
	}

	public void ResetAnchorToDefaultPopUp ()
    {
        if (panelAnchor != null)
        {
            panelAnchor.ResetToDefault();
            panelAnchor.StartAnchors();

            gameObject.SetActive(false);
        }
    }
}
