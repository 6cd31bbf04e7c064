/*
 * Serializable record: a Badge reference and its count.
 */
using System;

[Serializable]
public class UserBadge
{
    public Badge badgeId;
    public int count;

    public UserBadge()
    {

    }
}
