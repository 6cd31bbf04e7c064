/*
 * Serializable record: id, Descriptions, and its SurveyAnwser list.
 */
using System;

[Serializable]
public class Survey
{
    public int id;
    public Descriptions descriptions;
    public SurveyAnwser[] surveyAnswerList;

    public Survey()
    {

    }
}
