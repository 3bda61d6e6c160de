namespace Valratra.ThirdParties.Ads
{
    /// <summary>
    /// One platform's ads SDK, created by AdsFactory.
    /// </summary>
    public interface AdsObject
    {
        void InitWithAppId(string appId, AdsDelegate delegateObject);
        void ShowBannerWithZoneId(string zoneId);
        void ShowInterstitialWithZoneId(string zoneId);
        void ShowVideoInterstitialWithZoneId(string zoneId);
        void ShowVideoRewardedWithZoneId(string zoneId);
        void FetchBannerAd(string adUnit);
        void FetchInterstitialAd(string adUnit);
        void FetchVideoAd(string adUnit);
        void FetchRewardedVideoAd(string adUnit);
        bool IsBannerReady();
        bool IsInterstitialReady();
        bool IsVideoReady();
        bool IsRewardedVideoReady();
        void SetLogging(bool status);
        void InitTest(string appId);
        void Hide();
    }
}
