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
		PanelAnchor anchor = TogglePanel(UIRoot, "PanelInstantWin");
		PanelInstantWin = anchor.gameObject;
		InstantWin = Add<PanelInstantWinScript>(PanelInstantWin);
		Add<PanelAnchorButtonScript>(PanelInstantWin).panelAnchorPopup = anchor;
		InstantWin.panelHome = Home;
		InstantWin.panelPopUpOverlay = Overlay;
		InstantWin.panelTutorial = PanelTutorial;
		InstantWin.tabletCheck = TabletCheck;
		// The game sets only the field of this label, which then follows it every frame.
		InstantWin.lblError = Word(Label(PanelInstantWin, "Error"), "errors", "error_126");
		InstantWin.lblError.updateMethod = WordSelector.UpdateMethod.Update;
		InstantWin.slotMachineScript = Child<SlotMachineScript>(PanelInstantWin, "SlotMachine");
		SlotMoneyScript money = Child<SlotMoneyScript>(PanelInstantWin, "SlotMoney");
		money.panelInstantWinScript = InstantWin;
		money.adsActivePanelsManager = AdsPanels;
		InstantWin.slotMachineScript.slotMoneyScript = money;
		InstantWin.btSlotMoney = Button(PanelInstantWin, "ButtonSlotMoney", money, "InsertMoneyInSlot").gameObject;
		Button(PanelInstantWin, "ButtonSlotHandle", InstantWin, "OnClickSlotHandle");
		InstantWin.btBack = Button(PanelInstantWin, "ButtonBack", InstantWin, "TogglePopup", "login", "back");

		anchor = TogglePanel(UIRoot, "PanelInfoInstantWin");
		PanelInfoInstantWin = anchor.gameObject;
		InfoInstantWin = Add<PanelInfoInstantWinScript>(PanelInfoInstantWin);
		Add<PanelAnchorButtonScript>(PanelInfoInstantWin).panelAnchorPopup = anchor;
		InfoInstantWin.panelPopUpOverlay = Overlay;
		InfoInstantWin.lblInfoInstantWin = Label(PanelInfoInstantWin, "Info");
		InfoInstantWin.formGrid = Child<UIGrid>(PanelInfoInstantWin, "FormGrid");
		Button(PanelInfoInstantWin, "ButtonConfirm", InfoInstantWin, "OnClickBtConfirm", "popup_begin_play", "confirm");
		InstantWin.panelInfoInstantWin = InfoInstantWin;
		InstantWin.btInfo = Button(PanelInstantWin, "ButtonInfo", InfoInstantWin, "OnClickBtInfo", "instant_win_popup", "info");

		PopupWinInstantWinScript win = Popup<PopupWinInstantWinScript>("PopupWinInstantWin");
		win.lblMessage = Label(win.gameObject, "Message");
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
		InfoInstantWin.popUpConfirmInstantWinScript = confirm;

		Later.Add(() =>
		{
			InstantWin.panelDashboard = PanelDashboard;
			InstantWin.panelRequestVoucher = PanelRequestVoucher;
			win.panelRequestVoucher = RequestVoucher;
		});
	}
}
