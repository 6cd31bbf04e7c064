/*
 * Serializable envelope: success flag, SponsorContent items, error message and its code.
 */
using System;

[Serializable]
public class SponsorContentResponse
{
    public bool success;
    public SponsorContent[] data;
    public string errorMessage;
    public int errorMessageCode;

    public SponsorContentResponse()
    {

    }
}
