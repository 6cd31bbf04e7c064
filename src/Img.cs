using System;

/// <summary>
/// Image reference; the id is what ImageLoading asks the server for.
/// </summary>
[Serializable]
public class Img
{
    public int id;
    public string description;

    public Img()
    {

    }
}
