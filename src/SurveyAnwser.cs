/*
 * Serializable record: an id with its Descriptions.
 */
using System;

[Serializable]
public class SurveyAnwser
{
    public int id;
    public Descriptions descriptions;

    public SurveyAnwser()
    {

    }
}
