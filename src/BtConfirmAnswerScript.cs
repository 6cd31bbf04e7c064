/*
 * A confirm button whose click plays its iTweenEvent animation and then sends a fixed message by
 * name to the GameObject set in GameObjectToNotify.
 */
using UnityEngine;

public class BtConfirmAnswerScript : MonoBehaviour {

	[HideInInspector]
	public GameObject GameObjectToNotify{  get; set;}

	public const string ANSWER_CONFIRM_MESSAGE = "AnswerConfirmMessage";

	private  iTweenEvent itweenEvent;

	private void Awake()
	{
		itweenEvent = GetComponent<iTweenEvent> ();
	}
		
	public void OnClickConfirmAnswer()
	{
		itweenEvent.Play();
		GameObjectToNotify.SendMessage(ANSWER_CONFIRM_MESSAGE);
	}

}
