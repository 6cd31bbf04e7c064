using System;

/// <summary>
/// Per-language text; only Italian and English are sent.
/// </summary>
[Serializable]
public class Descriptions
{
    public string it;
    public string en;

    public Descriptions()
    {

    }
}
