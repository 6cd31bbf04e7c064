/*
 * Shows the preferred language's name on a UI text, looked up on the "login" page as "language_"
 * plus the lowercased code, e.g. EN gives "language_en".
 */
using UnityEngine;
using UnityEngine.UI;

public class BtLanguage : MonoBehaviour {

    public Text label;

	// Use this for initialization
	void Start () {
        SetCurrentLanguageLabel();
    }

    public void SetCurrentLanguageLabel()
    {
        string prefLang = LanguageLoader.instance.GetPrefLanguage();
        label.text = LanguageLoader.instance.GetWordByPageField("login", "language_" + prefLang.ToLower());
    }
}
