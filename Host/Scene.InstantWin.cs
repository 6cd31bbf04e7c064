/*
 * Builds the instant-win slot machine panel and its contest form. Tapping the coin raises
 * slotMoneyInsertEvent, which plays the coin's animation and arms the handle after a delay. The
 * handle starts the reels and tells the panel. The machine's status event reaches both coin and
 * handle, and its win and lose events open the matching pop-ups. A swipe script holds coin and
 * handle as a second way to trigger them. The info panel builds its form from row prefabs and asks
 * for confirmation through its own pop-up.
 */
using UnityEngine;

/// <summary>
/// Instant win (jobs 58-61): the slot machine panel, the contest form and info panel, and the
/// win / lose / confirm pop-ups.
/// </summary>
public partial class Scene
{
	public GameObject PanelInstantWin, PanelInfoInstantWin;
	public PanelInstantWinScript InstantWin;
	public PanelInfoInstantWinScript InfoInstantWin;

	void BuildInstantWin()
	{
		// Both panels are toggle panels on UIRoot. Each has a PanelAnchorButtonScript pointing
		// back at its anchor. The anchor variable is reused for the info panel below.
		PanelAnchor anchor = TogglePanel(UIRoot, "PanelInstantWin");
		PanelInstantWin = anchor.gameObject;
		InstantWin = Add<PanelInstantWinScript>(PanelInstantWin);
		Add<PanelAnchorButtonScript>(PanelInstantWin).panelAnchorPopup = anchor;
		InstantWin.panelHome = Home;
		InstantWin.panelPopUpOverlay = Overlay;
		InstantWin.panelTutorial = PanelTutorial;
		InstantWin.tabletCheck = TabletCheck;
		// The coin asks for the slot's interstitial, so the banners load when the slot opens too (not only on a platform).
		Listen(anchor.animationStart, Banner, "GetBanner");
		InstantWin.spBackgroundCenter = Child<UIWidget>(PanelInstantWin, "Background");
		Word(Label(PanelInstantWin, "Title"), "pageDashboard", "instant_win");
		InstantWin.spPoints = Go(PanelInstantWin, "Points");
		Word(Label(InstantWin.spPoints, "Title"), "instant_win_popup", "points");
		InstantWin.lblPoints = Label(InstantWin.spPoints, "Value");
		InstantWin.lblEachGame = Label(PanelInstantWin, "EachGame");
		Word(InstantWin.lblEachGame, "instant_win_popup", "each_game");
		InstantWin.lblCost = Label(InstantWin.lblEachGame.gameObject, "Cost");
		// Shown by the game in place of the points when the user cannot play.
		InstantWin.lblError = Word(Label(PanelInstantWin, "Error"), "errors", "error_126");
		InstantWin.lblError.updateMethod = WordSelector.UpdateMethod.Enable;
		// The error label starts inactive, and its Enable mode picks the error_126 word when it is
		// shown.
		InstantWin.lblError.gameObject.SetActive(false);

		// The machine: three reels that scroll a column of three sprites each.
		SlotMachineScript machine = Child<SlotMachineScript>(PanelInstantWin, "SlotMachine");
		InstantWin.slotMachineScript = machine;
		// The names are added before the reels are built, because each reel copies the list with
		// ToArray. Later changes to machine.spriteNames do not reach the reels.
		machine.spriteNames.AddRange(new[] { "cash", "cherry", "lemon", "bell", "seven" });
		machine.velocity = 1000;
		machine.autostart = false;
		machine.slotItemsScrollView = new PanelSlotItemScrollViewScriptN[3];
		// Three reels, named Reel0 to Reel2. Each is a vertical grid with 100-unit cells and its
		// own copy of the five sprite names.
		for (int i = 0; i < 3; i++)
		{
			PanelSlotItemScrollViewScriptN reel = Child<PanelSlotItemScrollViewScriptN>(machine.gameObject, "Reel" + i);
			reel.autostart = false;
			reel.grid = Child<UIGrid>(reel.gameObject, "Grid");
			reel.grid.arrangement = UIGrid.Arrangement.Vertical;
			reel.grid.cellHeight = 100;
			reel.slotItemSprite = Child<SlotItemSpriteScript>(reel.gameObject, "SlotItem");
			Add<UISprite>(reel.slotItemSprite.gameObject);
			reel.slotItemSprite.spriteNames = machine.spriteNames.ToArray();
			machine.slotItemsScrollView[i] = reel;
		}

		// The coin (tap or swipe it up) and the handle (tap or pull it down), apart on screen.
		SlotMoneyScript money = Child<SlotMoneyScript>(PanelInstantWin, "SlotMoney");
		money.transform.localPosition = new Vector3(-200, -300, 0);
		Add<UISprite>(money.gameObject).spriteName = "coin";
		UIButtonExt moneyButton = Add<UIButtonExt>(money.gameObject);
		OnClick(moneyButton, money, "InsertMoneyInSlot");
		money.panelInstantWinScript = InstantWin;
		money.adsActivePanelsManager = AdsPanels;
		// The coin's "start" tween lasts half a second and is kept as eventStart.
		money.eventStart = Tween(money.gameObject, "start", 0.5f, null, null);
		machine.slotMoneyScript = money;
		InstantWin.btSlotMoney = money.gameObject;

		SlotHandleScript handle = Child<SlotHandleScript>(PanelInstantWin, "SlotHandle");
		handle.transform.localPosition = new Vector3(250, 0, 0);
		Add<UISprite>(handle.gameObject).spriteName = "handle";
		UIButtonExt handleButton = Add<UIButtonExt>(handle.gameObject);
		// The handle has two click handlers: the machine's StartScroll and the panel's
		// OnClickSlotHandle.
		OnClick(handleButton, machine, "StartScroll");
		OnClick(handleButton, InstantWin, "OnClickSlotHandle");
		// With its collider off, the handle cannot be tapped before a coin is in.
		// enableHandleWithDelay, bound to the insert event below, is what arms it.
		handle.GetComponent<BoxCollider2D>().enabled = false;

		Listen(money.slotMoneyInsertEvent, money, "PlayAnim");
		Listen(money.slotMoneyInsertEvent, handle, "enableHandleWithDelay");
		// The status event goes to both coin and handle, so each can react to what the machine is
		// doing.
		Listen(machine.slotMachineStatusEvent, money, "SlotMachineEvent");
		Listen(machine.slotMachineStatusEvent, handle, "SlotMachineEvent");
		Listen(machine.slotMachineWinningEvent, InstantWin, "WinningEventPopup");
		Listen(machine.slotMachineLoseEvent, InstantWin, "LoseEventPopup");

		SwipeInstantWinScript swipe = Add<SwipeInstantWinScript>(PanelInstantWin);
		// A swipe of 100 units counts. The script gets both objects and both buttons, so a swipe
		// can stand in for either tap.
		swipe.distance = 100;
		swipe.slotMoney = money;
		swipe.slotHandle = handle.gameObject;
		swipe.btSlotMoney = moneyButton;
		swipe.btSlotHandle = handleButton;
		swipe.overlay = Overlay;
		money.swipeInstantWin = swipe;
		handle.swipeInstantWin = swipe;

		// Back calls the panel's own TogglePopup, the same method its anchor button uses to open
		// it.
		InstantWin.btBack = Button(PanelInstantWin, "ButtonBack", InstantWin, "TogglePopup", "login", "back");

		// The contest panel: its info text, and the form built from the contest's fields.
		anchor = TogglePanel(UIRoot, "PanelInfoInstantWin");
		PanelInfoInstantWin = anchor.gameObject;
		InfoInstantWin = Add<PanelInfoInstantWinScript>(PanelInfoInstantWin);
		Add<PanelAnchorButtonScript>(PanelInfoInstantWin).panelAnchorPopup = anchor;
		InfoInstantWin.panelPopUpOverlay = Overlay;
		InfoInstantWin.lblInfoInstantWin = Label(PanelInfoInstantWin, "Info");
		InfoInstantWin.formGrid = Child<UIGrid>(PanelInfoInstantWin, "FormGrid");
		InfoInstantWin.formGrid.arrangement = UIGrid.Arrangement.Vertical;
		Shake(InfoInstantWin.formGrid.gameObject);
		// A new InvalidInputForm event is bound to an InvalidInput on the form grid. The Shake
		// added just before sits on that same object.
		Listen(InfoInstantWin.invalidInputForm = new InvalidInputForm(), Add<InvalidInput>(InfoInstantWin.formGrid.gameObject), "PlayAnimationInvalid");
		Button(PanelInfoInstantWin, "ButtonBack", InfoInstantWin, "TogglePopup", "login", "back");
		// Row prefabs: the caption is the row's first label.
		GameObject field = Go(Prefabs, "FormField");
		Label(field, "Hint");
		Add<UISprite>(field);
		Add<BoxCollider2D>(field);
		Add<UIInput>(field).label = Label(field, "Label");
		InfoInstantWin.formField = field;
		// Yes/no fields come from a toggle prefab with its own label, kept apart from the text
		// row.
		GameObject boolField = Toggle(Prefabs, "BoolField").gameObject;
		Label(boolField, "Label");
		InfoInstantWin.boolField = boolField;
		InfoInstantWin.parentBtConfirm = Go(Prefabs, "ParentBtConfirm");
		// The confirm button lives in its own prefab, so the form can place it after its rows.
		Button(InfoInstantWin.parentBtConfirm, "ButtonConfirm", InfoInstantWin, "OnClickBtConfirm", "instant_win_popup", "confirm");
		InstantWin.panelInfoInstantWin = InfoInstantWin;
		// The info button is on the slot panel but calls the info panel's OnClickBtInfo.
		InstantWin.btInfo = Button(PanelInstantWin, "ButtonInfo", InfoInstantWin, "OnClickBtInfo", "instant_win_popup", "info");
		swipe.panelInfoInstantWin = PanelInfoInstantWin;

		PopupWinInstantWinScript win = Popup<PopupWinInstantWinScript>("PopupWinInstantWin");
		win.lblMessage = Label(win.gameObject, "Message");
		// The win pop-up fills its message label at run time and offers a voucher button. The lose
		// pop-up's text is a fixed word.
		Button(win.gameObject, "ButtonVoucher", win, "OnClickRequestVoucher", "instant_win_popup", "voucher");
		Button(win.gameObject, "ButtonClose", win, "DoClosePopUp", "popup", "close");
		PopUps.popupWinInstantWinScript = win;

		PopupLoseInstantWinScript lose = Popup<PopupLoseInstantWinScript>("PopupLoseInstantWin");
		Word(Label(lose.gameObject, "Message"), "instant_win_popup", "lose");
		Button(lose.gameObject, "ButtonClose", lose, "DoClosePopUp", "popup", "close");
		PopUps.popupLoseInstantWinScript = lose;

		PopUpConfirmInstantWinScript confirm = Popup<PopUpConfirmInstantWinScript>("PopupConfirmInstantWin");
		confirm.lblMessage = Label(confirm.gameObject, "Message");
		confirm.panelInfoInstantWin = InfoInstantWin;
		confirm.panelInstantWin = InstantWin;
		Button(confirm.gameObject, "ButtonConfirm", confirm, "OnClickBtConfirm", "popup", "yes");
		Button(confirm.gameObject, "ButtonClose", confirm, "DoClosePopUp", "popup", "no");
		PopUps.popUpConfirmInstantWinScript = confirm;
		// The confirm pop-up is reachable from PopUps and from the info panel, and it holds both
		// panels.
		InfoInstantWin.popUpConfirmInstantWinScript = confirm;

		Later.Add(() =>
		{
			InstantWin.panelDashboard = PanelDashboard;
			InstantWin.panelRequestVoucher = PanelRequestVoucher;
			swipe.panelRequestVoucher = PanelRequestVoucher;
			// The win pop-up gets RequestVoucher, while the panel and the swipe get
			// PanelRequestVoucher.
			win.panelRequestVoucher = RequestVoucher;
		});
	}
}
