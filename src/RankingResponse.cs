/*
 * Serializable envelope: success flag, Ranking items, error message and code.
 */
using System;

[Serializable]
public class RankingResponse
{
    public bool success;
    public Ranking[] data;
    public string errorMessage;
    public int errorMessageCode;

    public RankingResponse()
    {

    }
}
