/*
 * Fills the initial survey panel with the survey title and its answer labels, and gives each
 * answer component its survey and answer ids. GenerateSurveyAnswerRequest later reads the chosen
 * answers back from stored preferences, one for each survey in the cached initial-survey response.
 * GoToNextPanel either sends them and goes home, when already logged in, or pushes the next panel.
 */
using UnityEngine;

public class PanelInitialSurveyScript : MonoBehaviour {

	[Header("Component")]
	public UILabel title;
	public UILabel[] lblQuestions;
	public AddPlayerPref[] answers;
	public BtLoginScript btLoginScript;
	public FacebookLogin facebookLogin;

	private Survey survey;

	private PanelStackButtonScript panelStackButtonScript;

	private void Awake()
	{
		panelStackButtonScript = GetComponent<PanelStackButtonScript> ();
	}

	public void GetInfo(Survey survey)
	{
		this.survey = survey;

		PopulateLabel ();

		PopulateQuestionAndAnswer ();
	}

	public void PopulateLabel()
	{
		string Language = LanguageLoader.instance.GetPrefLanguage ();
		// Exact match on "IT"; lblQuestions needs at least as many entries as the survey has
		// answers.
		if (Language.Equals("IT"))
		{
			title.text = survey.descriptions.it;

			for(int i = 0; i < survey.surveyAnswerList.Length; i++)
			{
				lblQuestions [i].text = survey.surveyAnswerList [i].descriptions.it;
			}

		}
		// Else the default language is English
		else{

			title.text = survey.descriptions.en;

			for(int i = 0; i < survey.surveyAnswerList.Length; i++)
			{
				lblQuestions [i].text = survey.surveyAnswerList [i].descriptions.en;
			}
		}
	}

	public void PopulateQuestionAndAnswer()
	{
		for (int i = 0; i < survey.surveyAnswerList.Length; i++) 
		{
			answers [i].SetParameters (survey.id, survey.surveyAnswerList[i].id);
		}
	}

	public UserSurveyRequest GenerateSurveyAnswerRequest ()
	{
		UserSurveyRequest request = new UserSurveyRequest ();
		request.userSurveyAnswerValues = new UserSurveyRequest.ArraySurveyInitial[NorvoTorCache.numberOfInitialSurvey];

		UserSurveyResponse userSurveyResponse = NorvoTorCache.instance.initialSurveyResponse;

		for(int i = 0; i < NorvoTorCache.numberOfInitialSurvey; i++)
		{
			int surveyId 		= userSurveyResponse.data [i].id;
			// Each chosen answer is stored under a key such as initialSurvey_12 for survey id 12;
			// int.Parse throws if the stored value is not an integer.
			string surveyKey 	= string.Format("initialSurvey_{0}", surveyId);

			string surveyAnswerId = PlayerPrefUtil.Get (surveyKey);

			request.userSurveyAnswerValues [i].surveyId = surveyId;
			request.userSurveyAnswerValues [i].surveyAnswerId = int.Parse(surveyAnswerId);
		}
		return request;
	}
		
	public void GoToNextPanel()
	{
		if (facebookLogin.IsLoggedIn ()) 
		{
			GoHome ();
		}
		else
		{
			panelStackButtonScript.AddToStack ();
		}
	}

	private void GoHome()
	{
		UserSurveyRequest request = GenerateSurveyAnswerRequest ();
		// The user id is added here because the request builder leaves it unset.
		request.userId = NorvoTorCache.instance.User.id;

		// Send survey in background
		btLoginScript.SendInitialSurvey (request);

		btLoginScript.GoToPanelHome ();
	}
}
