/// <summary>
/// Error code values used by the client itself.
/// </summary>
public static class ErrorCode
{
    /// <summary>
    /// No error code yet.
    /// </summary>
    public const int FAKE_INT_NEG_ONE = -1;
}
