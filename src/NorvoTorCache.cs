/*
 * Holds the app's session data in a single scene-wide instance and tells listening GameObjects
 * when parts of it change. The first instance to run Awake becomes NorvoTorCache.instance, and any
 * later copy destroys itself. The setters for UserSurveyPack, UserTour and UserScore, and
 * SetUserBadges, store the value first and then call BrodcastMessageUtil with a fixed method name,
 * so a receiver that reads the cache sees the new value. The UserTour setter also reads
 * TourItemsUser and UserScore, so those must be set before it. Push notifications are merged by id
 * instead of being replaced.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NorvoTorCache : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake and read through this static by other scripts.
    /// </summary>
    public static NorvoTorCache instance = null;
    [HideInInspector]
    public const int numberOfInitialSurvey = 3;
    public UserSurveyResponse initialSurveyResponse { get; set; }
    [HideInInspector]
    public PlatformCategory[] PlatformCategories { get; set; }
    public UIAtlas atlasMiniGame;
    public Texture2D atlasDefaultTexture;
    /// <summary>
    /// Root objects for SendBrodcastMessage and the one-argument-list SendBrodcastAllMessage
    /// overloads. Each entry is handed to BrodcastMessageUtil in array order.
    /// </summary>
    public GameObject[]objectsToNotify;
    /// <summary>
    /// Passed only to the SendMessageToAll calls. The BroadcastToAll paths in SendBrodcastMessage
    /// do not receive it.
    /// </summary>
    public List<GameObject> objectsToExcludeNotify;
    public GameObject[]objectsToNotifyBadges;

    /// <summary>
    /// Uses BroadcastToAll with no exclusion list, unlike SendBrodcastAllMessage.
    /// </summary>
    public void SendBrodcastMessage (string methodName,object parameters = null)
    {
        foreach (GameObject gameObjectToNotify in objectsToNotify) {
            BrodcastMessageUtil.BroadcastToAll(gameObjectToNotify,methodName,parameters);
        }
    }

    public void SendBrodcastAllMessage (string methodName, object parameters = null)
    {
        SendBrodcastAllMessage (objectsToNotify,methodName,parameters);
    }

    /// <summary>
    /// The array parameter shadows the field, so callers can target another set of roots. The
    /// exclusion list still comes from the field.
    /// </summary>
    public void SendBrodcastAllMessage(GameObject[]objectsToNotify,string methodName, object parameters)
    {
        foreach (GameObject gameObjectToNotify in objectsToNotify) {
            BrodcastMessageUtil.SendMessageToAll(gameObjectToNotify,methodName,objectsToExcludeNotify,parameters);
        }
    }

    public void SendBrodcastAllMessage(GameObject[]objectsToNotify,string methodName)
    {
        foreach (GameObject gameObjectToNotify in objectsToNotify) {
            BrodcastMessageUtil.SendMessageToAll(gameObjectToNotify,methodName,objectsToExcludeNotify);
        }
    }

    public void SendBrodcastMessage (GameObject gameobjectToNotify,string methodName, object parameters)
    {
        BrodcastMessageUtil.BroadcastToAll(gameobjectToNotify,methodName,parameters);
    }


    /// <summary>
    /// A second NorvoTorCache destroys its whole GameObject at once, so instance keeps pointing at
    /// the first one.
    /// </summary>
    void Awake ()
    {
        if (instance == null) {
            instance = this;
        } else {
            DestroyImmediate (gameObject);
        }
    }

    /// <summary>
    /// Puts the default texture back on the mini-game atlas material when the application quits.
    /// </summary>
    void OnApplicationQuit ()
    {
        atlasMiniGame.spriteMaterial.mainTexture = atlasDefaultTexture;
    }

    private Platform _platform;

    public Platform Platform {
        get {
            return _platform;
        }

        set {
            _platform = value;
        }
    }

    public Tour[]Tours { get; set; }

    private TourItemResponse.TourItemUser _tourItemUser;

    public TourItemResponse.TourItemUser[]TourItemsUser { get; set; }

    /// <summary>
    /// Returns the first element, so TourItemsUser must be set and non-empty before this is read.
    /// </summary>
    public TourItemResponse.TourItemUser TourItemUser {
        get {
            return TourItemsUser [0];
        }
    }

    public SurveyPackItemResponse.SurveyPackItemUser[]SurveyPackItemsUser { get; set; }

    /// <summary>
    /// Returns the first element, so SurveyPackItemsUser must be set and non-empty.
    /// </summary>
    public SurveyPackItemResponse.SurveyPackItemUser SurveyPackItemUser {
        get {
            return SurveyPackItemsUser [0];
        }
    }

    private SurveyPackItemResponse.SurveyPackItemUser _surveyPackItemuser;


    public SurveyPack[]SurveyPacks { get; set; }

    public int LengthUserSurveyPack { get; set; }

    private UserSurveyPack[]_userSurveyPackList;
    public UserSurveyPack[]UserSurveyPacks {
        get {
            return _userSurveyPackList;
        }

        // Also stores the array's Length in LengthUserSurveyPack, so the value assigned must not
        // be null.
        set {
            _userSurveyPackList = value;
            LengthUserSurveyPack = _userSurveyPackList.Length;
        }
    }

    public const string USERSURVEYPACK_METHOD = "UserSurveyPackMessage";

    private UserSurveyPack _userSurveyPack;

    public UserSurveyPack UserSurveyPack {
        get {
            return _userSurveyPack;
        }

        set {
            _userSurveyPack = value;
            SendBrodcastAllMessage (USERSURVEYPACK_METHOD, _userSurveyPack);
        }
    }

    public bool userEntityValid;
    private User _user;

    public User User {
        get {
            return _user;
        }

        // Any assignment, including reassigning the same user, sets userEntityValid. Nothing in
        // this class clears it.
        set {
            _user = value;
            userEntityValid = true;
        }
    }


    public int LenghtUserTour { get; set; }

    private UserTour[]_userTourList;

    public UserTour[]UserTourList {
        get {
            return _userTourList;
        }

        // Keeps LenghtUserTour equal to the new array's Length, so null cannot be assigned.
        set {
            _userTourList = value;
            LenghtUserTour = _userTourList.Length;
        }
    }

    public const string USERTOUR_METHOD = "UserTourMessage";

    private UserTour _userTour;

    public UserTour UserTour {
        get {
            return _userTour;
        }

        // A valid, non-skipped tour moves CurrentTourItem to the item in the first TourItemUser
        // whose id equals lastTourItemId. For example, lastTourItemId 5 with items {3,5,7} selects
        // item 5, and with no match Array.Find gives null. An invalid tour clears CurrentTourItem
        // only while UserScore.life is non-zero, and a skipped valid tour leaves it unchanged. The
        // broadcast runs in every case.
        set {
            _userTour = value;
            if (!_userTour.isInvalid) {
                if (!_userTour.skipped) {
                    TourItem[] tourItems = instance.TourItemUser.tourItems;
                    int tourItemId = _userTour.lastTourItemId;
                    instance.CurrentTourItem = Array.Find (tourItems, item => item.id == tourItemId);
                }
            } else {
                if (instance.UserScore.life != 0) {
                    instance.CurrentTourItem = null;               
                }
            }
            SendBrodcastAllMessage (USERTOUR_METHOD, _userTour);
        }
    }

    public const string USERSCORE_METHOD = "UserScoreMessage";

    private UserScore _userScore;

    public UserScore UserScore {
        get {
            return _userScore;
        }

        set {
            _userScore = value;
            SendBrodcastAllMessage (USERSCORE_METHOD, _userScore);
        }
    }

    public const string USERBADGELIST_METHOD = "UserBadgeListMessage";

    private  UserBadge[] _userBadges;

    /// <summary>
    /// Badges go only to objectsToNotifyBadges, not to objectsToNotify.
    /// </summary>
    public void SetUserBadges (UserBadge[]userBadges)
    {
        this._userBadges = userBadges;
        SendBrodcastAllMessage (objectsToNotifyBadges, USERBADGELIST_METHOD, userBadges);
    }

    public UserBadge[] GetUserBadges ()
    {
        return _userBadges;
    }
    
    public const string NEWPUSHNOTIFICATION_METHOD = "NewPushNotificationMessage";

    private List<PushNotification> _pushNotifications = new List<PushNotification> ();
    public bool helpValid;

    public void SetListPushNotification (List<PushNotification>pushNotifications)
    {
        // Counts incoming entries not already cached (by id). If there are any, the count is
        // broadcast and those entries are appended, e.g. cache {A,B} and incoming {B,C} gives 1 and
        // {A,B,C}. With none new, a shorter incoming list replaces the cache. Otherwise the
        // cache is unchanged.
        int numberPushNotification = ReturnNumberOfTheNewPushNotification (pushNotifications);
        if (numberPushNotification > 0) {
            SendBrodcastAllMessage (objectsToNotify, NEWPUSHNOTIFICATION_METHOD, numberPushNotification);
            foreach (PushNotification pushNotification in pushNotifications) {
                // Membership is checked against the growing cache, so an id repeated in the
                // incoming list is added once. Incoming {C,C} against an empty cache broadcasts 2
                // but appends one C.
                if (!this._pushNotifications.Exists (cached => cached.id == pushNotification.id)) {
                    this._pushNotifications.Add (pushNotification);
                }
            }
        } else if (numberPushNotification == 0 && pushNotifications.Count < this._pushNotifications.Count) {
            // Keeps the caller's list object as the cache, so later changes the caller makes to
            // that list show up here.
            this._pushNotifications = pushNotifications;
        }
    }

    public List<PushNotification> GetPushNotification ()
    {
        // Returns the live cached list, not a copy.
        return _pushNotifications;
    }

    private int ReturnNumberOfTheNewPushNotification (List<PushNotification> pushNotifications)
    {
        int numberPushNotification = 0;

        foreach (PushNotification pushNotification in pushNotifications) {
            // Every incoming entry whose id is absent from the cache counts, including repeats
            // within the incoming list.
            if (!_pushNotifications.Exists (cached => cached.id == pushNotification.id)) {
                numberPushNotification++;
            }
        }

        return numberPushNotification;
    }

    public TourPopulate CurrentTourPopulate { get; set; }

    public TourItem CurrentTourItem { get; set; }

    public int[]RightAnswerList { get; set; }

    public SurveyPackItem CurrentSurveyPackItem { get; set; }

    [HideInInspector]
    public bool bannerResponseLoaded;

    private Banner[]_banners;

    public Banner[]Banners {
        get {
            return _banners;
        }

        set {
            // Assigning any value, null included, marks the banner response as loaded.
            _banners = value;
            bannerResponseLoaded = true;
        }
    }


}
