/*
 * Serializable envelope: success flag, SlotWinning items, error message and its code.
 */
using System;

[Serializable]
public class SlotDoPlayResponse
{
    public bool success;
    public SlotWinning[] data;
    public string errorMessage;
    public int errorMessageCode;

    public SlotDoPlayResponse()
    {

    }
}
