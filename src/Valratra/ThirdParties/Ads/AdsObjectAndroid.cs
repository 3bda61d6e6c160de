/*
 * Adapts the Google Mobile Ads Unity API to AdsObject. Each Fetch method builds or reuses an SDK
 * ad object, subscribes handlers that turn SDK events into AdsDelegate calls tagged with an ad
 * type, and starts a load. The Show methods display whatever the matching field holds.
 * InitWithAppId must run first, because every handler reads the delegate field when its event
 * fires.
 */
using UnityEngine;

namespace Valratra.ThirdParties.Ads
{
    public class AdsObjectAndroid : AdsObject
    {
        /// <summary>
        /// Stays null until the first FetchBannerAd, so ShowBannerWithZoneId and Hide do nothing
        /// before then.
        /// </summary>
        private GoogleMobileAds.Api.BannerView bannerView;
        /// <summary>
        /// Interstitial and video fetches share this field. A fetch of either destroys the ad the
        /// other loaded, and both readiness checks and both Show methods act on whichever was
        /// fetched last.
        /// </summary>
        private GoogleMobileAds.Api.InterstitialAd interstitial;
        /// <summary>
        /// Holds the SDK's shared rewarded-video instance rather than an object of its own.
        /// </summary>
        private GoogleMobileAds.Api.RewardBasedVideoAd rewardBasedVideo;

        private AdsDelegate adsDelegate;

        public void InitWithAppId(string appId, AdsDelegate delegateObject)
        {
            adsDelegate = delegateObject;
            GoogleMobileAds.Api.MobileAds.Initialize(appId);
        }

        public void ShowBannerWithZoneId(string zoneId)
        {
            // The banner is loaded here and not in FetchBannerAd, so OnAdsLoaded for BANNER only
            // follows a show call. Each call sends a fresh request.
            if (bannerView != null)
            {
                bannerView.LoadAd(CreateAdRequest());
                bannerView.Show();
            }
        }

        public void ShowInterstitialWithZoneId(string zoneId)
        {
            // The null-conditional makes a show before any fetch a no-op; the zone id is not used.
            interstitial?.Show();
        }

        public void ShowVideoInterstitialWithZoneId(string zoneId)
        {
            interstitial?.Show();
        }

        public void ShowVideoRewardedWithZoneId(string zoneId)
        {
            rewardBasedVideo?.Show();
        }

        public void FetchBannerAd(string bannerAdUnit)
        {
            if (bannerView != null)
            {
                // Destroying the old view first leaves one banner at a time, and its handlers go
                // with it, so the new view gets a fresh set.
                bannerView.Destroy();
            }

            bannerView = new GoogleMobileAds.Api.BannerView(bannerAdUnit, GoogleMobileAds.Api.AdSize.SmartBanner, GoogleMobileAds.Api.AdPosition.Bottom);

            bannerView.OnAdLoaded += (object sender, System.EventArgs args) =>
            {
                adsDelegate.OnAdsLoaded(Ads.AdTypes.BANNER);
            };

            bannerView.OnAdFailedToLoad += (object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args) =>
            {
                adsDelegate.OnError(args.Message, Ads.AdTypes.BANNER, string.Empty);
            };

            // For banners the opening event is reported as a click, while interstitials and
            // rewarded ads report it as a show.
            bannerView.OnAdOpening += (object sender, System.EventArgs args) =>
            {
                adsDelegate.OnClick(Ads.AdTypes.BANNER, "Admob", string.Empty);
            };

            bannerView.OnAdClosed += (object sender, System.EventArgs args) =>
            {
                adsDelegate.OnClose(Ads.AdTypes.BANNER, "Admob", string.Empty);
            };
        }

        public void FetchInterstitialAd(string intersitialAdUnit)
        {
            if (interstitial != null)
            {
                interstitial.Destroy();
            }

            interstitial = new GoogleMobileAds.Api.InterstitialAd(intersitialAdUnit);

            interstitial.OnAdLoaded += (object sender, System.EventArgs args) =>
            {
                adsDelegate.OnAdsLoaded(Ads.AdTypes.INTERSTITIAL);
            };

            interstitial.OnAdFailedToLoad += (object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args) =>
            {
                adsDelegate.OnError(args.Message, Ads.AdTypes.INTERSTITIAL, string.Empty);
            };

            interstitial.OnAdOpening += (object sender, System.EventArgs args) =>
            {
                adsDelegate.OnShow(Ads.AdTypes.INTERSTITIAL, "Admob", string.Empty);
            };

            interstitial.OnAdClosed += (object sender, System.EventArgs args) =>
            {
                adsDelegate.OnClose(Ads.AdTypes.INTERSTITIAL, "Admob", string.Empty);
            };

            interstitial.OnAdLeavingApplication += (object sender, System.EventArgs args) =>
            {
                adsDelegate.OnClick(Ads.AdTypes.INTERSTITIAL, "Admob", string.Empty);
            };

            // Handlers are attached before the load starts, so the load and failure events reach
            // the delegate.
            interstitial.LoadAd(CreateAdRequest());
        }

        public void FetchVideoAd(string intersitialAdUnit)
        {
            if (interstitial != null)
            {
                interstitial.Destroy();
            }

            interstitial = new GoogleMobileAds.Api.InterstitialAd(intersitialAdUnit);

            interstitial.OnAdLoaded += (object sender, System.EventArgs args) =>
            {
                adsDelegate.OnAdsLoaded(Ads.AdTypes.VIDEOINTERSTITIAL);
            };

            interstitial.OnAdFailedToLoad += (object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args) =>
            {
                adsDelegate.OnError(args.Message, Ads.AdTypes.VIDEOINTERSTITIAL, string.Empty);
            };

            interstitial.OnAdOpening += (object sender, System.EventArgs args) =>
            {
                adsDelegate.OnShow(Ads.AdTypes.VIDEOINTERSTITIAL, "Admob", string.Empty);
            };

            interstitial.OnAdClosed += (object sender, System.EventArgs args) =>
            {
                adsDelegate.OnClose(Ads.AdTypes.VIDEOINTERSTITIAL, "Admob", string.Empty);
            };

            interstitial.OnAdLeavingApplication += (object sender, System.EventArgs args) =>
            {
                adsDelegate.OnClick(Ads.AdTypes.VIDEOINTERSTITIAL, "Admob", string.Empty);
            };

            interstitial.LoadAd(CreateAdRequest());
        }

        public void FetchRewardedVideoAd(string rewardedAdUnit)
        {
            // This instance outlives each call, so handlers added by an earlier fetch are still
            // attached.
            rewardBasedVideo = GoogleMobileAds.Api.RewardBasedVideoAd.Instance;

            // Each handler is removed before it is added, which keeps one subscription per event.
            // Without this, a second fetch would deliver every callback twice and a third fetch
            // three times. The removal only matches because these are named methods; a new lambda
            // would not.
            rewardBasedVideo.OnAdLoaded -= OnRewardedAdLoaded;
            rewardBasedVideo.OnAdFailedToLoad -= OnRewardedAdFailedToLoad;
            rewardBasedVideo.OnAdOpening -= OnRewardedAdOpening;
            rewardBasedVideo.OnAdClosed -= OnRewardedAdClosed;
            rewardBasedVideo.OnAdRewarded -= OnRewardedAdRewarded;
            rewardBasedVideo.OnAdLeavingApplication -= OnRewardedAdLeavingApplication;

            rewardBasedVideo.OnAdLoaded += OnRewardedAdLoaded;
            rewardBasedVideo.OnAdFailedToLoad += OnRewardedAdFailedToLoad;
            rewardBasedVideo.OnAdOpening += OnRewardedAdOpening;
            rewardBasedVideo.OnAdClosed += OnRewardedAdClosed;
            rewardBasedVideo.OnAdRewarded += OnRewardedAdRewarded;
            rewardBasedVideo.OnAdLeavingApplication += OnRewardedAdLeavingApplication;

            rewardBasedVideo.LoadAd(CreateAdRequest(), rewardedAdUnit);
        }

        public bool IsBannerReady()
        {
            // Returns true whether or not a banner was ever fetched or loaded.
            return true;
        }

        public bool IsInterstitialReady()
        {
            return interstitial != null && interstitial.IsLoaded();
        }

        public bool IsVideoReady()
        {
            return interstitial != null && interstitial.IsLoaded();
        }

        public bool IsRewardedVideoReady()
        {
            return rewardBasedVideo != null && rewardBasedVideo.IsLoaded();
        }

        public void SetLogging(bool status)
        {

        }

        public void InitTest(string appId)
        {

        }

        public void Hide()
        {
            // The banner is hidden but not destroyed, so a later ShowBannerWithZoneId reloads and
            // shows the same view.
            if (bannerView != null)
            {
                bannerView.Hide();
            }
        }

        private GoogleMobileAds.Api.AdRequest CreateAdRequest()
        {
            // A new request with no extra settings is built for each load.
            return new GoogleMobileAds.Api.AdRequest.Builder().Build();
        }

        private void OnRewardedAdLoaded(object sender, System.EventArgs args)
        {
            adsDelegate.OnAdsLoaded(Ads.AdTypes.VIDEOREWARDED);
        }

        private void OnRewardedAdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
        {
            adsDelegate.OnError(args.Message, Ads.AdTypes.VIDEOREWARDED, string.Empty);
        }

        private void OnRewardedAdOpening(object sender, System.EventArgs args)
        {
            adsDelegate.OnShow(Ads.AdTypes.VIDEOREWARDED, "Admob", string.Empty);
        }

        private void OnRewardedAdClosed(object sender, System.EventArgs args)
        {
            adsDelegate.OnClose(Ads.AdTypes.VIDEOREWARDED, "Admob", string.Empty);
        }

        /// <summary>
        /// The reward's amount and type are not passed on; the delegate only learns that a reward
        /// happened.
        /// </summary>
        private void OnRewardedAdRewarded(object sender, GoogleMobileAds.Api.Reward args)
        {
            adsDelegate.OnReward(Ads.AdTypes.VIDEOREWARDED, "Admob", string.Empty);
        }

        private void OnRewardedAdLeavingApplication(object sender, System.EventArgs args)
        {
            adsDelegate.OnClick(Ads.AdTypes.VIDEOREWARDED, "Admob", string.Empty);
        }
    }
}
