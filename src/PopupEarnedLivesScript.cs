/*
 * Popup telling the user that lives were refilled. UserScoreMessage stores the score and rewrites
 * the label. Retry broadcasts the same retry message as the wrong-answer popup, then closes.
 */
using UnityEngine;

public class PopupEarnedLivesScript : MonoBehaviour, PopUpInterface 
{
	public const string ON_ANSWER_RETRY_CLICK_MESSAGE = "OnAnswerRetryClickMessage";

	[Header("Life Prefab")]
	public UILabel lblInfoEarnLives;

    private PanelAnchor panelAnchor;
	
	private UserScore userScore;
	
	private bool isOpen = false;

	void Awake()
    {
        panelAnchor = GetComponent<PanelAnchor>();
    }

	public void UserScoreMessage(UserScore userScore)
	{
		this.userScore = userScore;
		
		RefreshUI();
	}

	public void RefreshUI()
	{
		RefreshLblEarnLive();
	}

	private void RefreshLblEarnLive()
	{
		string keyLabel = string.Empty;

		// Exactly one life uses the singular key, and any other count, including 0, uses the
		// plural key. Example: life 3 formats refillLifes with 3.
		if (userScore.life == 1)
		{
			keyLabel = "refillLife";
		}
		else
		{
			keyLabel = "refillLifes";
		}

		// userScore must already be set through UserScoreMessage when this runs.
		lblInfoEarnLives.text = string.Format(LanguageLoader.instance.GetWordByPageField("pagePopUp", keyLabel), userScore.life);
	}

	void Update()
    {

	}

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

	public void DoClosePopUp()
	{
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

	public void OnRetryClick()
	{
		NorvoTorCache.instance.SendBrodcastAllMessage(ON_ANSWER_RETRY_CLICK_MESSAGE);
		DoClosePopUp();
	}
}
