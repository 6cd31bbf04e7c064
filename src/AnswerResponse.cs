/*
 * Serializable envelope: success flag, Answer items, error message and code.
 */
using System;

[Serializable]
public class AnswerResponse
{
    public bool success;
    public Answer[] data;
    public string errorMessage;
    public int errorMessageCode;

    public AnswerResponse()
    {

    }
}
