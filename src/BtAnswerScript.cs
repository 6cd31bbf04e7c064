/*
 * Extends the answer button with a toggle, a number label and a localized answer text. RefreshUI
 * fills the text for the current language, tags its own and its children's object names with its
 * sibling index, and picks one of four box sprites from the answer index. Toggle flips the toggle
 * and mirrors its value into Checked.
 */
using UnityEngine;

public class BtAnswerScript : BtAnswerClickScript {

	[Header("UI Answer")]
	public UIToggle toggle;
	public UILabel lblNumber;
	public UILabel lblAnswer;

	public int TourItemAnswerIndex { get; set; }
	public bool Checked {  get; set; }

	public const string BOX_YELLOW = "domanda_icona_1";
	public const string BOX_BLUE   = "domanda_icona_2";
	public const string BOX_ORANGE = "domanda_icona_3";
	public const string BOX_CIANO  = "domanda_icona_4";

	public const string PAGE_COMMON  = "common";

	public const int NUMBER_COLOR_BUTTON_ANSWER = 4;

	public void RefreshUI()
	{
		RefreshAnswerDescription ();
		RefreshButton ();
	}

	private void RefreshAnswerDescription              ()
	{
		// The language is lowercased before matching, so only "it" and "en" fill the label; any
		// other language leaves it empty.
		string Language = LanguageLoader.instance.GetPrefLanguage ().ToLower ();

		string descriptionUse = string.Empty;

		switch (Language) 
		{
			case "it":	descriptionUse = this.TourItemAnswer.descriptions.it;	break;
			case "en":	descriptionUse = this.TourItemAnswer.descriptions.en;	break;
		}

		lblAnswer.text = descriptionUse;

		string index = " index_" + this.transform.GetSiblingIndex ().ToString ();

		// The suffix is added only once, so repeated refreshes do not stack it; the children get
		// the same suffix in the same pass.
		if (!this.gameObject.name.Contains (index))
		{
			this.gameObject.name += index;

			for (int i = 0; i < this.transform.childCount; i++) 
			{
				this.transform.GetChild (i).gameObject.name += index;
			}
		}
	}

	private void RefreshButton()
	{
		TourItem tourItem = NorvoTorCache.instance.CurrentTourItem;

		if (lblNumber != null) 
		{
			lblNumber.text = string.Format ("{0}", TourItemAnswerIndex + 1); 
		}

		UIButton uiButton = gameObject.GetComponent<UIButton> ();

		// Colors cycle every four answers: index 0 gives 1 and yellow, index 3 gives 4 % 4 = 0 and
		// cyan, and index 4 wraps back to yellow.
		int mod = (TourItemAnswerIndex+1) % NUMBER_COLOR_BUTTON_ANSWER;

		if (mod == 1) {

			WidgetUtil.UIButtonChangeSprite (uiButton, BOX_YELLOW);

		} else if (mod == 2) {

			WidgetUtil.UIButtonChangeSprite (uiButton, BOX_BLUE);

		} else if (mod == 3) {

			WidgetUtil.UIButtonChangeSprite (uiButton, BOX_ORANGE);

		} else if (mod == 0) {

			WidgetUtil.UIButtonChangeSprite (uiButton, BOX_CIANO);
		}
	}

	public void CheckAnswer(bool _checked)
	{
		this.Checked = _checked;
	}

	public void Toggle()
	{
		toggle.value = !toggle.value;
		CheckAnswer (toggle.value);
	}

 
}
