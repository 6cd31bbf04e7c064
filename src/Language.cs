using System;

/// <summary>
/// One localized word; languagePK.code is the lower-case language ("it", "en").
/// </summary>
[Serializable]
public class Language
{
    public LanguagePK languagePK;
    public string word;

    public Language()
    {

    }
}
