/*
 * A survey answer button: SetButtonParameter stores the answer id, fills the text and number
 * labels and picks a box sprite, and a click passes the stored id back to the owning survey panel.
 */
using UnityEngine;

public class ButtonGenericSurveyScript : MonoBehaviour
{
	[Header("Component")]
	public UILabel lblAnswer;
	public UILabel lblNumber;
	public PanelSurveyGenericScript panelSurveyGenericScript;

	public int SurveyAnswerNumber { get; set; }

	private int answerId;

	public const string BOX_YELLOW = "domanda_icona_1";
	public const string BOX_BLUE   = "domanda_icona_2";
	public const string BOX_ORANGE = "domanda_icona_3";
	public const string BOX_CIANO  = "domanda_icona_4";

	public const int NUMBER_COLOR_BUTTON_ANSWER = 4;

	/// <summary>
	/// numberQuestion is the 1-based position given by the panel and is shown as is.
	/// </summary>
	public void SetButtonParameter(int answerId, string text, int numberQuestion)
	{
		this.answerId = answerId;

		lblAnswer.text = text;

		SurveyAnswerNumber = numberQuestion;

		lblNumber.text = string.Format("{0}", SurveyAnswerNumber); 

		SetColorBoxAnswer ();
	}

	private void SetColorBoxAnswer ()
	{
		UIButton uiButton = gameObject.GetComponent<UIButton> ();

		// Numbers cycle through four colors: 1 yellow, 2 blue, 3 orange, 4 gives 0 and cyan, and 5
		// is yellow again.
		int mod = SurveyAnswerNumber % NUMBER_COLOR_BUTTON_ANSWER;

		if (mod == 1) {
			
			WidgetUtil.UIButtonChangeSprite (uiButton, BOX_YELLOW);

		} else if (mod == 2) {
			
			WidgetUtil.UIButtonChangeSprite (uiButton, BOX_BLUE);

		} else if (mod == 3) {
			
			WidgetUtil.UIButtonChangeSprite (uiButton, BOX_ORANGE);

		}else if (mod == 0) {

			WidgetUtil.UIButtonChangeSprite (uiButton, BOX_CIANO);
		}
	}

	public void OnClickButton ()
	{
		panelSurveyGenericScript.DoClickButtonAnswer (answerId);
	}
}
