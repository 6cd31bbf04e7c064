using System;

/// <summary>
/// Ad placement: "{view}_{type}" names the place (e.g. HOME_BANNER), adsEngineId the engine and its settings.
/// </summary>
[Serializable]
public class Banner
{
    public string view;
    public string type;
    public AdsEngine adsEngineId;

    public Banner()
    {

    }
}
