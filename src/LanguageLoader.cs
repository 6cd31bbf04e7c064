/*
 * Loads the current language's XML text resource into a dictionary of page name to field name to
 * text, and answers lookups from it. The language is a saved player preference, falling back to a
 * system-derived or forced debug code. Changing it saves the preference, reloads, then broadcasts
 * so WordSelector components under the same root re-apply their text.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class LanguageLoader : MonoBehaviour
{
    [Header("Debug")]
    public bool forceLanguage = false;
    public const string LANGUAGE_KEY = "playerpref.language";
    public string forceLanguageCode = "EN";
    public static LanguageLoader instance = null;

    #region Properties    
    public string PrefLang { get; set; }
    public Dictionary<string, Dictionary<string, string>> dicts;
    #endregion

    private LanguageLoader() { }
    void Awake()
    {
        // Only the first instance becomes the shared one, but every instance still loads its own
        // dictionaries.
        if (instance == null)
        {
            instance = this;
        }

        LoadPageLanguage();
    }

    public void SendLanguageChangeNotification()
    {
        GameObject root = transform.root.gameObject;
        // Calls ApplyTextToGameObject (WordSelector) on every object under this object's root. Objects without that
        // method are skipped.
        root.BroadcastMessage("ApplyTextToGameObject", SendMessageOptions.DontRequireReceiver);
    }

    public void SetPrefLanguage(string lang)
    {
        // Input is upper-cased first so "pt" matches; any other code, e.g. "it", is saved as EN.
        lang = lang.ToUpper();
        if (lang.Equals("PT"))
        {
            PlayerPrefs.SetString(LANGUAGE_KEY, lang);
        }
        else
        {
            PlayerPrefs.SetString(LANGUAGE_KEY, "EN");
        }

        // The preference must be saved before LoadPageLanguage reads it back through
        // GetPrefLanguage, and the dictionaries rebuilt before listeners re-read them.
        PlayerPrefs.Save();
        LoadPageLanguage();
        SendLanguageChangeNotification();
    }

    public string GetPrefLanguage()
    {
        // Used only when no preference is saved: an Italian system gives IT, any other gives EN,
        // and forceLanguage replaces either with forceLanguageCode.
        string defaultLang = GlobalToLocale().ToUpper();
        if (forceLanguage)
            defaultLang = forceLanguageCode;

        return PlayerPrefs.GetString(LANGUAGE_KEY, defaultLang).ToUpper();
    }

    public string GetWordByPageField(string page, string field)
    {
        // Returns null for an unknown page or field instead of throwing; dicts must already be
        // loaded.
        if (dicts.ContainsKey(page))
        {
            if (dicts[page].ContainsKey(field))
            {
                return dicts[page][field];
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }

    }

    void LoadPageLanguage()
    {
        dicts = new Dictionary<string, Dictionary<string, string>>();
        PrefLang = GetPrefLanguage();

        // Expects a TextAsset named after the code, e.g. EN, whose root element is language; each
        // root child becomes a page and each grandchild a field holding its inner text.
        TextAsset resource = (TextAsset)Resources.Load(PrefLang, typeof(TextAsset));
        var xml = new XmlDocument();
        xml.XmlResolver = null;
        xml.LoadXml(resource.text);
        if (xml != null)
        {
            XmlNode root = xml.SelectSingleNode("/language");
            for (int i = 0; i < root.ChildNodes.Count; i++)
            {
                Dictionary<string, string> dicFields = new Dictionary<string, string>();
                string key = root.ChildNodes[i].Name;

                for (int j = 0; j < root.ChildNodes[i].ChildNodes.Count; j++)
                {
                    string keyField = root.ChildNodes[i].ChildNodes[j].Name;
                    string valueField = root.ChildNodes[i].ChildNodes[j].InnerText;
                    // Comment nodes are skipped; a repeated field name within a page, or a
                    // repeated page name, makes Add throw.
                    if (keyField != "#comment")
                    {
                        dicFields.Add(keyField, valueField);
                    }

                }

                dicts.Add(key, dicFields);
            }
        }

    }

    private string GlobalToLocale()
    {
        SystemLanguage systemLang = Application.systemLanguage;
        string returnLang = string.Empty;

        if (systemLang.Equals(SystemLanguage.Italian))
        {
            returnLang = "IT";
        }
        else
        {
            returnLang = "EN";
        }

        return returnLang;
    }



    /// <summary>
    /// Returns 0 for an unknown page.
    /// </summary>
    public int GetCountChild(string page)
    {
        int childCount = 0;
        if (dicts.ContainsKey(page))
        {
            childCount = dicts[page].Count;
        }


        return childCount;
    }

}
