/*
 * Serializable key paired with string values, printed as key then comma-joined values, e.g. key
 * "a", values {"x","y"} gives "a:x,y".
 */
using UnityEngine;

[System.Serializable]
public struct PanelParam
{
    public string key;
    public string[] value;

    public override string ToString()
    {
        return key + ":" + string.Join(",", value);
    }
    public override bool Equals(object obj)
    {
        // Equality here tests a string argument against key.
        return ((string)obj).Equals(key);
    }
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
