/*
 * Serializable envelope with only a success flag, error message and code.
 */
using System;

[Serializable]
public class GenericResponse
{
    public bool success;
    public string errorMessage;
    public int errorMessageCode;

    public GenericResponse()
    {

    }
}
