/*
 * Backs one list item that shows either a tour or a survey pack, chosen by IsTour. Assigning Tour
 * or SurveyPack looks up the user's matching record in NorvoTorCache. That lookup sets the
 * completed and purchased flags and marks the item dirty, and Update then redraws the title, price
 * and icon once. A click asks the server whether the item may be bought and shows a begin popup; a
 * later confirm message makes the purchase, while an item that is purchased but not completed
 * fetches its items directly. Server replies become cache updates and intro, lock, earn-currency
 * or error popups.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TourPopulate : MonoBehaviour {

    /// <summary>
    /// Server codes compared with errorMessageCode in replies. The survey pack paths also treat
    /// ERROR_CODE_BUY_OTHER_ITINERARY as a lock.
    /// </summary>
    public const int ERROR_CODE_BUY_OTHER_ITINERARY = 112;
    public const int ERROR_CODE_TDOLLARS_INSUFFICIENT = 3;
    public const int ERROR_CODE_NOT_PUBLISHED_TOUR = 136;
    public const int ERROR_CODE_BUY_OTHER_SURVEY_PACK = 150;
    public const int ERROR_CODE_NOT_PUBLISHED_SURVEY_PACK = 154;

    public ImageLoading imageLoading;
    public PopUpEarnsTDollarsScript popUpEarnsTDollarsScript;

    [Header("UI")]
    public UILabel lblNameTour;
    public UILabel lblPriceTour;
    public UILabel lblPriceBonusTour;
    public UISprite labelBackground;

    public ImageLoading tourIcon;
    public UISprite tourSprite;
    public GameObject spTourIconSelected;

    [Header("Colors")]
    public Color colorDefault;
    public Color colorPurchased;
    public Color colorCompleted;

    [Header("Panel Home")]
    public PanelHomeScript panelHomeScript;

    /// <summary>
    /// When true, UserTourMessage and UserSurveyPackMessage ignore incoming records.
    /// </summary>
    public bool isPrefab = true;

    /// <summary>
    /// Set by the CanPurchase replies and read by the callback passed from the click handlers; it
    /// keeps the last reply's result until the next reply arrives.
    /// </summary>
    private bool canPurchase;

    //Data
    private Tour _tour;
    /// <summary>
    /// Set by the data setters; Update clears it and redraws once, so several changes in one frame
    /// cause a single refresh.
    /// </summary>
    public bool IsDirty { get; set; }
    /// <summary>
    /// Must match the object that was assigned, because the refresh and click code reads only the
    /// one it selects.
    /// </summary>
    public bool IsTour { get; set; }

    //Tour Data
    public Tour Tour {
        get
        {
            return _tour;
        }
        set
        {
            _tour = value;

            // This setter only raises IsBonus; it does not clear it when a non-bonus tour is
            // assigned.
            if (_tour.bonus)
            {
                IsBonus = true;
            }

            // Needs NorvoTorCache.UserTourList to be loaded. The lookup runs only at assignment,
            // so later changes reach this item through UserTourMessage.
            this.UserTour = FindUserTour(_tour);

            IsDirty = true;
        }
    }

    private UserTour _userTour;
    public UserTour UserTour
    {
        get
        {
            return _userTour;
        }
        set
        {
            IsDirty = true;
            _userTour = value;
            // A valid record maps to one state: completed, or purchased and still in progress. An
            // invalid record leaves both flags false, which OnClickTour treats as not yet bought.
            if (!_userTour.isInvalid)
            {
                IsCompleted = this.UserTour.completed;
                IsPurchased = !IsCompleted;
            }
            else
            {
                IsCompleted = false;
                IsPurchased = false;
            }
        }
    }

    //SurveyPackItemData
    private SurveyPack _surveyPack;
    public SurveyPack SurveyPack
    {
        get
        {
            return _surveyPack;
        }
        set
        {
            _surveyPack = value;

            if (_surveyPack.bonus)
            {
                IsBonus = true;
            }

            this.UserSurveyPack = FindUserSurveyPack(_surveyPack);

            IsDirty = true;
        }
    }

    //User Survey Pack
    private UserSurveyPack _userSurveyPack;
    public UserSurveyPack UserSurveyPack
    {
        get
        {
            return _userSurveyPack;
        }
        set
        {
            _userSurveyPack = value;
            // Null, as when no user record matches the pack, leaves the pack neither completed nor
            // purchased; otherwise purchased means bought but not yet completed.
            if (_userSurveyPack != null)
            {
                IsCompleted = this.UserSurveyPack.completed;
                IsPurchased = !IsCompleted;
                Debug.Log("is purchased? " + IsPurchased);
            }
            else
            {
                IsCompleted = false;
                IsPurchased = false;
            }
            IsDirty = true;
        }
    }

    //TourBonus
    public bool IsBonus { get; set; }

    //Purchased
    private bool _isPurchased;
    public bool IsPurchased
    {
        get
        {
            return _isPurchased;
        }
        set
        {
            // Only a real change marks the item dirty, so setting the same value again causes no
            // redraw.
            bool isDirty = (value != _isPurchased);
            _isPurchased = value;

            if (isDirty)
            {
                IsDirty = true;
            }
        }
    }

    //Completed
    private bool isCompleted;
    public bool IsCompleted
    {
        get
        {
            return isCompleted;
        }
        set
        {
            bool isDirty = (value != isCompleted);
            isCompleted = value;

            if (isDirty)
            {
                IsDirty = true;
            }
        }
    }

    /// <summary>
    /// Array.Find returns the first entry whose idTour matches, or the element type's default value
    /// when none does. isInvalid records whether the result's idTour differs from tour.id.
    /// </summary>
    public static UserTour FindUserTour(Tour tour)
    {
        UserTour userTour = Array.Find(NorvoTorCache.instance.UserTourList, item => item.idTour == tour.id);
        userTour.isInvalid = (userTour.idTour != tour.id);

        return userTour;
    }

    /// <summary>
    /// Returns the first record with a matching idSurveyPack, or the default value when none
    /// matches; unlike FindUserTour, this sets no invalid flag.
    /// </summary>
    public static UserSurveyPack FindUserSurveyPack(SurveyPack surveyPack)
    {
        return Array.Find(NorvoTorCache.instance.UserSurveyPacks, item => item.idSurveyPack == surveyPack.id);
    }

    /// <summary>
    /// Applies a fresh user tour record. Prefab templates ignore it, and only the item held as
    /// CurrentTourPopulate takes it, so if every item receives the message, only the one in use
    /// changes.
    /// </summary>
    public void UserTourMessage(UserTour userTour)
    {
        if (isPrefab)
        {
            return;
        }

        TourPopulate currentTourPop = NorvoTorCache.instance.CurrentTourPopulate;

        if (currentTourPop != null && currentTourPop.Equals(this))
        {
            this.UserTour = userTour;
        }
    }

    /// <summary>
    /// Same filtering as UserTourMessage, for survey pack records.
    /// </summary>
    public void UserSurveyPackMessage(UserSurveyPack userSurveyPack)
    {
        if (isPrefab)
        {
            return;
        }

        TourPopulate currentTourPop = NorvoTorCache.instance.CurrentTourPopulate;

        if (currentTourPop != null && currentTourPop.Equals(this))
        {
            this.UserSurveyPack = userSurveyPack;
        }
    }

    private void RefreshTourTitle()
    {
        string prefLang = LanguageLoader.instance.GetPrefLanguage().ToLower();
        string titleString = string.Empty;

        // Languages other than it and en leave the title empty.
        if (IsTour)
        {
            switch(prefLang)
            {
                case "it":
                    titleString = this.Tour.descriptions.it;
                    break;
                case "en":
                    titleString = this.Tour.descriptions.en;
                    break;
            }
        }
        else
        {
            switch (prefLang)
            {
                case "it":
                    titleString = this.SurveyPack.descriptions.it;
                    break;
                case "en":
                    titleString = this.SurveyPack.descriptions.en;
                    break;
            }
        }

        lblNameTour.text = titleString;

        // Appends " - title" only when the name does not already contain it, so repeated refreshes
        // don't make the name grow; an empty title is always contained, so it adds nothing.
        if (!this.gameObject.name.Contains(titleString))
        {
            this.gameObject.name += " - " + titleString;
        }
    }

    /// <summary>
    /// Chooses the label from the price, not from the IsBonus property. A tour with tdollarsToplay
    /// 0 shows the bonus label and an empty price; with 50 it shows "50" in lblPriceTour. Survey
    /// packs always show the bonus label.
    /// </summary>
    private void RefreshTDollarsBox()
    {
        bool isBonus;
        string price = string.Empty;
        if (IsTour)
        {
            isBonus = (this.Tour.tdollarsToplay == 0);
            price = (!isBonus) ? this.Tour.tdollarsToplay.ToString() : string.Empty;
        }
        else
        {
            isBonus = true;
        }

        lblPriceBonusTour.gameObject.SetActive(isBonus);
        lblPriceTour.gameObject.SetActive(!isBonus);

        lblPriceTour.text = price;
    }

    private void RefreshTourIcon()
    {
        // Requests the icon on every refresh until SetTourIconLoaded is called.
        if (!IsTourIconLoaded)
        {
            if (IsTour)
            {
                tourIcon.LoadImageWithId(this.Tour.imageId.id);
            }
            else
            {
                tourIcon.LoadImageWithId(this.SurveyPack.imageId.id);
            }
        }
    }

    private bool IsTourIconLoaded;
    /// <summary>
    /// Sets the flag that stops RefreshTourIcon from requesting the icon again.
    /// </summary>
    public void SetTourIconLoaded()
    {
        IsTourIconLoaded = true;
    }

    private void Update()
    {
        // Cleared before the redraw, so a setter that runs during the refresh marks the item for
        // another pass on the next frame.
        if (IsDirty)
        {
            IsDirty = false;
            RefreshTourTitle();
            RefreshTDollarsBox();
            RefreshTourIcon();
        }
    }

    /// <summary>
    /// Runs on each click until OnBackgroundTexture sets the flag, so clicking again before the
    /// texture arrives requests it again.
    /// </summary>
    private void LoadBackgroundImage()
    {
        if (!IsTourBackgroudLoaded)
        {
            if (IsTour)
            {
                imageLoading.LoadImageWithId(this.Tour.imageBackgroundId.id);
            }
            else
            {
                imageLoading.LoadImageWithId(this.SurveyPack.imageBackgroundId.id);
            }
        }
    }

    public bool IsTourBackgroudLoaded = false;
    /// <summary>
    /// Only the flag is kept; the texture itself is read later from imageLoading through
    /// GetBackgroundTexture.
    /// </summary>
    public void OnBackgroundTexture(int imageId, Texture2D texture)
    {
        IsTourBackgroudLoaded = true;
    }

    public Texture2D GetBackgroundTexture()
    {
        return imageLoading.GetTexture();
    }

    /// <summary>
    /// Feedback and guards come first: a click sound, a request for panel home to toggle its
    /// buttons, and the back key held off for 0.8 s by BackAndroidManagerScript.
    /// </summary>
    public void OnClickTour()
    {
        MusicManagerScript.instance.PlaySound(MusicManagerScript.instance.SELECTION_CLICK);
        panelHomeScript.TurnOnOffButtonsPanelHome();
        BackAndroidManagerScript.instance.ManageIsActive();

        // Stored before any request, so message handlers and reply code can recognise this item as
        // the active one.
        NorvoTorCache.instance.CurrentTourPopulate = this;

        if (IsTour)
        {
            int userId = NorvoTorCache.instance.User.id;
            int levelId = this.Tour.levelId.id;

            LoadBackgroundImage();

            // Three cases. If not bought, the server is asked whether it may be bought, then the
            // begin popup shows. If bought but unfinished, its items are fetched without
            // purchasing. If completed, only the background load above happens.
            if (!IsCompleted && !IsPurchased)
            {  
                CanPurchaseTour(userId, levelId, () =>
                {
                    if(canPurchase)
                    {
                        ShowPopupBeginTour();
                    }
                });
            }
            else if (IsPurchased && !IsCompleted)
            {
                DoPurchaseOrGetTourItem(userId, levelId, false);
            }
        }
        else
        {
            OnClickSurveyPack();
        }
    }

    private void OnClickSurveyPack()
    {
        int userId = NorvoTorCache.instance.User.id;
        int levelId = this.SurveyPack.levelId.id;

        LoadBackgroundImage();

        if (!IsCompleted && !IsPurchased)
        {
            CanPurchaseSurveyPack(userId, levelId, () =>
            {
                if (canPurchase)
                {
                    ShowPopupBeginSurveyPack();
                }
            });
        }
        else if (IsPurchased && !IsCompleted)
        {
            DoPurchaseOrGetSurveyPackItem(userId, levelId, false);
        }
    }

    /// <summary>
    /// The purchase flag chooses DoPurchaseTour or DoGetTourItems. Both replies go to
    /// DoPurchaseOrGetTourItemImpl, which hides the loading indicator shown here. Offline, a
    /// network error popup shows and no request is sent.
    /// </summary>
    private void DoPurchaseOrGetTourItem(int userId, int levelId, bool purchase)
    {
        int errorMessageCode = -1;
        ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;
        if (ServiceInput.IsInternetReachability())
        {
            panelHomeScript.ShowLoadingIndicator(true);

            if (purchase)
            {
                NorvoTorService.instance.DoPurchaseTour(userId, this.Tour.id, levelId, 
                (WWWResponse wwwResponse) =>
                {
                    DoPurchaseOrGetTourItemImpl(wwwResponse, true);
                });
            }
            else
            {
                NorvoTorService.instance.DoGetTourItems(userId, this.Tour.id, 
                (WWWResponse wwwResponse) =>
                {
                    DoPurchaseOrGetTourItemImpl(wwwResponse, false);
                });
            }
        }
        else
        {
            errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
            ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
        }   
    }

    private void DoPurchaseOrGetTourItemImpl(WWWResponse response, bool isPurchase)
    {
        // Hidden first, so every outcome, errors included, clears the indicator.
        panelHomeScript.ShowLoadingIndicator(false);
        int errorMessageCode = -1;
        ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;

        bool bGenericError = true;
        bool bLockError = false;
        bool bErrorNotPublishedTour = false;

        // An invalid response uses the HTTP status as the error code. A valid one is deserialized,
        // and its success flag and errorMessageCode choose the branch.
        if (response.IsResponseValid())
        {
            TourItemResponse getTourItemsResponse = WWWResponse.DeserializeResponse<TourItemResponse>(response.text);

            if (getTourItemsResponse.success)
            {
                bGenericError = false;

                if (isPurchase)
                {
                    // Only a successful purchase marks the item purchased; a plain fetch leaves
                    // the flags unchanged.
                    IsPurchased = true;
                }

                // Stores the reply data, then reads TourItemUser from the cache to copy its score
                // and user tour into the cache fields before opening the intro popup.
                NorvoTorCache.instance.CurrentTourPopulate = this;
                NorvoTorCache.instance.TourItemsUser = getTourItemsResponse.data;

                //UPDATE USER SCORE IN CACHE
                TourItemResponse.TourItemUser tourItemUser = NorvoTorCache.instance.TourItemUser;

                NorvoTorCache.instance.UserScore = tourItemUser.userScore;
                NorvoTorCache.instance.UserTour = tourItemUser.userTour;

                PopUpManagerScript.instance.ShowPopUpIntro();
            }
            else if (getTourItemsResponse.errorMessageCode == ERROR_CODE_BUY_OTHER_ITINERARY)
            {
                bGenericError = false;
                bLockError = true;
            }
            else if (getTourItemsResponse.errorMessageCode == ERROR_CODE_TDOLLARS_INSUFFICIENT)
            {
                bGenericError = false;
                bLockError = false;

                // Fetches the reward types first, then opens the earn-currency popup from their
                // callback.
                popUpEarnsTDollarsScript.DoGetRewardsType(() =>
                {
                    PopUpManagerScript.instance.popupEarnsTdollars.DoGetTDollars();
                });
            }
            else if (getTourItemsResponse.errorMessageCode == ERROR_CODE_NOT_PUBLISHED_TOUR)
            {
                bGenericError = false;
                bErrorNotPublishedTour = true;
                errorMessageCode = getTourItemsResponse.errorMessageCode;
            }
            else
            {
                errorMessageCode = getTourItemsResponse.errorMessageCode;
            }
        }
        else
        {
            // The HTTP status becomes the code, while the type stays ApplicationError.
            errorMessageCode = (int)response.httpStatus;
        }

        // At most one outcome shows here: a generic error, the lock popup, or a not-published
        // error that also offers the back-to-home button and reloads the tour list. Success and
        // the insufficient-currency case show nothing more here.
        if (bGenericError)
        {
            ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
        }
        else if (bLockError)
        {
            PopUpManagerScript.instance.ShowPopUpLockedTour();
        }
        else if (bErrorNotPublishedTour)
        {
            ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
            PopUpManagerScript.instance.popupError.ShowOrHideBtBackToHome(true);
            panelHomeScript.GetTours();
        }
    }

    private void DoPurchaseOrGetSurveyPackItem(int userId, int levelId, bool purchase)
    {
        int errorMessageCode = -1;
        ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;
        if (ServiceInput.IsInternetReachability())
        {
            panelHomeScript.ShowLoadingIndicator(true);

            if (purchase)
            {
                // The argument order here is userId, levelId, pack id, unlike DoPurchaseTour,
                // which takes userId, tour id, levelId.
                NorvoTorService.instance.DoPurchaseSurveyPack(userId, levelId, this.SurveyPack.id, 
                (WWWResponse wwwResponse) =>
                {
                    DoPurchaseOrGetSurveyPackItemImpl(wwwResponse, true);
                });
            }
            else
            {
                NorvoTorService.instance.DoGetSurveyPackItem(userId, this.SurveyPack.id, 
                (WWWResponse wwwResponse) =>
                {
                    DoPurchaseOrGetSurveyPackItemImpl(wwwResponse, false);
                });
            }
        }
        else
        {
            errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
            ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
        }
    }

    /// <summary>
    /// Follows the tour reply handling but with survey pack codes. ERROR_CODE_BUY_OTHER_SURVEY_PACK
    /// also locks, and there is no insufficient-currency branch, so that code ends in the generic
    /// error popup.
    /// </summary>
    private void DoPurchaseOrGetSurveyPackItemImpl(WWWResponse response, bool isPurchase)
    {
        panelHomeScript.ShowLoadingIndicator(false);
        int errorMessageCode = -1;
        ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;

        bool bGenericError = true;
        bool bLockError = false;
        bool bErrorNotPublishedSurveyPack = false;

        if (response.IsResponseValid())
        {
            SurveyPackItemResponse getSurveyPackItemResponse = WWWResponse.DeserializeResponse<SurveyPackItemResponse>(response.text);

            if (getSurveyPackItemResponse.success)
            {
                bGenericError = false;

                if (isPurchase)
                {
                    IsPurchased = true;
                }

                NorvoTorCache.instance.CurrentTourPopulate = this;
                NorvoTorCache.instance.SurveyPackItemsUser = getSurveyPackItemResponse.data;

                //UPDATE USER SCORE IN CACHE
                SurveyPackItemResponse.SurveyPackItemUser surveyPackItemUser = NorvoTorCache.instance.SurveyPackItemUser;

                NorvoTorCache.instance.UserScore = surveyPackItemUser.userScore;
                // The survey pack path also stores the current survey pack item from the cached
                // reply.
                NorvoTorCache.instance.CurrentSurveyPackItem = surveyPackItemUser.surveyPackItem;
                NorvoTorCache.instance.UserSurveyPack = surveyPackItemUser.userSurveyPack;

                PopUpManagerScript.instance.ShowPopUpSurveyPackIntro();
            }
            else if (getSurveyPackItemResponse.errorMessageCode == ERROR_CODE_BUY_OTHER_ITINERARY ||
                     getSurveyPackItemResponse.errorMessageCode == ERROR_CODE_BUY_OTHER_SURVEY_PACK)
            {
                bGenericError = false;
                bLockError = true;
            }
            else if(getSurveyPackItemResponse.errorMessageCode == ERROR_CODE_NOT_PUBLISHED_SURVEY_PACK)
            {
                bGenericError = false;
                bErrorNotPublishedSurveyPack = true;
                errorMessageCode = getSurveyPackItemResponse.errorMessageCode;
            }
            else
            {
                errorMessageCode = getSurveyPackItemResponse.errorMessageCode;
            }
        }
        else
        {
            errorMessageCode = (int)response.httpStatus;
        }

        if (bGenericError)
        {
            ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
        }
        else if (bLockError)
        {
            PopUpManagerScript.instance.ShowPopUpLockedTour();
        }
        else if (bErrorNotPublishedSurveyPack)
        {
            ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
            PopUpManagerScript.instance.popupError.ShowOrHideBtBackToHome(true);
            panelHomeScript.GetTours();
        }
    }

    private void ShowPopupBeginTour()
    {
        PopUpManagerScript.instance.ShowPopUpBeginTour();
        PopUpManagerScript.instance.popupBeginTourScript.RefreshUI(this.Tour);
    }

    private void ShowPopupBeginSurveyPack()
    {
        PopUpManagerScript.instance.ShowPopupBeginSurveyPack();
        PopUpManagerScript.instance.popupBeginSurveyPackScript.RefreshUI(this.SurveyPack);
    }

    /// <summary>
    /// Acts only on an active item that shows this exact tour, so a confirm that reaches several
    /// items buys once. In this class it is the only caller that passes purchase as true.
    /// </summary>
    public void OnConfirmTourMessage(Tour tour)
    {
        if (this.gameObject.activeInHierarchy && (IsTour && this.Tour.id == tour.id))
        {
            int userId = NorvoTorCache.instance.User.id;
            int levelId = this.Tour.levelId.id;

            DoPurchaseOrGetTourItem(userId, levelId, true);
        }
    }

    public void OnConfirmSurveyPackMessage(SurveyPack surveyPack)
    {
        // Same filter for survey packs; !IsTour stops a tour item with an equal id from reacting.
        if (this.gameObject.activeInHierarchy && (!IsTour && this.SurveyPack.id == surveyPack.id))
        {
            int userId = NorvoTorCache.instance.User.id;
            int levelId = this.SurveyPack.levelId.id;

            DoPurchaseOrGetSurveyPackItem(userId, levelId, true);
        }
    }

    /// <summary>
    /// Asks the server whether the tour may be bought and stores the answer in canPurchase before
    /// running the callback. The callback runs after any popup on every reply, valid or not, but
    /// not when offline, where only the network error shows.
    /// </summary>
    private void CanPurchaseTour(int userId, int levelId, Action callback)
    {
        bool bGenericError = true;
        bool bLockError = false;
        bool bErrorNotPublishedTour = false;

        int errorMessageCode = -1;
        ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;
        if (ServiceInput.IsInternetReachability())
        {
            panelHomeScript.ShowLoadingIndicator(true);
            NorvoTorService.instance.CanPurchaseTour(userId, this.Tour.id, levelId, 
            (WWWResponse response) =>
            {
                panelHomeScript.ShowLoadingIndicator(false);
                if (response.IsResponseValid())
                {
                    GenericResponse genericResponse = WWWResponse.DeserializeResponse<GenericResponse>(response.text);
                    // A failed reply sets canPurchase to false, so the callback skips the begin
                    // popup after an error popup.
                    canPurchase = genericResponse.success;
                    if (genericResponse.success)
                    {
                        bGenericError = false;
                    }
                    else if (genericResponse.errorMessageCode == ERROR_CODE_BUY_OTHER_ITINERARY)
                    {
                        bGenericError = false;
                        bLockError = true;
                    }
                    else if (genericResponse.errorMessageCode == ERROR_CODE_TDOLLARS_INSUFFICIENT)
                    {
                        bGenericError = false;
                        bLockError = false;

                        // Unlike the purchase reply path, this opens the earn-currency popup
                        // directly, without fetching the reward types first.
                        PopUpManagerScript.instance.popupEarnsTdollars.DoGetTDollars();
                    }
                    else if (genericResponse.errorMessageCode == ERROR_CODE_NOT_PUBLISHED_TOUR)
                    {
                        bGenericError = false;
                        bErrorNotPublishedTour = true;
                        errorMessageCode = genericResponse.errorMessageCode;
                    }
                    else
                    {
                        errorMessageCode = genericResponse.errorMessageCode;
                    }
                }
                else
                {
                    canPurchase = false;
                    errorMessageCode = (int)response.httpStatus;
                }

                if (bGenericError)
                {
                    ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
                }
                else if (bLockError)
                {
                    PopUpManagerScript.instance.ShowPopUpLockedTour();
                }

                // Checked apart from the chain above; the flags are set in exclusive branches, so
                // at most one popup group shows.
                if (bErrorNotPublishedTour)
                {
                    ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
                    PopUpManagerScript.instance.popupError.ShowOrHideBtBackToHome(true);
                    panelHomeScript.GetTours();
                }

                if (callback != null)
                {
                    callback();
                }
            });
        }
        else
        {
            errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
            errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;
            ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
        }
    }

    /// <summary>
    /// Same flow as CanPurchaseTour with survey pack codes. There is no insufficient-currency
    /// branch, so that code shows the generic error.
    /// </summary>
    private void CanPurchaseSurveyPack(int userId, int levelId, Action callback)
    {
        bool bGenericError = true;
        bool bLockError = false;
        bool bErrorNotPublishedSurveyPack = false;

        int errorMessageCode = -1;
        ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;
        if (ServiceInput.IsInternetReachability())
        {
            panelHomeScript.ShowLoadingIndicator(true);
            NorvoTorService.instance.CanPurchaseSurveyPack(userId, levelId, this.SurveyPack.id, 
            (WWWResponse response) =>
            {
                panelHomeScript.ShowLoadingIndicator(false);
                if (response.IsResponseValid())
                {
                    GenericResponse genericResponse = WWWResponse.DeserializeResponse<GenericResponse>(response.text);
                    canPurchase = genericResponse.success;
                    if (genericResponse.success)
                    {
                        bGenericError = false;
                    }
                    else if (genericResponse.errorMessageCode == ERROR_CODE_BUY_OTHER_ITINERARY ||
                             genericResponse.errorMessageCode == ERROR_CODE_BUY_OTHER_SURVEY_PACK)
                    {
                        bGenericError = false;
                        bLockError = true;
                    }
                    else if (genericResponse.errorMessageCode == ERROR_CODE_NOT_PUBLISHED_SURVEY_PACK)
                    {
                        bGenericError = false;
                        bErrorNotPublishedSurveyPack = true;
                        errorMessageCode = genericResponse.errorMessageCode;
                    }
                    else
                    {
                        errorMessageCode = genericResponse.errorMessageCode;
                    }
                }
                else
                {
                    canPurchase = false;
                    errorMessageCode = (int)response.httpStatus;
                }

                if (bGenericError)
                {
                    ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
                }
                else if (bLockError)
                {
                    PopUpManagerScript.instance.ShowPopUpLockedTour();
                }

                if (bErrorNotPublishedSurveyPack)
                {
                    ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
                    PopUpManagerScript.instance.popupError.ShowOrHideBtBackToHome(true);
                    panelHomeScript.GetTours();
                }

                if (callback != null)
                {
                    callback();
                }
            });
        }
        else
        {
            errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
            errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;
            ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
        }
    }

    /// <summary>
    /// true forces the completed colour and hides the selected marker whatever the flags say. false
    /// picks the purchased colour with the marker, or else the completed or default colour from the
    /// current flags.
    /// </summary>
    public void SetColor(bool value)
    {
        if (value)
        {
            tourSprite.color = colorCompleted;
            SetActiveSpriteSelected(false);
        }
        else
        {
            if (IsPurchased)
            {
                tourSprite.color = colorPurchased;
                SetActiveSpriteSelected(true);
            }
            else
            {
                SetActiveSpriteSelected(false);

                if (IsCompleted)
                {
                    tourSprite.color = colorCompleted;
                }
                else
                {
                    tourSprite.color = colorDefault;
                }
            }
        }
    }

    private void SetActiveSpriteSelected(bool value)
    {
        spTourIconSelected.SetActive(value);
    }
}
