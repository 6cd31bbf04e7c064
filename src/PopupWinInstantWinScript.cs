/*
 * Popup for a won instant-win attempt. SetLabelMessage fills the message, TogglePopup alternates
 * between opening and a reset with a closed notice, and OnClickRequestVoucher closes the popup and
 * asks the voucher panel for the contest voucher.
 */
using UnityEngine;

public class PopupWinInstantWinScript : MonoBehaviour, PopUpInterface
{
	public PanelRequestVoucherScript panelRequestVoucher;

	[Header("UI")]
	public UILabel lblMessage;

	private PanelAnchor panelAnchor;

	private bool isOpen;

	private void Awake()
	{
		panelAnchor = base.GetComponent<PanelAnchor>();
	}

	public void SetLabelMessage(Descriptions descriptions)
	{
		// The localized "noMoneyWin" text is used as a format string, and its {0} is replaced by
		// the localized prize description.
		lblMessage.text = string.Format(LanguageLoader.instance.GetWordByPageField("instant_win_popup", "noMoneyWin"), ServiceInput.GetWordByDescriptions(descriptions));
	}

	public void TogglePopup()
	{
		if (!isOpen)
		{
			panelAnchor.AnimateAnchorsToggle();
		}
		else
		{
			ResetAnchorToDefaultPopUp();
			PopUpManagerScript.instance.PopUpIsClosed();
		}
		isOpen = !isOpen;
	}

	public void OnClickRequestVoucher()
	{
		DoClosePopUp();
		// The voucher request is made after the close request, with a null argument.
		panelRequestVoucher.DoGetContestVoucher(null);
	}

	public void DoClosePopUp()
	{
		PopUpManagerScript.instance.ClosePopUp();
	}

	public void ResetAnchorToDefaultPopUp()
	{
		if (panelAnchor != null)
		{
			panelAnchor.ResetToDefault();
			panelAnchor.StartAnchors();
			base.gameObject.SetActive(false);
		}
	}
}
