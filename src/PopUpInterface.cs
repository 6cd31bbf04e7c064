/// <summary>
/// What every pop-up script offers; PopUpManagerScript opens and closes them through TogglePopup.
/// </summary>
public interface PopUpInterface
{
    void TogglePopup();
    void DoClosePopUp();
    void ResetAnchorToDefaultPopUp();
}
