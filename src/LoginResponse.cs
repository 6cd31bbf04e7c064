/*
 * Serializable envelope: success flag, LoginData items, error message and code.
 */
using System;

[Serializable]
public class LoginResponse
{
    public bool success;
    public LoginData[] data;
    public string errorMessage;
    public int errorMessageCode;

    public LoginResponse()
    {

    }
}
