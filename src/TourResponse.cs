/*
 * Serializable payload: user score, tours and survey packs with the user's own entries, and a
 * levelExceeded flag.
 */
using System;

[Serializable]
public class TourResponse
{
    public UserScore userScore;
    public Tour[] tourList;
    public UserTour[] userTourList;
    public SurveyPack[] surveyPackList;
    public UserSurveyPack[] userSurveyPackList;
    public bool levelExceeded;

    public TourResponse()
    {

    }
}
