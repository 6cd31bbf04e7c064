/*
 * Builds the dashboard pop-up and the account panels that hang off it. BuildProfile creates each
 * panel's object and script, fills the script's fields with the labels, inputs and buttons it
 * finds or makes under that object, and then hands every sub-panel back to Dashboard so its click
 * handlers can reach them. Stack panels go through DashboardPanel and pop-ups over the profile go
 * through ProfileToggle. The voucher and promo-code panels share CoverListeners. Row, badge and
 * notification templates are built once under Prefabs by the small factory methods at the end.
 * Links to objects this file does not set, and the dashboard's own anchor, wait in Later.
 */
using UnityEngine;

/// <summary>
/// Dashboard and account (jobs 47-55, 64): the dashboard with its own stack (profile, ranking,
/// badges, notifications), change password / personal info, voucher and promo-code panels, and the
/// achievement notifications.
/// </summary>
public partial class Scene
{
	/// <summary>
	/// These are set only in BuildProfile, so every one of them is null until it has run.
	/// </summary>
	public GameObject PanelDashboard, PanelRequestVoucher, PanelPromoCode;
	public PanelDashBoardScript Dashboard;
	public PanelStack DashboardStack;
	public PanelProfileScript Profile;
	public PanelRankingScript Ranking;
	public PanelBadgesScript Badges;
	public PanelPushNotificationScript PushNotifications;
	public PanelRequestVoucherScript RequestVoucher;
	public PanelPromoCodeScript PromoCode;
	public PanelPopUpNotificationScript Notifications;

	void BuildProfile()
	{
		PanelDashboard = Go(PanelHome, "PanelDashboard");
		Add<UIWidget>(PanelDashboard);
		// The script is added before any of its fields are assigned, and every later line writes
		// into this instance.
		Dashboard = Add<PanelDashBoardScript>(PanelDashboard);
		Dashboard.panelAnchorButton = Add<PanelAnchorButtonScript>(PanelDashboard);
		Dashboard.panelPopUpOverlay = Overlay;
		Dashboard.adsActivePanelsManager = AdsPanels;
		Dashboard.tabletCheck = TabletCheck;
		// The existing dashboard button is wired by method name, so the string has to match a
		// method on PanelDashBoardScript.
		OnClick(ButtonDashboard, Dashboard, "TogglePopUp");
		DashboardStack = Child<PanelStack>(PanelDashboard, "DashboardStack");
		DashboardStack.tableCheckScript = Add<TabletCheckScript>(DashboardStack.gameObject);
		Dashboard.panelStackDashboard = DashboardStack;
		// This StackPanel call passes false, unlike the call in DashboardPanel. Its result is the
		// single root for both layouts.
		GameObject menu = StackPanel(DashboardStack.gameObject, "DashboardMenu", false);
		DashboardStack.rootGameObject = DashboardStack.rootGameObjectTablet = menu;
		Dashboard.tdollars = Label(menu, "LabelTDollars");
		Dashboard.points = Label(menu, "LabelPoints");
		Dashboard.cash = Label(menu, "LabelCash");
		// The w-prefixed fields alias the same two labels, so whatever Dashboard writes through
		// either pair lands on the same UILabel.
		Dashboard.wDollars = Dashboard.tdollars;
		Dashboard.wPoints = Dashboard.points;
		// Each menu button gets a target, a handler name, and then a section and key for its
		// caption, the same pair that Word takes below.
		Button(menu, "ButtonProfile", Dashboard, "DoClickProfile", "pageDashboard", "profile");
		Button(menu, "ButtonRanking", Dashboard, "DoClickRanking", "pageDashboard", "ranking");
		Button(menu, "ButtonBadges", Dashboard, "DoClickBadges", "pageDashboard", "badges");
		Dashboard.btVoucher = Button(menu, "ButtonVoucher", Dashboard, "DoClickVoucher", "pageDashboard", "voucher");
		Button(menu, "ButtonInstantWin", Dashboard, "DoClickInstantWin", "pageDashboard", "instant_win");
		Button(menu, "ButtonSettings", Dashboard, "DoClickSetting", "pageDashboard", "settings");
		UIButton notifications = Button(menu, "ButtonNotifications", Dashboard, "DoClickButtonPushNotification", "pageDashboard", "notifications");
		// The notifications button carries a cockade child with its own label, so Dashboard can
		// show a count on the button.
		Dashboard.cockadePushNotification = Child<CockadePushNotificationScript>(notifications.gameObject, "Cockade");
		Dashboard.cockadePushNotification.lblCockadePushNotification = Label(Dashboard.cockadePushNotification.gameObject, "Label");
		// Hidden (no collider, transparent) until the T-dollars label is tapped four times.
		Dashboard.btRedeemCode = Button(menu, "ButtonRedeemCode", Dashboard, "DoClickRedeemCode", "pageDashboard", "redeem_code").gameObject;
		Dashboard.btRedeemCode.GetComponent<BoxCollider2D>().enabled = false;
		Dashboard.btRedeemCode.GetComponent<UISprite>().alpha = 0f;
		// A UIButton wired to SetBtActiveRedeemCode makes the label tappable, and the
		// BoxCollider2D is what lets NGUI register the tap.
		OnClick(Add<UIButton>(Dashboard.tdollars.gameObject), Dashboard, "SetBtActiveRedeemCode");
		Add<BoxCollider2D>(Dashboard.tdollars.gameObject);
		// Every back button in this file uses the "login"/"back" caption.
		Button(menu, "ButtonBack", Dashboard, "DoClickButtonBack", "login", "back");

		// DashboardPanel gives the profile its push button onto DashboardStack. Dashboard reaches
		// the profile through panelProfile, set at the end of this block.
		Profile = Add<PanelProfileScript>(DashboardPanel("PanelProfile"));
		Profile.panelPopUpOverlay = Overlay;
		Profile.panelCloud = Clouds.gameObject;
		Profile.tabletCheck = TabletCheck;
		// PopulateProfile runs each time animIn starts, so the name and tours-completed labels are
		// refilled on every opening rather than once.
		Listen(PanelAnchor.FindByName(Profile.gameObject, "animIn").animationStart, Profile, "PopulateProfile");
		Profile.inputNameSurname = Label(Profile.gameObject, "NameSurname");
		Profile.inputToursCompleted = Label(Profile.gameObject, "ToursCompleted");
		Button(Profile.gameObject, "ButtonBack", Profile, "TogglePanel", "login", "back");
		// ProfileToggle parents this pop-up under PanelDashboard, not under the profile panel, and
		// gives it its own anchor button.
		PanelChangePasswordScript password = Add<PanelChangePasswordScript>(ProfileToggle("PanelChangePassword"));
		password.panelPopUpOverlay = Overlay;
		password.oldPassword = Input(password.gameObject, "InputOldPassword", "pageProfile", "old_password");
		password.newPassword = Input(password.gameObject, "InputNewPassword", "pageProfile", "new_password");
		password.repeatNewPassword = Input(password.gameObject, "InputRepeatPassword", "pageProfile", "repeat_password");
		// When the script raises invalidInputModifyPassword, PlayAnimationInvalid runs on an
		// InvalidInput that sits on the same pop-up object.
		Listen(password.invalidInputModifyPassword, Add<InvalidInput>(password.gameObject), "PlayAnimationInvalid");
		Shake(password.gameObject);
		Button(password.gameObject, "ButtonSave", password, "DoClickModifyPassword", "pageProfile", "save");
		password.buttonBackModifyPassword = Button(password.gameObject, "ButtonBack", password, "TogglePopUp", "login", "back");
		Profile.panelChangePassword = password.gameObject;
		// The profile's button targets the password pop-up's script, not Profile, so toggling is
		// handled by the pop-up itself.
		Profile.BtChangePassword = Button(Profile.gameObject, "ButtonChangePassword", password, "TogglePopUp", "pageProfile", "change_password");
		PanelChangePersonalInfoScript info = Add<PanelChangePersonalInfoScript>(ProfileToggle("PanelChangePersonalInfo"));
		info.panelPopUpOverlay = Overlay;
		info.tabletCheck = TabletCheck;
		// These captions reuse the registration page's keys, so the fields are labelled the same
		// as at sign-up.
		info.nameUser = Input(info.gameObject, "InputName", "pageRegistration", "name");
		info.surname = Input(info.gameObject, "InputSurname", "pageRegistration", "surname");
		info.iBirthDate = Input(info.gameObject, "InputBirthDate", "pageRegistration", "birthDate");
		info.city = Input(info.gameObject, "InputCity", "pageRegistration", "city");
		info.username = Input(info.gameObject, "InputUsername", "pageRegistration", "username");
		info.email = Input(info.gameObject, "InputEmail", "pageRegistration", "email");
		info.spSelectedMan = Child<UISprite>(Button(info.gameObject, "ButtonMan", info, "SetGenderMan", "pageProfile", "man").gameObject, "Selected");
		info.spSelectedWoman = Child<UISprite>(Button(info.gameObject, "ButtonWoman", info, "SetGenderWoman", "pageProfile", "woman").gameObject, "Selected");
		// Both gender marks get the same sprite name. Which of them shows is left to SetGenderMan
		// and SetGenderWoman.
		info.spSelectedMan.spriteName = info.spSelectedWoman.spriteName = "selected";
		Listen(info.invalidInputModifyProfile, Add<InvalidInput>(info.gameObject), "PlayAnimationInvalid");
		Shake(info.gameObject);
		Button(info.gameObject, "ButtonSave", info, "DoClickChangePersonalInfo", "pageProfile", "save");
		info.buttonBackChangePersonalInfo = Button(info.gameObject, "ButtonBack", info, "TogglePopUp", "login", "back");
		// This listener uses the anchor on the pop-up's own object (the one ProfileToggle made),
		// not a child animIn. The fields are refilled each time the pop-up starts animating.
		Listen(info.GetComponent<PanelAnchor>().animationStart, info, "PopulatePanelChangePersonalInfo");
		Profile.panelChangePersonalInfo = info.gameObject;
		Button(Profile.gameObject, "ButtonChangePersonalInfo", info, "TogglePopUp", "pageProfile", "change_info");
		Dashboard.panelProfile = Profile;

		Ranking = Add<PanelRankingScript>(DashboardPanel("PanelRanking"));
		Ranking.panelPopUpOverlay = Overlay;
		Ranking.grid = Child<UIGrid>(Ranking.gameObject, "Grid");
		// The tab buttons get no caption arguments. Their labels are made separately through Word
		// so that Ranking can keep each tab's UILabel.
		Ranking.buttonRankingDaily = Button(Ranking.gameObject, "ButtonDaily", Ranking, "SetRankingDaily");
		Ranking.labelRankingDaily = Word(Label(Ranking.buttonRankingDaily.gameObject, "Label"), "pageRanking", "daily").GetComponent<UILabel>();
		Ranking.buttonRankingWeekly = Button(Ranking.gameObject, "ButtonWeekly", Ranking, "SetRankingWeekly");
		Ranking.labelRankingWeekly = Word(Label(Ranking.buttonRankingWeekly.gameObject, "Label"), "pageRanking", "weekly").GetComponent<UILabel>();
		Ranking.buttonRankingMonthly = Button(Ranking.gameObject, "ButtonMonthly", Ranking, "SetRankingMonthly");
		Ranking.labelRankingMonthly = Word(Label(Ranking.buttonRankingMonthly.gameObject, "Label"), "pageRanking", "monthly").GetComponent<UILabel>();
		// RankingRow runs once, and the daily, weekly and monthly lists all share that one row
		// template.
		Ranking.itemRankingDaily = Ranking.itemRankingWeekly = Ranking.itemRankingMonthly = RankingRow();
		Button(Ranking.gameObject, "ButtonBack", Ranking, "TogglePanel", "login", "back");
		// The daily tab opens with the panel; leaving it forgets the tab so the next visit rebuilds.
		Listen(PanelAnchor.FindByName(Ranking.gameObject, "animIn").animationStart, Ranking, "SetRankingDaily");
		Listen(PanelAnchor.FindByName(Ranking.gameObject, "animIn").animationReverseComplete, Ranking, "CleanMemory");
		Dashboard.panelRankingScript = Ranking;

		Badges = Add<PanelBadgesScript>(DashboardPanel("PanelBadges"));
		Badges.panelPopUpOverlay = Overlay;
		Badges.scrollView = Child<UIScrollView>(Badges.gameObject, "ScrollView");
		Badges.grid = Child<UIGrid>(Badges.scrollView.gameObject, "Grid");
		Badges.buttonBadgeTour = Button(Badges.gameObject, "ButtonTour", Badges, "GetUserBadgesTour");
		Badges.labelBadgesTours = Word(Label(Badges.buttonBadgeTour.gameObject, "Label"), "pageBadge", "tour").GetComponent<UILabel>();
		Badges.buttonBadgeExperience = Button(Badges.gameObject, "ButtonExperience", Badges, "GetUserBadgesExperience");
		Badges.labelBadgesExperience = Word(Label(Badges.buttonBadgeExperience.gameObject, "Label"), "pageBadge", "experience").GetComponent<UILabel>();
		Badges.buttonBadgeCup = Button(Badges.gameObject, "ButtonCup", Badges, "GetUserBadgesCup");
		Badges.labelBadgesCup = Word(Label(Badges.buttonBadgeCup.gameObject, "Label"), "pageBadge", "cup").GetComponent<UILabel>();
		// One template serves all five badge kinds, so a change in BadgeItem changes every badge
		// row.
		Badges.badgeTour = Badges.badgeExperience = Badges.badgeCupGold = Badges.badgeCupSilver = Badges.badgeCupBronze = BadgeItem();
		Button(Badges.gameObject, "ButtonBack", Badges, "TogglePanel", "login", "back");
		// Unlike Ranking and the push list, nothing here is loaded when animIn starts; the list is
		// filled only by the three tab handlers.
		Listen(PanelAnchor.FindByName(Badges.gameObject, "animIn").animationReverseComplete, Badges, "ClearMemory");
		Dashboard.panelBadgeScript = Badges;

		PushNotifications = Add<PanelPushNotificationScript>(DashboardPanel("PanelPushNotification"));
		PushNotifications.panelPopUpOverlay = Overlay;
		PushNotifications.scrollView = Child<UIScrollView>(PushNotifications.gameObject, "ScrollView");
		PushNotifications.grid = Child<UIGrid>(PushNotifications.scrollView.gameObject, "Grid");
		// The select-all toggle is wired to SelectAllPushNotification, and each item's own toggle
		// goes to SetIsSelect in PushItem.
		PushNotifications.toggleSelectAll = Toggle(PushNotifications.gameObject, "ToggleSelectAll", PushNotifications, "SelectAllPushNotification");
		Button(PushNotifications.gameObject, "ButtonDelete", PushNotifications, "DeleteMessage", "push_notification", "delete");
		Button(PushNotifications.gameObject, "ButtonBack", PushNotifications, "TogglePanel", "login", "back");
		// The list is repopulated on every opening, from the item template assigned just below.
		Listen(PanelAnchor.FindByName(PushNotifications.gameObject, "animIn").animationStart, PushNotifications, "PopulateListPushNotification");
		PushNotifications.itemPushNotification = PushItem();
		Dashboard.panelPushNotification = PushNotifications;

		// This panel is a toggle panel straight under UIRoot, not a stack panel. Its script keeps
		// references to both Home and PanelDashboard.
		PanelAnchor anchor = TogglePanel(UIRoot, "PanelRequestVoucher");
		PanelRequestVoucher = anchor.gameObject;
		RequestVoucher = Add<PanelRequestVoucherScript>(PanelRequestVoucher);
		// The anchor button points back at this panel's own anchor.
		Add<PanelAnchorButtonScript>(PanelRequestVoucher).panelAnchorPopup = anchor;
		RequestVoucher.panelHome = Home;
		RequestVoucher.panelDashboard = PanelDashboard;
		RequestVoucher.panelPopUpOverlay = Overlay;
		RequestVoucher.scrollView = Child<UIScrollView>(PanelRequestVoucher, "ScrollView");
		RequestVoucher.grid = Child<UIGrid>(RequestVoucher.scrollView.gameObject, "Grid");
		// UICenterOnChild is the NGUI component that, after a drag, brings the nearest child of
		// the grid to the centre.
		Add<UICenterOnChild>(RequestVoucher.grid.gameObject);
		RequestVoucher.btSend = Button(PanelRequestVoucher, "ButtonSend", RequestVoucher, "OnClickSendRequest", "login", "send");
		Button(PanelRequestVoucher, "ButtonBack", RequestVoucher, "TogglePoUp", "login", "back");
		CoverListeners(anchor, RequestVoucher);
		// A carousel: a drag moves the vouchers and the nearest one comes to the centre.
		RequestVoucher.grid.cellWidth = 300;
		ItemVoucherScript voucher = Child<ItemVoucherScript>(Prefabs, "ItemVoucher");
		// The widget width of 300 matches the grid's cellWidth of 300, so each voucher fills one
		// cell. The two values have to change together.
		Add<UIWidget>(voucher.gameObject).width = 300;
		Add<BoxCollider2D>(voucher.gameObject);
		// UIDragScrollView passes drags on an item to its scroll view. The collider added just
		// above is what lets the item receive the drag.
		Add<UIDragScrollView>(voucher.gameObject);
		voucher.lblCountVoucher = Label(voucher.gameObject, "Value");
		Word(Label(voucher.gameObject, "Currency"), "pageDashboard", "cash");
		RequestVoucher.itemVoucherPrefab = voucher.gameObject;
		// The empty-list template is a single label showing the "no_voucher" caption.
		RequestVoucher.itemNoVoucherPrefab = Word(Label(Prefabs, "ItemNoVoucher"), "pageDashboard", "no_voucher").gameObject;
		Dashboard.panelRequestVoucher = RequestVoucher;

		anchor = TogglePanel(UIRoot, "PanelPromoCode");
		PanelPromoCode = anchor.gameObject;
		PromoCode = Add<PanelPromoCodeScript>(PanelPromoCode);
		PromoCode.panelAnchorButton = Add<PanelAnchorButtonScript>(PanelPromoCode);
		PromoCode.panelAnchorButton.panelAnchorPopup = anchor;
		PromoCode.panelHome = Home;
		PromoCode.panelDashboard = PanelDashboard;
		PromoCode.panelPopUpOverlay = Overlay;
		PromoCode.inputPromoCode = Input(PanelPromoCode, "InputPromoCode", "pageRegistration", "promoCode");
		// The assignment inside the argument creates the InvalidInputPromo event, stores it on
		// PromoCode and subscribes to it in one step. Here the animation and Shake are on the
		// input field only, not on the whole panel.
		Listen(PromoCode.invalidInputPromo = new InvalidInputPromo(), Add<InvalidInput>(PromoCode.inputPromoCode.gameObject), "PlayAnimationInvalid");
		Shake(PromoCode.inputPromoCode.gameObject);
		Button(PanelPromoCode, "ButtonSend", PromoCode, "SendRedeemCode", "login", "send");
		Button(PanelPromoCode, "ButtonBack", PromoCode, "TogglePopUp", "login", "back");
		CoverListeners(anchor, PromoCode);
		// The input's starting colour is copied before any edit, and every change then calls
		// SetDefaultColor, so that method always has the original colour to go back to.
		PromoCode.defaultColor = PromoCode.inputPromoCode.defaultColor;
		PromoCode.inputPromoCode.onChange.Add(new EventDelegate(PromoCode, "SetDefaultColor"));
		Dashboard.panelPromoCode = PromoCode;

		anchor = TogglePanel(UIRoot, "PanelNotifications");
		Notifications = Add<PanelPopUpNotificationScript>(anchor.gameObject);
		Add<PanelAnchorButtonScript>(anchor.gameObject).panelAnchorPopup = anchor;
		// The pop-up holds the dashboard script, home, tours and tutorial, so an item it shows can
		// lead to any of them.
		Notifications.panelDashboard = Dashboard;
		Notifications.panelHome = PanelHome;
		Notifications.platformToursPanel = PanelTours;
		Notifications.panelTutorial = PanelTutorial;
		Notifications.scrollView = Child<UIScrollView>(anchor.gameObject, "ScrollView");
		Notifications.grid = Child<UIGrid>(Notifications.scrollView.gameObject, "Grid");
		Notifications.itemLevel = NotificationItem("ItemLevel");
		// Only the level item gets a fixed title caption. The badge item's text comes from its
		// other labels at run time.
		Word(Label(Notifications.itemLevel, "Title"), "push_notification", "level");
		Notifications.itemBadgeExperience = NotificationItem("ItemBadgeExperience");
		// A tap on the new-notifications item opens the dashboard's list.
		Notifications.itemListPushNotification = NotificationItem("ItemListPushNotification");
		// This item gets both a UIButton and a BoxCollider2D, since without the collider NGUI
		// would not deliver the tap.
		OnClick(Add<UIButton>(Notifications.itemListPushNotification), Notifications, "OpenPanelNotifications");
		Add<BoxCollider2D>(Notifications.itemListPushNotification);
		// The plain push item and the list item are the same object, so both fields reach one
		// template.
		Notifications.itemPushNotification = Notifications.itemListPushNotification;

		// Setting, InstantWin, PanelInfoInstantWin and PanelInstantWin are not set in this file.
		// The closure reads them when Later runs, not when BuildProfile does.
		Later.Add(() =>
		{
			Dashboard.panelSetting = Setting;
			Dashboard.panelInstantWin = InstantWin;
			Dashboard.panelInfoInstantWin = PanelInfoInstantWin;
			Notifications.panelInstantWin = PanelInstantWin;
			// The dashboard's own anchor comes after its panels' (settings too): they start, and hide, before it hides
			// the dashboard, so a panel pushed as the dashboard first opens (from the new-notifications item) is not
			// turned back by its own first start.
			PanelAnchor dashboard = ToggleAnchor(PanelDashboard);
			Dashboard.panelAnchorButton.panelAnchorPopup = dashboard;
			// PopulateDashBoard runs on every start of the dashboard's anchor, so the balances are
			// refilled each time it opens.
			Listen(dashboard.animationStart, Dashboard, "PopulateDashBoard");
		});
	}

	/// <summary>A panel of the dashboard's stack, pushed and popped by its own PanelStackButtonScript.</summary>
	GameObject DashboardPanel(string name)
	{
		// Each panel lives under DashboardStack, and its own PanelStackButtonScript pushes that
		// same panel onto the stack.
		GameObject panel = StackPanel(DashboardStack.gameObject, name);
		PanelStackButtonScript push = Add<PanelStackButtonScript>(panel);
		push.panelStack = DashboardStack;
		push.gameObjectToAdd = panel;
		// The menu turns every dashboard button off on a click; they come back as the panel comes in.
		Listen(PanelAnchor.FindByName(panel, "animIn").animationStart, Dashboard, "TurnOnButton");
		return panel;
	}

	/// <summary>A panel over the profile toggled by its own anchor (PanelAnchorButtonScript).</summary>
	GameObject ProfileToggle(string name)
	{
		// The parent is PanelDashboard, so these pop-ups sit alongside the stack rather than
		// inside it.
		PanelAnchor anchor = TogglePanel(PanelDashboard, name);
		Add<PanelAnchorButtonScript>(anchor.gameObject).panelAnchorPopup = anchor;
		return anchor.gameObject;
	}

	/// <summary>The anchor events of a panel that covers the dashboard or home (voucher, promo code).</summary>
	static void CoverListeners(PanelAnchor anchor, MonoBehaviour panel)
	{
		// Both the forward start and the reverse start call AnimationStart, so the panel runs the
		// same setup whether it opens or closes. Only the two completions have separate handlers.
		Listen(anchor.animationStart, panel, "AnimationStart");
		Listen(anchor.animationStartReverse, panel, "AnimationStart");
		Listen(anchor.animationComplete, panel, "AnimationComplete");
		Listen(anchor.animationReverseComplete, panel, "AnimationReverseComplete");
	}

	/// <summary>An item of the achievement pop-up: level, badge or new notifications.</summary>
	GameObject NotificationItem(string name)
	{
		// Every kind of item gets all four fields (message, level, icon, bonus), whichever ones it
		// actually shows.
		PushNotificationScript item = Child<PushNotificationScript>(Prefabs, name);
		Add<UIWidget>(item.gameObject);
		// This is called only after Notifications has been assigned above, so the back-reference
		// is never null.
		item.panelPopUpNotification = Notifications;
		item.lblMessage = Label(item.gameObject, "Message");
		item.lblNumberLevel = Label(item.gameObject, "Level");
		item.imageLoadingTextureBadge = Icon(item.gameObject, "Icon");
		item.lblBadgePointsCredits = Label(item.gameObject, "Bonus");
		return item.gameObject;
	}

	/// <summary>
	/// The ranking row template lives under Prefabs. Its cup and my-position sprites get their
	/// sprite names here, and the script decides which of them to show.
	/// </summary>
	GameObject RankingRow()
	{
		PopulateBoxRankingScript row = Child<PopulateBoxRankingScript>(Prefabs, "ItemRanking");
		Add<UIWidget>(row.gameObject);
		row.lblUsername = Label(row.gameObject, "Username");
		row.lblNumberTourCompleted = Label(row.gameObject, "ToursCompleted");
		row.lblPoint = Label(row.gameObject, "Points");
		row.lblCupPosition = Label(row.gameObject, "CupPosition");
		row.lblPosition = Label(row.gameObject, "Position");
		row.spCup = Child<UISprite>(row.gameObject, "Cup").gameObject;
		row.spCup.GetComponent<UISprite>().spriteName = "cup";
		row.boxMyPosition = Child<UISprite>(row.gameObject, "MyPosition").gameObject;
		row.boxMyPosition.GetComponent<UISprite>().spriteName = "my_position";
		return row.gameObject;
	}

	GameObject BadgeItem()
	{
		PopulateBadgeScript badge = Child<PopulateBadgeScript>(Prefabs, "ItemBadge");
		Add<UIWidget>(badge.gameObject);
		badge.imageLoading = Icon(badge.gameObject, "Icon");
		// The texture field is the UITexture on the icon object itself, so it changes together
		// with imageLoading.
		badge.texture = badge.imageLoading.GetComponent<UITexture>();
		badge.lblTitleBadge = Label(badge.gameObject, "Title");
		badge.lblCockadeCount = Label(badge.gameObject, "Count");
		return badge.gameObject;
	}

	GameObject PushItem()
	{
		// This is the row template for the push-notification list, with a per-row toggle and a
		// "new" cockade.
		PopulatePushNotificationScript item = Child<PopulatePushNotificationScript>(Prefabs, "ItemPushNotification");
		Add<UIWidget>(item.gameObject);
		item.lblTitle = Label(item.gameObject, "Title");
		item.lblMessage = Label(item.gameObject, "Message");
		item.toggle = Toggle(item.gameObject, "Toggle", item, "SetIsSelect");
		item.cockadeNew = Child<UISprite>(item.gameObject, "New").gameObject;
		item.cockadeNew.GetComponent<UISprite>().spriteName = "new";
		// NGUI's toggle reports its starting state (unchecked) through onChange at Start; the stand-in does not.
		item.isSelect = false;
		return item.gameObject;
	}
}
