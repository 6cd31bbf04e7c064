/// <summary>
/// A button that UIButtonEnabler can switch on and off.
/// </summary>
public interface IUIButtonEnabler
{
    void SetInteractable(bool value);
}
