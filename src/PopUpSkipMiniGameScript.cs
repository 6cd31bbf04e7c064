/*
 * Skip-minigame popup: it opens and closes through the shared PanelAnchor animation and reports
 * its closing to PopUpManagerScript. Button handlers turn into broadcasts through NorvoTorCache.
 * SetLabelPointsAndCredits reads the current tour item's points and tdollars to choose a localized
 * message.
 */
using UnityEngine;

public class PopUpSkipMiniGameScript : MonoBehaviour, PopUpInterface 
{
	public WordSelector lblMessage;

    public const string ON_SKIP_MESSAGE = "OnGameSkippedMessage";
    public const string ON_ACTIVE_SOUND_MESSAGE = "OnSoundMessage";

	private bool isOpen;
    private PanelAnchor panelAnchor;

	// Use this for initialization	
	void Awake ()
    {
        panelAnchor = GetComponent<PanelAnchor>();
	}

	/// <summary>
	/// Opening only animates the anchors. Closing resets them, deactivates the object and calls
	/// PopUpIsClosed so the manager can count down pending closes. isOpen flips either way.
	/// </summary>
	public void TogglePopup()
	{
        if (!isOpen)
        {
            panelAnchor.AnimateAnchorsToggle();
        }
        else
        {
            ResetAnchorToDefaultPopUp();
            PopUpManagerScript.instance.PopUpIsClosed();
        }

		isOpen = !isOpen;
	}

    public void ResetAnchorToDefaultPopUp()
    {
        if (panelAnchor != null)
        {
            panelAnchor.ResetToDefault();
            panelAnchor.StartAnchors();

            gameObject.SetActive(false);
        }
    }
	
	public void DoClosePopUp()
	{ 
		PopUpManagerScript.instance.ClosePopUp();
	}

    /// <summary>
    /// Unlike DoClosePopUp, this asks the manager to close only while this popup is open.
    /// </summary>
    public void DoClosePopUpEndTour()
    {
        if (isOpen)
        {
            PopUpManagerScript.instance.ClosePopUp();
        }
    }

	public void OnClickSkipMiniGame()
	{
        NorvoTorCache.instance.SendBrodcastAllMessage(ON_SKIP_MESSAGE);
    }

	public void SetLabelPointsAndCredits()
	{
		int points = NorvoTorCache.instance.CurrentTourItem.points;
		int tdollars = NorvoTorCache.instance.CurrentTourItem.tdollars;

		// Picks one of four keys, and zero values are left out of the format arguments. Example:
		// points 5 and tdollars 0 give infoSkippedNoCredits with {"5"}.
		if(points == 0 && tdollars == 0)
		{
			lblMessage.ChangeField("pagePopUp", "infoSkippedNoPointsNoCredits");
		}
		else
			if(points == 0)
			{
				lblMessage.ChangeField("pagePopUp", "infoSkippedNoPoints", new string[]{tdollars.ToString()});
			}
			else
				if(tdollars == 0)
				{
					lblMessage.ChangeField("pagePopUp", "infoSkippedNoCredits", new string[]{points.ToString()});
				}
				else
				{
					lblMessage.ChangeField("pagePopUp", "infoSkipped", new string[]{points.ToString(), tdollars.ToString()});
				}
	}

	public void ResetSoundTime()
	{
        NorvoTorCache.instance.SendBrodcastAllMessage(ON_ACTIVE_SOUND_MESSAGE);
    }

	/// <summary>
	/// The int goes straight into Time.timeScale, so 0 pauses time-scaled updates and 1 restores
	/// normal speed.
	/// </summary>
	public void SetTimerScale(int time)
	{
		Time.timeScale = time;
	}
}
