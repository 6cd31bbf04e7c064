/*
 * Fills a survey panel: GetInfo stores the survey, sets the title and answer labels in Italian
 * when the language is "IT" and in English otherwise, and passes each answer id with the survey id
 * to the matching AddPlayerPref.
 */
using UnityEngine;

public class PanelSurveyScript : MonoBehaviour 
{
	[Header ("Component")]
	public UILabel title;
	public UILabel[] lblQuestions;
	public AddPlayerPref[] questions;

	Survey survey;

	public void GetInfo(Survey survey)
	{
		this.survey = survey;
		PopulateLabel();
		PopulateQuestionAndAnswer();
	}

	public void PopulateLabel()
	{
		if(LanguageLoader.instance.GetPrefLanguage().Equals("IT"))
		{
			title.text = survey.descriptions.it;
			// lblQuestions and questions must have at least as many entries as surveyAnswerList.
			for(int i = 0; i < survey.surveyAnswerList.Length; i++)
			{
				lblQuestions[i].text = survey.surveyAnswerList[i].descriptions.it;
			}
		}
		else
		{
			title.text = survey.descriptions.en;
			for(int i = 0; i < survey.surveyAnswerList.Length; i++)
			{
				lblQuestions[i].text = survey.surveyAnswerList[i].descriptions.en;
			}
		}

	}

	public void PopulateQuestionAndAnswer()
    {
		for(int i = 0; i < survey.surveyAnswerList.Length; i++)
		{
			questions[i].SetParameters(survey.id, survey.surveyAnswerList[i].id);   
		}
    }
}
