/*
 * Serializable envelope: success flag, PushNotification items, error message and its code.
 */
using System;

[Serializable]
public class PushNotificationResponse
{
    public bool success;
    public PushNotification[] data;
    public string errorMessage;
    public int errorMessageCode;

    public PushNotificationResponse()
    {

    }
}
