/*
 * Serializable envelope: success flag, Contest items, error message and code.
 */
using System;

[Serializable]
public class SlotCanPlayResponse
{
    public bool success;
    public Contest[] data;
    public string errorMessage;
    public int errorMessageCode;

    public SlotCanPlayResponse()
    {

    }
}
