/*
 * Drives the ad network for the game. Init reads up to three remote ad unit ids per ad type,
 * falling back to a built-in id, starts the Ads wrapper with this object as its delegate, and
 * fetches one unit of each type. Each type keeps an index into its id list: an error advances that
 * index and fetches the next id, and a close resets all indexes to the first id. Delegate
 * callbacks mark this component initialized and queue ThirdPartyManager.CheckInitialization on the
 * main thread until the manager reports all third parties loaded. The No Ads purchase suppresses
 * interstitials and banners but not rewarded videos.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SocialPlatforms;

using Valratra.DesignPatterns;
using Valratra.ThirdParties.Ads;
using Valratra.ThirdParties.UI;

namespace Valratra.Games.ZigZag {
    public class ThirdPartyAds : SingletonMonobehaviour<ThirdPartyAds>, AdsDelegate {
        /// <summary>
        /// Position in each id list of the unit being fetched. OnError pushes it forward, and the
        /// Fetch methods wrap it back to zero once it passes the end.
        /// </summary>
        private int _interstitialIndex;
        private int _bannerIndex;
        private int _rewardedIndex;

        /// <summary>
        /// Remote setting name prefixes. GetAllHashesForKey appends 0, 1 and 2 to these to read
        /// keys such as interstitial-0.
        /// </summary>
        private string _interstitialKey = "interstitial-";
        private string _bannerKey = "banner-";
        private string _rewardedKey = "rewarded-";

        private int _maxFacadeAdsUnits = 3;

        private List<string> _interstitialHashes;
        private List<string> _bannerHashes;
        private List<string> _rewardedHashes;

        /// <summary>
        /// Set when OnAdsLoaded auto-shows an interstitial outside gameplay, so that automatic show
        /// happens at most once.
        /// </summary>
        private bool _firstAd = false;

        private bool _isInitializated;
        public bool IsInitializated { get { return _isInitializated; } }

        public void Init() {
            // This must run before the fetches below, because they index into the lists it fills.
            GetRemoteHashes();

            Ads.Init( Game.Ads.Admob.AdsHash, this );

            FetchIntersitial();
            FetchBannerAd();
            FetchRewardedVideoAd();
        }

        public void ShowIntersitial() {
            if( SingletonMonobehaviour<SaveDataManager>.Instance.NoAdsBought )
                return;

            Ads.ShowInterstitialWithZone( string.Empty );
        }

        public void FetchIntersitial() {
            // GetAllHashesForKey returns one to three ids, so after this wrap index 0 always
            // exists.
            if( _interstitialIndex >= _interstitialHashes.Count ) {
                _interstitialIndex = 0;
            }

            Ads.FetchInterstitialAd( _interstitialHashes[ _interstitialIndex ] );
        }

        public void FetchBannerAd() {
            if( _bannerIndex >= _bannerHashes.Count ) {
                _bannerIndex = 0;
            }

            Ads.FetchBannerAd( _bannerHashes[ _bannerIndex ] );
        }

        public void FetchRewardedVideoAd() {
            if( _rewardedIndex >= _rewardedHashes.Count ) {
                _rewardedIndex = 0;
            }

            Ads.FetchRewardedVideoAd( _rewardedHashes[ _rewardedIndex ] );
        }

        public bool ShouldShowRewardButton() {
            // Returns true for roughly half of the calls, decided at random on each call.
            if( UnityEngine.Random.Range( 0f, 1f ) > 0.5f )
                return true;

            return false;
        }

        public void ShowRewarded() {
            Ads.ShowVideoRewardedWithZone( string.Empty );
        }

        public void ShowBanner() {
            if( SingletonMonobehaviour<SaveDataManager>.Instance.NoAdsBought )
                return;

            Ads.ShowBannerWithZone( string.Empty );
        }

        public void HideBanner() {
            Ads.HideBanner();
        }

        #region AdsDelegateCBs
        public void OnAdsLoaded( Ads.AdTypes adType ) {
            // Outside gameplay, with no automatic ad shown yet and No Ads not bought, the first
            // interstitial that loads is shown at once, and loads of other types in that state
            // change nothing. In every other case a load counts as initialization.
            if( !ThirdPartyManager.Instance.InGameplay && !_firstAd && !SingletonMonobehaviour<SaveDataManager>.Instance.NoAdsBought ) {
                if( adType == Ads.AdTypes.INTERSTITIAL ) {
                    // This path leaves _isInitializated unset. OnClose sets it when this ad is
                    // dismissed.
                    _firstAd = true;
                    Ads.ShowInterstitialWithZone( string.Empty );
                }
            } else {
                _isInitializated = true;

                if( !ThirdPartyManager.Instance.ThirdPartiesLoaded ) {
                    // The manager call is queued on the main thread dispatcher. Once the manager
                    // reports loaded, no further checks are queued.
                    UnityMainThreadDispatcher.Instance().Enqueue( () => { ThirdPartyManager.Instance.CheckInitialization(); } );
                }
            }
        }

        public void OnError( string description, Ads.AdTypes adType, string zoneId ) {
            if( adType == Ads.AdTypes.VIDEOREWARDED ) {
                // A failed rewarded video reports false to the game's reward listener right away,
                // before the next id is tried.
                UnityMainThreadDispatcher.Instance().Enqueue( () => { Games.ZigZag.ThirdPartyManager.OnRewardedFinishedCallback( false ); } );
            }

            // Only the failed type moves on to its next id.
            if( adType == Ads.AdTypes.INTERSTITIAL ) {
                // With ids [a, b]: an error on a moves the index to 1 and fetches b. An error on b
                // moves it to 2, which stops the retries and resets the index to 0 for the next
                // fetch.
                _interstitialIndex++;
                if( _interstitialIndex < _interstitialHashes.Count ) {
                    FetchIntersitial();
                } else {
                    // Only running out of interstitial ids counts as initialized. Banner and
                    // rewarded failures never set this flag.
                    _isInitializated = true;
                    _interstitialIndex = 0;
                }
            } else if( adType == Ads.AdTypes.BANNER ) {
                _bannerIndex++;
                if( _bannerIndex < _bannerHashes.Count ) {
                    FetchBannerAd();
                } else {
                    _bannerIndex = 0;
                }
            } else if( adType == Ads.AdTypes.VIDEOREWARDED ) {
                _rewardedIndex++;
                if( _rewardedIndex < _rewardedHashes.Count ) {
                    FetchRewardedVideoAd();
                } else {
                    _rewardedIndex = 0;
                }
            }

            if( !ThirdPartyManager.Instance.ThirdPartiesLoaded ) {
                UnityMainThreadDispatcher.Instance().Enqueue( () => { ThirdPartyManager.Instance.CheckInitialization(); } );
            }
        }

        public void OnClick( Ads.AdTypes adType, string provider, string zoneId ) {

        }

        public void OnClose( Ads.AdTypes adType, string provider, string zoneId ) {
            // Every close restarts all three types at their first id, not only the type that
            // closed.
            _interstitialIndex = 0;
            _bannerIndex = 0;
            _rewardedIndex = 0;

            // Only the closed type is refetched.
            if( adType == Ads.AdTypes.INTERSTITIAL ) {
                FetchIntersitial();
            } else if( adType == Ads.AdTypes.BANNER ) {
                FetchBannerAd();
            } else if( adType == Ads.AdTypes.VIDEOREWARDED ) {
                FetchRewardedVideoAd();
            }

            _isInitializated = true;

            if( !ThirdPartyManager.Instance.ThirdPartiesLoaded ) {
                UnityMainThreadDispatcher.Instance().Enqueue( () => { ThirdPartyManager.Instance.CheckInitialization(); } );
            }
        }

        public void OnShow( Ads.AdTypes adType, string provider, string zoneId ) {

        }

        /// <summary>
        /// Only completed rewarded videos report success to the reward listener. Other ad types are
        /// ignored here.
        /// </summary>
        public void OnReward( Ads.AdTypes adType, string provider, string zoneId ) {
            if( adType == Ads.AdTypes.VIDEOREWARDED ) {
                UnityMainThreadDispatcher.Instance().Enqueue( () => { Games.ZigZag.ThirdPartyManager.OnRewardedFinishedCallback( true ); } );
            }
        }
        #endregion

        private void GetRemoteHashes() {
            _interstitialHashes = GetAllHashesForKey( _interstitialKey, Game.Ads.Admob.InterstitialBaseHash );
            _bannerHashes = GetAllHashesForKey( _bannerKey, Game.Ads.Admob.BannerBaseHash );
            _rewardedHashes = GetAllHashesForKey( _rewardedKey, Game.Ads.Admob.RewardedBaseHash );
        }

        /// <summary>
        /// Reads key0, key1 and so on up to _maxFacadeAdsUnits, and stops at the first empty value.
        /// The default id is used only when key0 is empty. For example, interstitial-0 and
        /// interstitial-1 set with interstitial-2 empty gives two ids, and an empty interstitial-1
        /// drops any interstitial-2.
        /// </summary>
        private List<string> GetAllHashesForKey( string key, string defaultHash ) {
            List<string> all = new List<string>();

            for( int i = 0; i < _maxFacadeAdsUnits; i++ ) {
                string hash = RemoteSettings.GetString( key + i );

                if( hash.Equals( string.Empty ) ) {
                    if( i == 0 ) {
                        all.Add( defaultHash );
                    }
                    break;
                }

                all.Add( hash );
            }

            return all;
        }
    }
}
