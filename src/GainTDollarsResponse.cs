/*
 * Serializable envelope: success flag, UserScore items, error message and its code.
 */
using System;

[Serializable]
public class GainTDollarsResponse
{
    public bool success;
    public UserScore[] data;
    public string errorMessage;
    public int errorMessageCode;

    public GainTDollarsResponse()
    {

    }
}
