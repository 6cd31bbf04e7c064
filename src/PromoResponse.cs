/*
 * Serializable envelope: success flag, PromoCodeResponse items, error message and code.
 */
using System;

[Serializable]
public class PromoResponse
{
    public bool success;
    public PromoCodeResponse[] data;
    public string errorMessage;
    public int errorMessageCode;

    public PromoResponse()
    {

    }
}
