/*
 * Static helpers shared by the UI screens. They cover localized word lookup by LanguageLoader's
 * preferred language, NGUI input checks, and the building and parsing of date strings. They also
 * cover network reachability, parsing of the ad configuration and small string formatting. The
 * validators return a bool and, when a field fails, set its defaultColor to red, so calling them
 * changes how the field looks. ModifyInfoProfile writes edited profile data into NorvoTorCache's
 * cached User.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using System.Globalization;

public class ServiceInput {
    /// <summary>
    /// Duration in seconds of the scale tween in ITweenAnimationIcon.
    /// </summary>
    public const float timeAnimationIcon = 0.25f;


    /// <summary>
    /// The values are PlayerPrefs key strings. Changing one means data saved under the old key is
    /// no longer read.
    /// </summary>
    public struct PlayerPrefSetting
    {
        public const string USERNAME = "username";
        public const string PASSWORD = "password";
        public const string ISLOGGED = "isLogged";
        public const string SOUND = "sound";
        public const string MUSIC = "music";
        public const string INITIAL_SURVEY_SEND_ERROR = "initialSurveySendError";
        public const string PLATFORM_ID = "platfomrID";
        public const string CURRENT_QUESTION_NUMBER = "currentQuestionNumber";
        public const string VOTE_APP = "voteAPP";
        public const string TUTORIAL_AVOID_OBSTACOLES = "tutorialAvoidObstacoles";
    };

    /// <summary>
    /// Gets the word selector by languages.
    /// </summary>
    /// <returns>The word selector by languages.</returns>
    /// <param name="languages">Languages.</param>
    public static string GetWordByLanguages (Language[] languages)
    {
        // The preferred language is lowercased and compared exactly with each entry's code, and
        // the first match wins. A null array or no match returns an empty string.
        string language = LanguageLoader.instance.GetPrefLanguage ().ToLower ();
        string word = string.Empty;
        if (languages != null) {
            foreach (Language entry in languages) {
                if (entry.languagePK.code.Equals (language)) {
                    word = entry.word;
                    break;
                }
            }
        }

        return word;
    }

    public static string GetWordByDescriptions (Descriptions descriptions) {
        string language = LanguageLoader.instance.GetPrefLanguage ().ToLower ();
        string word = string.Empty;
        // Only "it" and "en" are mapped, and any other language returns an empty string.
        switch (language) {
        case "it":
                word = descriptions.it;
                break;
            case "en":
                word = descriptions.en;
                break;
        }

        return word;
    }

    //删除游戏对象
    public static void DestroyChildGrid (UIGrid grid) {
        List<Transform> child = grid.GetChildList ();
        foreach (Transform t in child) {
            NGUITools.Destroy (t.gameObject);
        }

        grid.GetChildList ().Clear ();
    }

    //设置按钮是否可用
    public static void EnableButton (UIButton bt, bool value) {
        bt.enabled = value;
        if (value) {
            bt.SetState (UIButtonColor.State.Normal, value);
        } else {
            bt.SetState (UIButtonColor.State.Disabled, value);
        }
    }


    public static string TrimString (string value) {

        return value.Trim ();
    }


    /// <summary>
    /// 验证输入的信息是否合规 
    /// </summary>
    /// <returns><c>true</c>, if input field request was valided, <c>false</c> otherwise.</returns>
    /// <param name="inputField">Input field.</param>
    //验证字段是否合法
    public static bool ValidateInputFieldRequest (UIInput inputField) {
        if (!FieldRequest (inputField)) {
            inputField.defaultColor = Color.red;
            return false;
        }
        return true;
    }


    //判断网络
    public static bool IsInternetReachability () {
        // Mobile data and local-area network both count as reachable. Only NotReachable returns
        // false, and no server is contacted.
        return !Application.internetReachability.Equals (NetworkReachability.NotReachable);
    }

    public static bool FieldRequest (UIInput inputField) {
        bool requestOk = true;
        // Only an exactly empty value fails, so a value of spaces alone passes.
        if (inputField.value.Equals (string.Empty)) {
            requestOk = false;
            inputField.defaultColor = Color.red;
        }
        return requestOk;
    }

    public static bool ValidArrayInput (params UIInput[] inputFields) {
        bool requestOk = true;
        foreach (UIInput input in inputFields) {
            // The &= does not short-circuit, so every field is checked and each empty one turns
            // red.
            requestOk &= ValidateInputFieldRequest (input);
        }
        return requestOk;
    }

    public static bool isValidEmailAddress (UIInput inputEmail) {
        bool validEmail = false;
        // An empty field fails here and is already red. A non-empty value is trimmed and matched
        // case-insensitively.
        if (FieldRequest (inputEmail)) {
            validEmail = System.Text.RegularExpressions.Regex.IsMatch (
                inputEmail.value.Trim (),
                @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
                @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$",
                RegexOptions.IgnoreCase);
            if (!validEmail) {
                inputEmail.defaultColor = Color.red;
            }
        }
        return validEmail;
    }

    public static void DisactiveBoxCollider2D (GameObject gameObject) {
        gameObject.GetComponent<BoxCollider2D> ().enabled = false;
    }

    public static void ActiveBoxCollider2D (GameObject gameObject) {
        gameObject.GetComponent<BoxCollider2D> ().enabled = true;
    }

    public static string ValidationLenghtDate (UIInput input, int lenghtMax) {
        int lenghtInput = input.value.Length;
        string date = null;
        // Left-pads with zeros up to lenghtMax, so "7" with lenghtMax 2 gives "07". A value
        // already at or past lenghtMax comes back unchanged, and a value of 4 or more characters
        // returns null.
        if (lenghtInput < 4) {
            for (int i = 0; i < lenghtMax - lenghtInput; i ++) {
                date = string.Format ("{0}{1}", 0, date);
            }
            date = string.Format ("{0}{1}", date, input.value);
        }

        return date;
    }


    public static bool ValidateDate (string date) {
        DateTime parsedDate;

        return DateTime.TryParse (date, out parsedDate);
    }

    public static bool isValidDistrict (string district) {
        // An exact, case-sensitive match against valuesDistrictList, so "ag" is not found.
        return valuesDistrictList.Contains (district);
    }

    public static bool ValidateDate (string date, string pattern, out DateTime dt) {
        // Slashes become dashes and spaces are dropped before the exact invariant-culture parse,
        // so the pattern must use dashes. For example, "01 / 02/2000" becomes "01-02-2000" and
        // matches "dd-MM-yyyy".
        date = date.Replace ("/", "-").Replace (" ", string.Empty);

        return DateTime.TryParseExact (date, pattern, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
    }

    public static string FormatDate (DateTime dt, string pattern) {
        return dt.ToString (pattern);
    }

    public static string ValidationLenghtYear (UIInput input) {
        string year = "1900";
        // An empty value, or one not above 1900, gives "1900": "1985" stays "1985" and "1850"
        // gives "1900". int.Parse expects digits and throws FormatException on other text.
        if (input.value.Length > 0 && int.Parse (input.value) > 1900) {
            year = input.value;
        }

        return year;
    }

    public static DateTime DeserializeDateTo (string date) {
        // Expects "yyyy-MM-dd". Any parse failure is logged and today's date is returned.
        try {
            return DateTime.ParseExact (date, "yyyy-MM-dd", null);
        } catch (Exception e) {
            Debug.Log (e.ToString ());
            return DateTime.Today;
        }
    }

    public static void SetValueUIInput (UIInput input, string value) {
        input.Set (value, true);
    }

    public static void SetValueUIInputAndColor (UIInput input, string value, Color color) {
        input.activeTextColor = color;
        SetValueUIInput (input, value);
    }

    public static string generateBirthDate (UIInput inputYears, UIInput inputMonth, UIInput inputDay) {
        string birthDate = null;
        // Produces year-month-day: year "1985", month "3" and day "14" give "1985-03-14".
        string years = ValidationLenghtYear (inputYears);
        string month = ValidationLenghtDate (inputMonth, 2);
        string day = ValidationLenghtDate (inputDay, 2);

        if (LanguageLoader.instance.GetPrefLanguage ().Equals ("IT")) {
            birthDate = string.Format ("{0}-{1}-{2}", years, month, day);
        } else {
            birthDate = string.Format ("{0}-{1}-{2}", years, month, day);
        }

        return birthDate;
    }

    public static void ModifyInfoProfile (UserRequest userRequest) {

        // The cached User is edited and then assigned back, so its setter runs and sets
        // userEntityValid.
        User user = NorvoTorCache.instance.User;

        user.name = userRequest.name;
        user.surname = userRequest.surname;
        user.gender = userRequest.gender;
        user.birthDate = userRequest.birthDate;
        user.city = userRequest.city;
        user.username = userRequest.username;
        user.email = userRequest.email;

        // Setting User
        NorvoTorCache.instance.User = user;
    }

    public static bool ValidateRepeatPassword (UIInput password, UIInput repeatPassword) {
        // A case-sensitive comparison. On a mismatch both fields are marked red.
        if (password.value.Equals (repeatPassword.value)) {
            return true;
        }

        password.defaultColor = Color.red;
        repeatPassword.defaultColor = Color.red;

        return false;
    }

    public static Dictionary<string, string> SplitAdsConfigParams (string configParams) {
        Dictionary<string, string> adsParams = new Dictionary<string, string> ();

        // Expects "key=value&key=value". Keys are uppercased and values URL-unescaped, and a later
        // duplicate key overwrites an earlier one. For example, "img=a%20b&x=1" gives {IMG:"a b",
        // X:"1"}. An empty string gives an empty dictionary, and a segment without '=' is skipped.
        if (configParams != string.Empty) {
            string[] Params = configParams.Split ('&');
            foreach (string Param in Params) {
                // Only the first two pieces are used, so "a=b=c" stores "b" under "A".
                string[] keyValue = Param.Split ('=');
                if (keyValue.Length < 2) {
                    continue;
                }
                string key = keyValue [0].ToUpper ();
                string value = keyValue [1];
                adsParams [key] = WWW.UnEscapeURL (value);
            }
        }

        return adsParams;
    }

    public static string SetLengthToNumber (int number) {
        string editionNumber;
        // Above 9999 the value shows whole thousands, dropping the rest: 12345 gives "12K", while
        // 9999 stays "9999".
        if (number > 9999) {
            int thousands = number / 1000;
            editionNumber = string.Format ("{0}K", thousands);
        } else {
            editionNumber = string.Format ("{0}", number);
        }

        return editionNumber;
    }

    //iTween 动画放大
    public static void ITweenAnimationIcon (GameObject iTweenTarget, float x, string method, GameObject eventTarget) {
        // Tweens only the x scale, linearly over timeAnimationIcon seconds. When it finishes,
        // iTween calls the named method on eventTarget.
        iTween.ScaleTo (iTweenTarget, iTween.Hash ("x", x, "time", timeAnimationIcon, "easetype", iTween.EaseType.linear, "oncomplete", method, "oncompletetarget", eventTarget));
    }

    /// <summary>
    /// Cuts the username FB.
    /// </summary>
    /// <returns>The username FB.</returns>
    /// <param name="username">Username.</param>
    public static string CutUsernameFB (string username) {
        string usernameFB = username;
        if (username.Contains (".")) {
            // Cuts at the last dot, so "a.b.c" gives "a.b". A name without a dot is returned
            // unchanged.
            usernameFB = username.Substring (0, username.LastIndexOf ("."));
        }

        return usernameFB;
    }

    /// <summary>
    /// Gets the date format GP.
    /// </summary>
    /// <returns>The date format GP.</returns>
    /// <param name="date">Date.</param>
    public static string GetDateFormatGP (string date) {
        string dateFormat = string.Empty;
        string day = string.Empty;
        string mounth = string.Empty;
        string year = string.Empty;
        // Separators are normalized and the date split on dashes. IT reads day-month-year and EN
        // reads month-day-year, so IT "31/12/2000" and EN "12/31/2000" both give "20001231". Any
        // other language leaves every part empty and returns an empty string.
        date = date.Replace ("/", "-").Replace (" ", string.Empty);
        String[] splitDate = date.Split ('-');

        if (LanguageLoader.instance.GetPrefLanguage ().Equals ("IT")) {
            day = splitDate [0];
            mounth = splitDate [1];
            year = splitDate [2];
        }


        else if (LanguageLoader.instance.GetPrefLanguage ().Equals ("EN")) {
            day = splitDate [1];
            mounth = splitDate [0];
            year = splitDate [2];
        }

        dateFormat = year + mounth + day;

        return dateFormat;
    }

    /// <summary>
    /// Two-letter uppercase codes accepted by isValidDistrict.
    /// </summary>
    private static ArrayList valuesDistrictList = new ArrayList (){
        "AG","AL","AN","AO","AP","AQ","AR","AT","AV","BA","BG","BI","BL","BN","BO","BR","BS","BT",
        "BZ","CA","CB","CE","CH","CI","CL","CN","CO","CR","CS","CT","CZ","EN","FC","FE","FG",
        "FM","FI","FR","GE","GO","GR","IM","IS","KR","LC","LE","LI","LO","LT","LU","MB","MC",
        "ME","MI","MN","MO","MS","MT","NA","NO","NU","OG","OR","OT","PA","PC","PD","PE",
        "PG","PI","PN","PO","PR","PU","PT","PV","PZ","RA","RC","RE","RG","RI","RM","RN",
        "RO","SA","SI","SO","SP","SR","SS","SU","SV","TA","TE","TN","TO","TP","TR","TS","TV",
        "UD","VA","VB","VC","VE","VI","VR","VS","VT","VV"
    };
}
