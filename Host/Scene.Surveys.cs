/*
 * Builds the generic survey panel and the two survey-pack pop-ups, linking buttons to handlers by
 * name. It gives the panel Home and GainUserScore. The answer button is built once under Prefabs
 * with its script, labels and click already wired, then handed to the panel as prefabButton. Its
 * script already points back at SurveyGeneric.
 */
using UnityEngine;

/// <summary>
/// Survey packs and reward surveys (jobs 38, 44-46): the generic survey panel with its answer
/// button template, and the survey-pack pop-ups.
/// </summary>
public partial class Scene
{
	public GameObject PanelSurveyGeneric;
	public PanelSurveyGenericScript SurveyGeneric;

	void BuildSurveys()
	{
		// TogglePanel returns the anchor, and the panel's GameObject is taken from it.
		PanelAnchor anchor = TogglePanel(UIRoot, "PanelSurveyGeneric");
		PanelSurveyGeneric = anchor.gameObject;
		SurveyGeneric = Add<PanelSurveyGenericScript>(PanelSurveyGeneric);
		Add<PanelAnchorButtonScript>(PanelSurveyGeneric).panelAnchorPopup = anchor;
		SurveyGeneric.panelHome = Home;
		SurveyGeneric.doGainUserScore = GainUserScore;
		SurveyGeneric.titleQuestion = Label(PanelSurveyGeneric, "Title");
		SurveyGeneric.scrollView = Child<UIScrollView>(PanelSurveyGeneric, "ScrollView");
		SurveyGeneric.grid = Child<UIGrid>(SurveyGeneric.scrollView.gameObject, "Grid");
		SurveyGeneric.btBackHome = Button(PanelSurveyGeneric, "ButtonCancel", SurveyGeneric, "DoCancelSurveyPack", "popup", "cancel").gameObject;
		// Built with no target or method, because the click can only be hooked once
		// ButtonGenericSurveyScript exists.
		UIButton answer = Button(Prefabs, "ButtonSurveyAnswer", null, null);
		ButtonGenericSurveyScript answerScript = Add<ButtonGenericSurveyScript>(answer.gameObject);
		OnClick(answer, answerScript, "OnClickButton");
		answerScript.lblAnswer = Label(answer.gameObject, "Label");
		answerScript.lblNumber = Label(answer.gameObject, "Number");
		answerScript.panelSurveyGenericScript = SurveyGeneric;
		SurveyGeneric.prefabButton = answer.gameObject;

		PopupSurveyPackIntroScript intro = Popup<PopupSurveyPackIntroScript>("PopupSurveyPackIntro");
		intro.panelSurveyGenericScript = SurveyGeneric;
		// ButtonBegin must have a child named Label carrying a WordSelector, or this chain fails.
		intro.lblBeginWordSelector = Button(intro.gameObject, "ButtonBegin", intro, "OnBeginClick", "popup_intro", "begin").transform.Find("Label").GetComponent<WordSelector>();
		Button(intro.gameObject, "ButtonClose", intro, "DoClosePopUp", "popup", "close");
		PopUps.popupIntroSurveyPack = intro;

		PopupBeginSurveyPackScript begin = Popup<PopupBeginSurveyPackScript>("PopupBeginSurveyPack");
		// The message word is set here only; no field keeps the label.
		Word(Label(begin.gameObject, "Message"), "popup_begin_play", "survey_pack");
		Button(begin.gameObject, "ButtonConfirm", begin, "OnClickConfirm", "popup_begin_play", "confirm");
		Button(begin.gameObject, "ButtonClose", begin, "DoClosePopUp", "popup", "close");
		PopUps.popupBeginSurveyPackScript = begin;
	}
}
