/*
 * Shows a push-notification count as plain text on its badge label.
 */
using UnityEngine;

public class CockadePushNotificationScript : MonoBehaviour {
	
	[Header("Component")]
	public UILabel lblCockadePushNotification;
	
	public void SetNumberNewPushNotification(int numberNotification)
	{	
		lblCockadePushNotification.text = string.Format("{0}", numberNotification);
	}
}
