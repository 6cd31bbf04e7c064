/*
 * Serializable record holding daily, weekly and monthly Podium values.
 */
using System;

[Serializable]
public class Ranking
{
    public Podium daily;
    public Podium weekly;
    public Podium monthly;

    public Ranking()
    {

    }
}
