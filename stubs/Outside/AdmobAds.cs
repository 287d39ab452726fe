// Stand-in for the ad service (AdmobAds): prints what it would show and reaches no network.
using System;
using UnityEngine;

public class AdmobAds : MonoBehaviour
{
    public int InterstitialShown; // interstitials shown, read by the tests
    bool loaded;

    public void RequestInterstitial()
    {
        loaded = true;
        Console.WriteLine("ads: interstitial requested");
    }

    public void ShowInterstitial()
    {
        if (!loaded)
        {
            Console.WriteLine("ads: no interstitial loaded");
            return;
        }
        loaded = false;
        InterstitialShown++;
        Console.WriteLine("ads: interstitial shown");
    }
}
