using UnityEngine;

/// <summary>
/// Sits on the root GameObject named rootGameObjectName and hands a downloaded mascot bundle to
/// every mascot under it, hidden ones included.
/// </summary>
public class AssetBundleMascotteNotifyScript : MonoBehaviour
{
    public static string rootGameObjectName = "UI Root";

    public void Notify(AssetBundle ab)
    {
        foreach (MascotteDefaultScript mascotte in GetComponentsInChildren<MascotteDefaultScript>(true))
        {
            mascotte.SetAssetBundle(ab);
        }
    }
}
