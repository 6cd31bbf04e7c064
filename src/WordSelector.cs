/*
 * Puts the localized text for its page and field onto the attached UILabel or, failing that, onto
 * the label of the assigned UIInput. The text is refreshed at the lifecycle point chosen by
 * updateMethod, on a language-change broadcast, or when ChangeField sets a new page, field and
 * format arguments.
 */
using UnityEngine;

public class WordSelector : MonoBehaviour {

    [HideInInspector]
    public enum UpdateMethod
    {
        StartAndEnable,
        Awake,
        Start,
        Enable,
        Update
    }

    public string page;
    public string field;
    public bool isUpperCase = false;
    public UpdateMethod updateMethod;

    string[] _params;

    public UIInput inputField;

    void Start()
    {
        // With StartAndEnable the text is applied in both OnEnable and Start, so the first
        // activation applies it twice.
        switch (updateMethod)
        {
            case UpdateMethod.StartAndEnable:
            case UpdateMethod.Start: ApplyTextToGameObject(); break;
        }
    }
    void OnEnable()
    {
        switch (updateMethod)
        {
            case UpdateMethod.StartAndEnable:
            case UpdateMethod.Enable: ApplyTextToGameObject(); break;
        }
    }
    void Awake()
    {
        switch (updateMethod)
        {
            case UpdateMethod.Awake: ApplyTextToGameObject(); break;
        }
    }
    void Update()
    {
        switch (updateMethod)
        {
            // Update mode re-reads and re-assigns the text every frame.
            case UpdateMethod.Update: ApplyTextToGameObject(); break;
        }
    }

    public void ChangeField(string page, string field)
    {
        // Passing null leaves _params null, so the text is used without formatting.
        ChangeField(page, field, null);
    }

    // The arguments are kept for later refreshes, until the next ChangeField.
    public void ChangeField(string page, string field, params string[] args)
    {
        _params = args;
        this.page = page;
        this.field = field;
        ApplyTextToGameObject();
    }

    public void ClearLabelText()
    {
        UILabel lblTemp = GetComponent<UILabel>();
        if (lblTemp != null)
            lblTemp.text = string.Empty;
        else if (inputField != null)
            inputField.label.text = string.Empty;

    }

    void ApplyTextToGameObject()
    {
        if (LanguageLoader.instance == null)
            return;

        string wordToApply = LanguageLoader.instance.GetWordByPageField(page, field);

        // A missing entry leaves the current text unchanged.
        if (wordToApply != null)
        {
            if (_params != null)
                wordToApply = string.Format(wordToApply, _params);

            if (isUpperCase)
                wordToApply = wordToApply.ToUpper();

            UILabel lblTemp = GetComponent<UILabel>();
            bool notFindTextComponent = true;
            if (lblTemp != null)
            {
                notFindTextComponent = false;
                // The label takes precedence over inputField; whitespace around the XML text is
                // trimmed.
                lblTemp.text = wordToApply.Trim();
            }
            else if (inputField != null)
            {
                notFindTextComponent = false;
                inputField.label.text = wordToApply.Trim();
            }

            if (notFindTextComponent)
            {
                Debug.LogWarning("WordSelector - Unable to find Text Component or InputField Component!");
            }

        }
    }

}
