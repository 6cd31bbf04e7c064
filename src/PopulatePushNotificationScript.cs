/*
 * One notification row: the owning panel sets the id, title and message, then calls
 * PopulatePushNotification. SetIsSelect copies the toggle into isSelect, which starts true and is
 * read on delete.
 */
using UnityEngine;

public class PopulatePushNotificationScript : MonoBehaviour {
	
	[Header("UI")]
	public UILabel		lblTitle;
	public UILabel		lblMessage;
	public GameObject	cockadeNew;
	public UIToggle		toggle;

	[HideInInspector]
	public int idPushNotification;
	[HideInInspector]
	public string title;
	[HideInInspector]
	public string message;
	[HideInInspector]
	public bool isSelect = true;

	public void PopulatePushNotification(bool isNew) {
		lblTitle.text = title;
		lblMessage.text = message;
		cockadeNew.SetActive(isNew);
	}

	public void SetIsSelect() {
		isSelect = toggle.value;
		Debug.Log ("IsSelect: " + isSelect);
	}
}
