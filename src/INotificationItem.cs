/// <summary>
/// Marks the items shown in the notification pop-up.
/// </summary>
public interface INotificationItem
{
}
