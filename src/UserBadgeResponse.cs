/*
 * Serializable envelope: success flag, UserBadge items, error message and code.
 */
using System;

[Serializable]
public class UserBadgeResponse
{
    public bool success;
    public UserBadge[] data;
    public string errorMessage;
    public int errorMessageCode;

    public UserBadgeResponse()
    {

    }
}
