// Stand-in for the ad plug-in: there are no ads here. Hiding the banner is all the scene asks.
public static class AdmobMIRETRA
{
    public static bool bannerShown;

    public static void _hideBanner()
    {
        bannerShown = false;
    }
}
