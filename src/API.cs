/// <summary>
/// The game's door to the ads and analytics SDK.
/// </summary>
public static class API
{
    public static void HideBanner() { AdsBase.instance.HideBanner(); }

    public static void ShowBanner() { AdsBase.instance.ShowBanner(); }

    public static void ShowFullWithX1() { AdsBase.instance.ShowFull(); }

    public static void GaLogScene(string screenName) { AdsBase.instance.GaLogScreen(screenName); }

    public static void GaLog(string category, string action) { AdsBase.instance.GaLogEvent(category, action); }
}
