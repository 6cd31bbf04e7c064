using System;
using UnityEngine;

/// <summary>
/// Tells tablets from phones by the screen's diagonal in inches.
/// </summary>
public class TabletCheckScript : MonoBehaviour
{
    public const float TABLET_MIN_INCHES = 7f;

    /// <summary>
    /// An unknown dpi (0) counts as a phone.
    /// </summary>
    public bool IsTablet()
    {
        if (Screen.dpi <= 0)
        {
            return false;
        }
        double inches = Math.Sqrt((double)Screen.width * Screen.width + (double)Screen.height * Screen.height) / Screen.dpi;
        return inches >= TABLET_MIN_INCHES;
    }
}
