/*
 * Serializable envelope: success flag, Banner items, error message and code.
 */
using System;

[Serializable]
public class BannerResponse
{
    public bool success;
    public Banner[] data;
    public string errorMessage;
    public int errorMessageCode;

    public BannerResponse()
    {

    }
}
