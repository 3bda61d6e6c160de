/*
 * Ads delegate that shows interstitial and rewarded-video ads as soon as they report loaded, and
 * ignores every other event.
 */
using UnityEngine;
using Valratra.ThirdParties.Ads;

public class TestAds : AdsDelegate
{
    public void OnAdsLoaded(Ads.AdTypes adType)
    {
        // Banner and video-interstitial loads match neither branch, so they need an explicit show
        // call.
        if (adType == Ads.AdTypes.INTERSTITIAL)
        {
            Ads.ShowInterstitialWithZone(string.Empty);
        }
        else if (adType == Ads.AdTypes.VIDEOREWARDED)
        {
            Ads.ShowVideoRewardedWithZone(string.Empty);
        }
    }

    public void OnError(string description, Ads.AdTypes type, string zoneId)
    {

    }

    public void OnClick(Ads.AdTypes adType, string provider, string zoneId)
    {

    }

    public void OnClose(Ads.AdTypes adType, string provider, string zoneId)
    {
        
    }

    public void OnShow(Ads.AdTypes adType, string provider, string zoneId)
    {

    }

    public void OnReward(Ads.AdTypes adType, string provider, string zoneId)
    {

    }
}
