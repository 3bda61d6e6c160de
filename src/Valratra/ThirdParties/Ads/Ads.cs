/*
 * Provides a static facade over one lazily created Ads instance, which holds the platform
 * AdsObject chosen by AdsFactory. Each public static method checks the instance and forwards to a
 * private instance method. That method passes the call to the AdsObject only when one exists.
 * Readiness queries report false when either the instance or the AdsObject is missing. Only Init
 * creates the platform object, so fetches and shows made before it go nowhere.
 */
using UnityEngine;

namespace Valratra.ThirdParties.Ads {
    /// <summary>
    /// Static wrapper around a platform AdsObject. Most calls do nothing or return false until Init
    /// creates the platform object, and on a platform that has none.
    /// </summary>
    public class Ads {
        public enum AdTypes {
            BANNER,
            INTERSTITIAL,
            /// <summary>
            /// These are the kinds passed to AdsDelegate callbacks. VIDEOINTERSTITIAL has its own
            /// show, fetch and readiness calls below.
            /// </summary>
            VIDEOINTERSTITIAL,
            VIDEOREWARDED
        }

        /// <summary>
        /// Created by Init, InitTest or HideBanner. The other static calls return early while it is
        /// null.
        /// </summary>
        private static Ads instance;

        /// <summary>
        /// Null until InitWithAppId runs, and it stays null on platforms where AdsFactory returns
        /// none.
        /// </summary>
        AdsObject ads;
        /// <summary>
        /// HideBanner resets this to zero.
        /// </summary>
        public static Vector2 bannerSize = Vector2.zero;

        public static Ads Instance {
            get {
                return instance;
            }
        }

        /// <summary>
        /// Only the first call that makes the platform object takes effect. Later calls keep its app id
        /// and delegate.
        /// </summary>
        public static void Init( string appId, AdsDelegate delegateObject ) {
            if( instance == null ) {
                instance = new Ads();
            }

            instance.InitWithAppId( appId, delegateObject );
        }

        public static void ShowBannerWithZone(string extra) {
            // Show calls made before Init do nothing and are not kept for later.
            if( instance == null )
                return;

            instance.ShowBanner(extra);
        }

        public static void ShowInterstitialWithZone( string extra ) {
            if( instance == null )
                return;
        
            instance.ShowInterstitial( extra );
        }

        public static void ShowVideoInterstitialWithZone( string extra ) {
            if( instance == null )
                return;
        
            instance.ShowVideo( extra );
        }

        public static void ShowVideoRewardedWithZone( string extra ) {
            if( instance == null )
                return;
        
            instance.ShowVideoRewarded( extra );
        }

        public static void FetchBannerAd( string adUnit ) {
            // Fetches made before Init are dropped as well, along with their ad unit id.
            if( instance == null )
                return;

            instance.FetchBannerAdMediation( adUnit );
        }

        public static void FetchInterstitialAd( string adUnit ) {
            if( instance == null )
                return;

            instance.FetchInterstitialAdMediation( adUnit );
        }

        public static void FetchVideoAd( string adUnit ) {
            if( instance == null )
                return;

            instance.FetchVideoAdMediation( adUnit );
        }

        public static void FetchRewardedVideoAd( string adUnit ) {
            if( instance == null )
                return;

            instance.FetchRewardedVideoAdMediation( adUnit );
        }

        public static bool isBannerReady() {
            // Returns false both before Init and when the platform has no ads object.
            if( instance == null ) {
                return false;
            }

            return instance.isBannerReadyMediation();
        }

        public static bool isInterstitialReady() {
            if( instance == null ) {
                return false;
            }

            return instance.isInterstitialReadyMediation();
        }

        public static bool isVideoReady() {
            if( instance == null ) {
                return false;
            }

            return instance.isVideoReadyMediation();
        }

        public static bool isRewardedVideoReady() {
            if( instance == null ) {
                return false;
            }

            return instance.isRewardedVideoReadyMediation();
        }

        /// <summary>
        /// Logging changes made before Init are dropped, not applied later.
        /// </summary>
        public static void SetLogging( bool status ) {
            if( instance == null )
                return;

            instance.SetLoggingStatus( status );
        }

        /// <summary>
        /// Unlike Init, this creates the instance if needed and runs the test setup on every call once
        /// Init has made the platform object.
        /// </summary>
        public static void InitTest( string appId ) {
            if( instance == null ) {
                instance = new Ads();
            }

            instance.Test( appId );
        }

        public static void HideBanner() {
            // Unlike the other calls, hiding creates the instance when it is missing. It also
            // zeroes bannerSize even when there is no platform object to hide yet.
            if( instance == null ) {
                instance = new Ads();
            }

            bannerSize = Vector2.zero;
            instance.Hide();
        }

        void InitWithAppId( string appId, AdsDelegate delegateObject ) {
            if( ads == null ) {
                ads = AdsFactory.InitAdsObject();

                // A null result from AdsFactory leaves ads null, so the next Init call asks the
                // factory again.
                ads?.InitWithAppId( appId, delegateObject );
            }
        }

        void ShowBanner( string extra ) {
            // Each forwarder below passes its argument unchanged to the matching AdsObject call
            // when one exists.
            ads?.ShowBannerWithZoneId( extra );
        }

        void ShowInterstitial( string extra ) {
            ads?.ShowInterstitialWithZoneId( extra );
        }

        void ShowVideo( string extra ) {
            ads?.ShowVideoInterstitialWithZoneId( extra );
        }

        void ShowVideoRewarded( string extra ) {
            ads?.ShowVideoRewardedWithZoneId( extra );
        }

        void Hide() {
            ads?.Hide();
        }

        void FetchBannerAdMediation( string adUnit ) {
            ads?.FetchBannerAd( adUnit );
        }

        void FetchInterstitialAdMediation( string adUnit ) {
            ads?.FetchInterstitialAd( adUnit );
        }

        void FetchVideoAdMediation( string adUnit ) {
            ads?.FetchVideoAd( adUnit );
        }

        void FetchRewardedVideoAdMediation( string adUnit ) {
            ads?.FetchRewardedVideoAd( adUnit );
        }

        bool isBannerReadyMediation() {
            // Short-circuits to false when there is no platform object.
            return ads != null && ads.IsBannerReady();
        }

        bool isInterstitialReadyMediation() {
            return ads != null && ads.IsInterstitialReady();
        }

        bool isVideoReadyMediation() {
            return ads != null && ads.IsVideoReady();
        }

        bool isRewardedVideoReadyMediation() {
            return ads != null && ads.IsRewardedVideoReady();
        }

        void SetLoggingStatus( bool status ) {
            ads?.SetLogging( status );
        }

        void Test( string appID ) {
            ads?.InitTest( appID );
        }
    }
}
