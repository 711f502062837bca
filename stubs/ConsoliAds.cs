// A stand-in of the ConsoliAds ad SDK: it shows no ad and prints which one was asked for.
using System;

public class ConsoliAds
{
    public static readonly ConsoliAds Instance = new ConsoliAds();

    public void ShowInterstitial(int sceneIndex) => Console.WriteLine("ad: interstitial " + sceneIndex);
    public void ShowBanner(int sceneIndex) => Console.WriteLine("ad: banner " + sceneIndex);
    public void HideBanner() => Console.WriteLine("ad: banner hidden");
}
