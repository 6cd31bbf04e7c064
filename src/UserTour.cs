using System;

/// <summary>
/// The user's progress in one tour; lastTourItemId is the item to play next. A struct, so Array.Find
/// gives a default value (idTour 0) instead of null when nothing matches. isInvalid is set by the client only.
/// </summary>
[Serializable]
public struct UserTour
{
    public int idTour;
    public bool completed;
    public bool skipped;
    public int lastTourItemId;
    public int points;
    public int tdollars;
    public bool isInvalid;
}
