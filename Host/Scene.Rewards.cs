/*
 * Builds the reward UI during scene setup. It finds children by name, attaches scripts, and links
 * buttons and events to handler methods named as strings. It also gives every script the shared
 * services: GainUserScore, Home, AdsPanels and the ad helpers. Both earn pop-ups get the same
 * buttons plus a sponsor-video button made by SponsorVideo. The T-dollar pop-up also gets a
 * countdown chained to its entry animation. Links to the home script and to SurveyGeneric, which
 * BuildSurveys assigns, are set in a Later callback rather than here.
 */
using UnityEngine;

/// <summary>
/// Earning lives and T-dollars (jobs 36-43): the earn pop-ups with their reward buttons, the
/// earned pop-ups, the sponsor banner panel and the Facebook share/invite helper.
/// </summary>
public partial class Scene
{
	public PopUpEarnsLifeScript EarnsLife;
	public PopUpEarnsTDollarsScript EarnsTDollars;
	public PanelBannerImageScript BannerImage;
	public FacebookInviteAndShare FacebookShare;

	void BuildRewards()
	{
		// Built first because both earn pop-ups below copy this reference into their
		// facebookInviteAndShare fields.
		FacebookShare = Child<FacebookInviteAndShare>(Popups, "FacebookInviteAndShare");
		FacebookShare.doGainUserScoreScript = GainUserScore;

		// The banner must exist before SponsorVideo runs, since each sponsor button's content
		// keeps a reference to BannerImage.
		BannerImage = Child<PanelBannerImageScript>(UIRoot, "PanelBannerImage");
		Add<UIWidget>(BannerImage.gameObject);
		BannerImage.adsSponsor = AdsSponsor;
		BannerImage.adsEngineHelper = AdsEngine;
		BannerImage.panelHome = PanelHome;
		BannerImage.panelHomeScript = Home;
		BannerImage.doGainUserScore = GainUserScore;
		BannerImage.bannerImageLoading = Icon(BannerImage.gameObject, "BannerImage");
		// Handlers are named as strings, so renaming ShowBtCloseWithDelay or BannerFailed needs
		// these strings changed too.
		Listen(BannerImage.bannerImageLoading.imageLoadingRetrieveSuccessEvent, BannerImage, "ShowBtCloseWithDelay");
		Listen(BannerImage.bannerImageLoading.imageLoadingRetrieveInvalidEvent, BannerImage, "BannerFailed");
		// The close button is kept as its GameObject, not the UIButton that Button returns.
		BannerImage.spBackgroundClose = Button(BannerImage.gameObject, "ButtonClose", BannerImage, "BannerSeenComplete", "popup", "close").gameObject;
		BannerImage.lblCountDown = Label(BannerImage.gameObject, "CountDown");
		// The ads engine and the banner panel hold references to each other.
		AdsEngine.panelBannerImageScript = BannerImage;

		// A sponsor video of a tour item posts its answer when it ends; a reward video plays on the earn
		// pop-up's own sponsor button, which gives that pop-up's reward.
		Listen(Video.videoComplete, AdsSponsor, "VideoComplete");
		Listen(Video.videoError, AdsSponsor, "VideoError");

		EarnsLife = Popup<PopUpEarnsLifeScript>("PopupEarnsLife");
		EarnsLife.doGainUserScore = GainUserScore;
		EarnsLife.panelHome = Home;
		EarnsLife.facebookInviteAndShare = FacebookShare;
		EarnsLife.adsActivePanelsManager = AdsPanels;
		// ErrorGain is called once per pop-up, so each earn pop-up has its own error box.
		EarnsLife.boxErrorGain = ErrorGain(EarnsLife.gameObject);
		EarnsLife.btQuestionary = Button(EarnsLife.gameObject, "ButtonSurvey", EarnsLife, "DoClickSurvey", "popup", "survey");
		EarnsLife.btViewVideo = Button(EarnsLife.gameObject, "ButtonSponsor", EarnsLife, "DoClickSponsorContent", "popup", "sponsor");
		// btViewVideo holds the UIButton and BtViewVideo the SponsorContentScript on that same
		// object; the two names differ only in case.
		EarnsLife.BtViewVideo = SponsorVideo(EarnsLife.btViewVideo, EarnsLife);
		EarnsLife.btRewardedVideo = Button(EarnsLife.gameObject, "ButtonAdvertising", EarnsLife, "DoClickAdvertising", "popup", "video");
		Button(EarnsLife.gameObject, "ButtonShare", EarnsLife, "DoClickFacebookShare", "facebook", "share");
		Button(EarnsLife.gameObject, "ButtonInvite", EarnsLife, "DoClickInviteFriend", "facebook", "invite");
		Button(EarnsLife.gameObject, "ButtonClose", EarnsLife, "DoClosePopUp", "popup", "close");
		PopUps.popupEarnsLife = EarnsLife;
		// The rate button is built with no target or method, because its RateAppScript is added to
		// the button afterwards and only then can receive the click.
		RateAppScript rate = Add<RateAppScript>(Button(EarnsLife.gameObject, "ButtonRateApp", null, null, "popup", "rate").gameObject);
		OnClick(rate.GetComponent<UIButton>(), rate, "DoClick");
		rate.popUpEarnsLife = EarnsLife;
		rate.doGainUserScore = GainUserScore;
		rate.appRating = Add<AppRating>(rate.gameObject);

		EarnsTDollars = Popup<PopUpEarnsTDollarsScript>("PopupEarnsTDollars");
		EarnsTDollars.doGainUserScore = GainUserScore;
		EarnsTDollars.panelHome = Home;
		EarnsTDollars.facebookInviteAndShare = FacebookShare;
		EarnsTDollars.adsActivePanelsManager = AdsPanels;
		// Only the T-dollar pop-up is given the home scroll view.
		EarnsTDollars.scrollViewTours = Home.scrollView;
		EarnsTDollars.boxErrorGain = ErrorGain(EarnsTDollars.gameObject);
		EarnsTDollars.btQuestionary = Button(EarnsTDollars.gameObject, "ButtonSurvey", EarnsTDollars, "DoClickSurvey", "popup", "survey");
		EarnsTDollars.btViewVideo = Button(EarnsTDollars.gameObject, "ButtonSponsor", EarnsTDollars, "DoClickSponsorContent", "popup", "sponsor");
		EarnsTDollars.BtViewVideo = SponsorVideo(EarnsTDollars.btViewVideo, EarnsTDollars);
		EarnsTDollars.btRewardedVideo = Button(EarnsTDollars.gameObject, "ButtonAdvertising", EarnsTDollars, "DoClickAdvertising", "popup", "video");
		Button(EarnsTDollars.gameObject, "ButtonShare", EarnsTDollars, "DoClickFacebookShare", "facebook", "share");
		Button(EarnsTDollars.gameObject, "ButtonInvite", EarnsTDollars, "DoClickInviteFriend", "facebook", "invite");
		Button(EarnsTDollars.gameObject, "ButtonClose", EarnsTDollars, "DoClosePopUp", "popup", "close");
		PopUps.popupEarnsTdollars = EarnsTDollars;
		// The daily refill countdown starts when the pop-up has come in; at its end the T-dollars are given.
		CountDownScript countDown = Child<CountDownScript>(EarnsTDollars.gameObject, "CountDown");
		// CountDownScript receives the six labels as one array in the order H0, H1, M0, M1, S0,
		// S1.
		countDown.lblsTime = new UILabel[] { Label(countDown.gameObject, "H0"), Label(countDown.gameObject, "H1"), Label(countDown.gameObject, "M0"), Label(countDown.gameObject, "M1"), Label(countDown.gameObject, "S0"), Label(countDown.gameObject, "S1") };
		// Needs a PanelAnchor on the pop-up's own object; the countdown is set only after that
		// anchor's animation completes.
		Listen(EarnsTDollars.GetComponent<PanelAnchor>().animationComplete, countDown, "SetCountDown");
		Listen(countDown.onCountDownEnd, EarnsTDollars, "OnEndCountDown");

		PopupEarnedLivesScript earnedLives = Popup<PopupEarnedLivesScript>("PopupEarnedLives");
		earnedLives.lblInfoEarnLives = Label(earnedLives.gameObject, "Info");
		Button(earnedLives.gameObject, "ButtonRetry", earnedLives, "OnRetryClick", "popup", "retry");
		PopUps.popupEarnedLivesScript = earnedLives;

		PopUpEarnedTDollarsScript earnedTDollars = Popup<PopUpEarnedTDollarsScript>("PopupEarnedTDollars");
		earnedTDollars.lblInfoEarnTdollars = Label(earnedTDollars.gameObject, "Info");
		Button(earnedTDollars.gameObject, "ButtonRetry", earnedTDollars, "OnRetryClick", "popup", "next");
		PopUps.popupEarnedTDollarsScript = earnedTDollars;

		// Chained assignment: all three ad helpers get the same EarnsLife instance, and the next
		// line does the same for EarnsTDollars.
		AdsUnity.popUpEarnsLifeScript = AdsAdmob.popUpEarnsLifeScript = AdsPanels.popUpEarnsLifeScript = EarnsLife;
		AdsUnity.popUpEarnsTDollarsScript = AdsAdmob.popUpEarnsTDollarsScript = AdsPanels.popUpEarnsTDollarsScript = EarnsTDollars;
		// These links are deferred to a Later callback instead of being set now.
		Later.Add(() =>
		{
			AdsSponsor.panelHomeScript = AdsUnity.panelHomeScript = AdsAdmob.panelHomeScript = Home;
			EarnsLife.panelSurveyGeneric = SurveyGeneric;
			EarnsTDollars.panelSurveyGeneric = SurveyGeneric;
		});
	}

	/// <summary>An earn pop-up's sponsor button: its content, and a video player whose end gives the pop-up's reward.</summary>
	SponsorContentScript SponsorVideo(UIButton button, MonoBehaviour popup)
	{
		// Both components go on the button's own object. The video's complete and error events
		// call OnVideoComplete and OnVideoError on the given pop-up, so any pop-up passed in needs
		// those methods.
		SponsorContentScript content = Add<SponsorContentScript>(button.gameObject);
		content.videoManager = Add<VideoManager>(button.gameObject);
		content.panelBannerImageScript = BannerImage;
		Listen(content.videoManager.videoComplete, popup, "OnVideoComplete");
		Listen(content.videoManager.videoError, popup, "OnVideoError");
		return content;
	}

	/// <summary>The inline message an earn pop-up shows when a reward cannot be had (it hides itself at Awake).</summary>
	static BoxErrorGainScript ErrorGain(GameObject popup)
	{
		// Expects a label named BoxErrorGain inside the pop-up, and the script goes on that
		// label's object.
		UILabel label = Label(popup, "BoxErrorGain");
		BoxErrorGainScript box = Add<BoxErrorGainScript>(label.gameObject);
		box.wordSelector = Word(label, "pagePopUp", "impossible_get_survey");
		// Set after Word so it overrides whatever update method Word chose.
		box.wordSelector.updateMethod = WordSelector.UpdateMethod.Update;
		// The label also gets a 0.3-second "show" tween.
		Tween(label.gameObject, "show", 0.3f, null, null);
		return box;
	}
}
