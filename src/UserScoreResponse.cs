/*
 * Serializable envelope: success flag, UserScore items, error message and code.
 */
using System;

[Serializable]
public class UserScoreResponse
{
    public bool success;
    public UserScore[] data;
    public string errorMessage;
    public int errorMessageCode;

    public UserScoreResponse()
    {

    }
}
