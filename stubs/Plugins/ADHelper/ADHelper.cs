// Stand-in for the ad plug-in: an interstitial is only announced, nothing is paid or shown.
using UnityEngine;

public class ADHelper
{
    public static readonly ADHelper Instance = new ADHelper();

    public void ShowInterstitial()
    {
        if (Host.Print != null)
        {
            Host.Print("ad", "interstitial shown");
        }
    }
}
