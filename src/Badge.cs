using System;

/// <summary>
/// The badge a UserBadge refers to; badgeTypeId.type is e.g. "badge_type.name.tour".
/// </summary>
[Serializable]
public class Badge
{
    public int id;
    public BadgeType badgeTypeId;
    public Descriptions descriptions;
    public Img imageId;
    public int points;
    public int tdollars;

    public Badge()
    {

    }
}
