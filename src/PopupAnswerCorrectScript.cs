/*
 * Correct-answer popup. When it opens, it picks its label from the type of tourItemExceeded and
 * the isSkipped flag, then animates in. Closing goes through the manager, and OnNextClick also
 * broadcasts a request for the next question panel.
 */
using UnityEngine;

public class PopupAnswerCorrectScript : MonoBehaviour, PopUpInterface
{
	public UIPanel popupAnswerCorrectUIPanel;
	public UILabel lblInfo;

	/// <summary>
	/// Must be assigned before TogglePopup opens the popup, because SetLabelInfo reads its type.
	/// </summary>
	[HideInInspector]
	public TourItem tourItemExceeded;
    [HideInInspector]
    public bool isSkipped;

    public const string ANSWER_CORRECT = "answerCorrect";
    public const string MINIGAME_EXCEEDED = "minigameExceeded";
    public const string PAGE_POP_UP = "pagePopUp";
    public const string MINIGAME_SKIPPED = "minigameSkipped";

	private bool isOpen;
    private PanelAnchor panelAnchor;
	
	void Awake()
	{
        panelAnchor = GetComponent<PanelAnchor>();
	}
	
	public void Visible(bool value)
    {
        popupAnswerCorrectUIPanel.gameObject.SetActive(value);
    }

	public void TogglePopup()
	{
        if (!isOpen)
        {
            // The label is set before the animation starts, so the text is current when the popup
            // appears.
            SetLabelInfo();
            panelAnchor.AnimateAnchorsToggle();
        }
        else
        {
            ResetAnchorToDefaultPopUp();
            PopUpManagerScript.instance.PopUpIsClosed();
        }

		isOpen = !isOpen;
	}

	private void SetLabelInfo()
	{
		string keyLabel = null;

        // Non-question items give minigameSkipped when isSkipped is set and minigameExceeded
        // otherwise. The four question types give answerCorrect whatever isSkipped is.
        if(!IsQuestionType() && isSkipped)
        {
            keyLabel = MINIGAME_SKIPPED;
        }
        else if (!IsQuestionType())
		{
            keyLabel = MINIGAME_EXCEEDED;
		}
		else
		{
			keyLabel = ANSWER_CORRECT;
		}

		lblInfo.text = LanguageLoader.instance.GetWordByPageField(PAGE_POP_UP, keyLabel);
	}

	private bool IsQuestionType()
	{
		return tourItemExceeded.type.Equals("tour_item_type.image_multiple_text") || 
			tourItemExceeded.type.Equals("tour_item_type.recipe") ||
			tourItemExceeded.type.Equals("tour_item_type.text_multiple_image") ||
			tourItemExceeded.type.Equals("tour_item_type.text_multiple_text");
	}

	public void UserScoreMessage(UserScore userScore)
	{
		
	}

	public void OnNextClick()
	{
		DoClosePopUp();
		NorvoTorCache.instance.SendBrodcastMessage("AddNewPanelQuestionMessage");
	}
	
	/// <summary>
	/// Turns popupAnswerCorrectUIPanel back on after asking the manager to close.
	/// </summary>
	public void DoClosePopUp()
	{
		PopUpManagerScript.instance.ClosePopUp();
		Visible(true);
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
}
