/*
 * AdsObject used in the Unity editor. Nothing is loaded or displayed; interstitial and rewarded
 * calls answer the delegate at once with the event they would lead to, and every readiness check
 * reports false.
 */
namespace Valratra.ThirdParties.Ads
{
    public class AdsObjectEditor : AdsObject
    {
        private AdsDelegate _adsDelegate;

        public void InitWithAppId(string appId, AdsDelegate delegateObject)
        {
            _adsDelegate = delegateObject;
        }

        public void ShowBannerWithZoneId(string zoneId) { }

        public void ShowInterstitialWithZoneId(string zoneId) 
        {
            // Reports a close straight away, as if the ad had been seen and dismissed.
            _adsDelegate.OnClose(Ads.AdTypes.INTERSTITIAL, string.Empty, string.Empty);
        }

        public void ShowVideoInterstitialWithZoneId(string zoneId) { }

        public void ShowVideoRewardedWithZoneId(string zoneId) { }

        public void FetchBannerAd(string adUnit) { }

        public void FetchInterstitialAd(string adUnit) 
        {
            _adsDelegate.OnAdsLoaded(Ads.AdTypes.INTERSTITIAL);
        }

        public void FetchVideoAd(string adUnit) { }

        public void FetchRewardedVideoAd(string adUnit) 
        {
            // Skips loading and showing and grants the reward immediately.
            _adsDelegate.OnReward(Ads.AdTypes.VIDEOREWARDED, string.Empty, string.Empty);
        }

        public bool IsBannerReady()
        {
            // Returns false even after the fetch calls above have reported a load.
            return false;
        }

        public bool IsInterstitialReady()
        {
            return false;
        }

        public bool IsVideoReady()
        {
            return false;
        }

        public bool IsRewardedVideoReady()
        {
            return false;
        }

        public void SetLogging(bool status)
        {

        }

        public void InitTest(string appId)
        {

        }

        public void Hide() { }
    }
}
