/*
 * Serializable envelope: success flag, GainLifeBean items, error message and code.
 */
using System;

[Serializable]
public class GainLifeResponse
{
    public bool success;
    public GainLifeBean[] data;
    public string errorMessage;
    public int errorMessageCode;

    public GainLifeResponse()
    {

    }
}
