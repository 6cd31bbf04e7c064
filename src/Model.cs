/*
 * Plain data types that JsonUtility fills from server replies. Response envelopes carry success,
 * errorMessage and errorMessageCode around a data array, and the nested tour, survey pack,
 * platform, score, ranking and reward records sit inside them. Each public field maps to the JSON
 * key of the same name, so renaming a field silently stops it from being filled. Most types have
 * an empty constructor and no behaviour; the two response structs add an accessor for their first
 * data entry.
 */
using System;
using UnityEngine;

#region SURVEY 
/// <summary>
/// As a struct, copying a response copies its fields, but the data array itself is shared between
/// the copies.
/// </summary>
[Serializable]
public struct SurveyPackItemResponse
{
    public SurveyPackItemUser[] data;
    public bool success;
    public string errorMessage;
    public int errorMessageCode;

    [Serializable]
    public struct SurveyPackItemUser
    {
        public UserScore userScore;
        public UserSurveyPack userSurveyPack;
        public SurveyPackItem surveyPackItem;
        public bool levelExceeded;
    }

    /// <summary>
    /// Returns the first entry without checks: a null data throws NullReferenceException and an
    /// empty one throws IndexOutOfRangeException.
    /// </summary>
    public SurveyPackItemUser GetSurveyPackItemUser()
    {
        return data[0];
    }
}
#endregion

#region TOUR 
[Serializable]
public struct TourItemResponse
{
    public TourItemUser[] data;
    public bool success;
    public string errorMessage;
    public int errorMessageCode;

    [Serializable]
    public struct TourItemUser
    {
        public TourItem[] tourItems;
        public UserScore userScore;
        public UserTour userTour;
    }

    /// <summary>
    /// Uses the same first-entry access as the survey response, so data must hold at least one
    /// element.
    /// </summary>
    public TourItemUser GetTourItemUser()
    {
        return data[0];
    }
}

/// <summary>
/// Unlike the two structs above, this envelope is a class with no accessor, so callers read data
/// directly.
/// </summary>
[Serializable]
public class RewardsResponse
{
    public bool success;
    public BoolRewards[] data;
    public string errorMessage;
    public int errorMessageCode;

    public RewardsResponse()
    {

    }
}
#endregion

#region MODEL 
/// <summary>
/// platformCategories holds the same type, so a category tree arrives as arrays nested inside each
/// node, with platforms at every level.
/// </summary>
[Serializable]
public class PlatformCategory
{
    public int id;
    public bool hasParent;
    public Img imageId;
    public string categoryName;
    public Language[] categoryNames;
    public PlatformCategory[] platformCategories;
    public Platform[] platforms;

    public PlatformCategory()
    {

    }
}

[Serializable]
public class LanguagePK
{
    public string id;
    public string code;

    public LanguagePK()
    {
        
    }
}

[Serializable]
public class Platform
{
    public int id;
    public Img imageId;
    public string title;
    public string description;
    public PlatformParam[] platformParamList;

    public Platform()
    {

    }
}

/// <summary>
/// Both sides stay strings, so any number in pvalue must be parsed by whoever reads it.
/// </summary>
[Serializable]
public class PlatformParam
{
    public string pkey;
    public string pvalue;

    public PlatformParam()
    {

    }
}

/// <summary>
/// One item of a tour; its answers, params, sponsor content and ads engine arrive as nested objects
/// with it.
/// </summary>
[Serializable]
public class TourItem
{
    public int id;
    public string type;
    public int questionNumber;
    public int difficult;
    public int tdollars;
    public int points;
    public int order;
    public Img imageId;
    public SponsorContent sponsorContentId;
    public TourItemParam[] tourItemParamList;
    public TourItemAnswer[] tourItemAnswerList;
    public AdsEngine adsEngineId;
    public Descriptions descriptions;

    public TourItem()
    {

    }
}

[Serializable]
public class Tour
{
    public int id;
    public int tdollarsToplay;
    public int lifeInitial;
    public bool published;
    public bool bonus;
    public bool canBeSkipped;
    public int skipPoints;
    public Img imageId;
    public Img imageBackgroundId;
    public Level levelId;
    public Descriptions descriptions;

    public Tour()
    {

    }
}

[Serializable]
public class SponsorContent
{
    public int id;
    public string sponsorContentType;
    public int duration;
    public string url;
    public Img bannerImageId;
    public Sponsor sponsorId;

    public SponsorContent()
    {
        
    }
}

[Serializable]
public class Sponsor
{
    public int id;
    public string name;

    public Sponsor()
    {

    }
}



[Serializable]
public class TourItemParam
{
    public int id;
    public string tkey;
    public string tvalue;
    public byte[] tblob;

    public TourItemParam()
    {

    }
}

[Serializable]
public class TourItemAnswer
{
    public int id;
    public Img imageId;
    public Descriptions descriptions;

    public TourItemAnswer()
    {

    }
}

/// <summary>
/// Embedded in the survey, tour, slot, life gain and promo code types, so each of those replies can
/// refresh the same score fields.
/// </summary>
[Serializable]
public class UserScore
{
    public int life;
    public int tdollars;
    public int points;
    /// <summary>
    /// money and historyMoney are floats, so amounts carry binary rounding.
    /// </summary>
    public float money;
    public string moneyCurrency;
    public int historyPoints;
    public int historyTdollars;
    public float historyMoney;
    /// <summary>
    /// Epoch milliseconds, which need a long.
    /// </summary>
    public long lastRefillTimestampMs;
    public Level levelsId;

    public UserScore()
    {
        
    }
}
#endregion



#region BADGE 
[Serializable]
public class BadgeType
{
    public int id;
    public string type;

    public BadgeType()
    {

    }
}
#endregion



#region PODIUM 
/// <summary>
/// userPosition is a separate single entry kept beside the podium array.
/// </summary>
[Serializable]
public class Podium
{
    public PositionRanking[] podium;
    public PositionRanking userPosition;

    public Podium()
    {

    }
}

[Serializable]
public class PositionRanking
{
    public string username;
    public int imageid;
    public int tourCompleted;
    public int tDollars;
    public int points;
    public int position;

    public PositionRanking()
    {

    }
}
#endregion



#region ADS_ENGINE 
/// <summary>
/// configParams is a single string; any structure inside it is left to whoever reads it.
/// </summary>
[Serializable]
public class AdsEngine
{
    public int id;
    public string adsType;
    public string configParams;

    public AdsEngine()
    {
        
    }
}
#endregion



#region PUSH_NOTIFICATION 
[Serializable]
public class PushNotification
{
    public int id;
    public string title;
    public string message;
    public string data;
    /// <summary>
    /// timestamp is a long, so values beyond int range fit.
    /// </summary>
    public long timestamp;
    
    public PushNotification()
    {
        
    }
}
#endregion



#region CONTEST_FIELD_FORM
/// <summary>
/// Links to one FormField through formFieldId, which is a nested object rather than a plain id.
/// </summary>
[Serializable]
public class ContestFormField
{
    public int id;
    public FormField formFieldId;
    public ContestFormField()
    {

    }
}

[Serializable]
public class FormField
{
    public int id;
    public string name;
    public string dataType;
    public Descriptions descriptionsMap;

    public FormField()
    {

    }
}


#endregion



#region SLOT_WINNING 
[Serializable]
public class SlotWinning
{
    public bool won;
    public UserScore userScore;
    public Descriptions descriptions;

    public SlotWinning()
    {

    }
}
#endregion


#region GAIN_LIFE
[Serializable]
public class GainLifeBean
{
    public UserScore userScore;
    public UserTour userTour;

    public GainLifeBean()
    {

    }
}
#endregion


#region PROMO_CODE

/// <summary>
/// Promo code reply: earned points and tdollars, the updated score, a platform list and
/// descriptions per language.
/// </summary>
[Serializable]
public class PromoCodeResponse
{
    public Platform[] platformList;
    public int points;
    public int tdollars;
    public UserScore userScore;
    public Language[] descriptionLanguageList;
    
    public PromoCodeResponse()
    {
       
    }
}

#endregion PROMO_CODE


#region CONTEST_VOUCHER

[Serializable]
public class ContestVoucher
{
    public int id;
    public int voucherValue;

    public ContestVoucher()
    {

    }
}
#endregion CONTEST_VOUCHER

#region SURVEY_PACK

[Serializable]
public class SurveyPack
{
    public int id;
    public Level levelId;
    public Img imageId;
    public Img imageBackgroundId;
    public Descriptions descriptions;
    public bool bonus;

    public SurveyPack()
    {

    }
}

[Serializable]
public class SurveyPackItem
{
    public int id;
    public int tdollars;
    public int points;
    public bool initialItem;
    public SurveyPackItemAnswer[] surveyPackItemAnswerList;
    public Descriptions descriptions;

    public SurveyPackItem()
    {

    }
}


[Serializable]
public class SurveyPackItemAnswer
{
    public int id;
    public bool lastItemAnswer;
    public Descriptions descriptions;

    public SurveyPackItemAnswer()
    {

    }
}


/// <summary>
/// Points at its pack and item through idSurveyPack and lastSurveyPackItemId, which are plain ints
/// rather than nested objects.
/// </summary>
[Serializable]
public class UserSurveyPack
{
    public int tdollars;
    public int points;
    public bool completed;
    public int idSurveyPack;
    public int lastSurveyPackItemId;
    public int lastTDollarsWon;
    public int lastPointsWon;

    public UserSurveyPack()
    {

    }
}


#endregion SURVEY_PACK

/// <summary>
/// Holds three flags, one per reward kind; RewardsResponse carries an array of them.
/// </summary>
[Serializable]
public class BoolRewards
{
    public bool hasSurvey;
    public bool hasAds;
    public bool hasSponsorContent;

    public BoolRewards()
    {

    }
}
