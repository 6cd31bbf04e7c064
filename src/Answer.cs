using System;

/// <summary>
/// Result of a posted tour item answer (or of a skipped tour).
/// </summary>
[Serializable]
public class Answer
{
    public int livesToGain;
    public UserScore userScore;
    public bool levelExceeded;
    public UserBadge[] userBadgeList;
    public UserTour[] userTourList;
    public int[] rightAnswerList;
    public bool helpValid;
    public bool correct;

    public Answer()
    {

    }
}
