/*
 * A clickable answer button that, when clicked, hands its answer object to the GameObject set in
 * GameObjectToNotify through SendMessage under a fixed method name.
 */
using UnityEngine;

public class BtAnswerClickScript : MonoBehaviour 
{
	public const string ANSWER_MESSAGE = "AnswerMessage";

	[HideInInspector]
	public TourItemAnswer TourItemAnswer {  get; set; }
	public GameObject GameObjectToNotify {  get; set; }

	private UIWidget uiWidget;
	private UIButton uiButton;

	private void Awake()
	{
		uiWidget = GetComponent<UIWidget> ();
		uiButton = GetComponent<UIButton> ();
	}

 	public void ClickAnswer()
	{
		// GameObjectToNotify must be set before a click.
		GameObjectToNotify.SendMessage (ANSWER_MESSAGE, this.TourItemAnswer);
	}

	public void ResetAnchorBt()
	{
		uiWidget.ResetAndUpdateAnchors();
	}

	public UIButton GetUIButton()
	{
		return uiButton;
	}
}
