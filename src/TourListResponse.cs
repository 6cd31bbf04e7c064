/*
 * Serializable envelope: success flag, TourResponse items, error message and code.
 */
using System;

[Serializable]
public class TourListResponse
{
    public bool success;
    public TourResponse[] data;
    public string errorMessage;
    public int errorMessageCode;

    public TourListResponse()
    {

    }
}
