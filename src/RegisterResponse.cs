/*
 * Serializable envelope: success flag, PromoCodeResponse items, error message and its code.
 */
using System;

[Serializable]
public class RegisterResponse
{
    public bool success;
    public PromoCodeResponse[] data;
    public string errorMessage;
    public int errorMessageCode;

    public RegisterResponse()
    {

    }
}
