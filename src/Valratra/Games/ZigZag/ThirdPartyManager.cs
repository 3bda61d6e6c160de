/*
 * Coordinates the ads, game services and in-app components on the same object. Awake caches the
 * three components and initializes them the first time remote settings finish loading, so the ad
 * ids come from remote settings. Game start, reset and end hide, refetch and show ads, and each
 * new high score is pushed to the leaderboard. CheckInitialization fires the static
 * OnThirdPartiesLoaded event once both ads and game services report ready. The Escape key, which
 * is the Android back button, opens an exit dialog.
 */
using System;

using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;

using Valratra.DesignPatterns;

namespace Valratra.Games.ZigZag {
    [RequireComponent( typeof( ThirdPartyInApps ) )]
    [RequireComponent( typeof( ThirdPartyAds ) )]
    [RequireComponent( typeof( ThirdPartyGameServices ) )]

    public class ThirdPartyManager : SingletonMonobehaviour<ThirdPartyManager> {
        ThirdPartyAds _ads;
        public ThirdPartyAds Ads { get { return _ads; } }

        ThirdPartyGameServices _gameServices;
        public ThirdPartyGameServices GameServices { get { return _gameServices; } }

        ThirdPartyInApps _inApps;
        public ThirdPartyInApps InApps { get { return _inApps; } }

        private int _gamesPlayed;
        private bool _inGameplay;
        public bool InGameplay { get { return _inGameplay; } }

        private bool _thirdPartiesLoaded;
        private bool _remoteSettingsLoaded;

        public bool ThirdPartiesLoaded { get { return _thirdPartiesLoaded; } }

        public delegate void OnHighScoreLoaded( int score );
        /// <summary>
        /// The static callbacks start as empty lambdas, so they can be invoked without a null check
        /// when nothing has subscribed.
        /// </summary>
        public static OnHighScoreLoaded OnHighScoreLoadedCallback = ( int a ) => { };

        public delegate void OnRewardedFinised( bool isSuccess );
        public static OnRewardedFinised OnRewardedFinishedCallback = ( bool a ) => { };
        public static Action OnThirdPartiesLoaded = () => { };

        protected override void Awake() {
            base.Awake();

            _ads = GetComponent<ThirdPartyAds>();
            _inApps = GetComponent<ThirdPartyInApps>();
            _gameServices = GetComponent<ThirdPartyGameServices>();

            RemoteSettings.Completed +=
                delegate( bool wasUpdatedFromServer, bool settingsChanged, int serverResponse ) {
                    // The flag limits initialization to the first Completed event, whatever its
                    // arguments report.
                    if( !_remoteSettingsLoaded ) {
                        _inApps.Init();
                        _ads.Init();
                        _gameServices.Init();

                        _remoteSettingsLoaded = true;
                    }
                };
        }

        void Start() {
            GameManager.OnStartGame += OnStartGame;
            GameManager.OnResetGame += OnResetGame;
            GameManager.OnEndGame += OnEndGame;

            ScoreManager.OnHighScoreChange += _gameServices.PushScoreToLeaderboard;
        }

        void Update() {
            if( Input.GetKeyDown( KeyCode.Escape ) ) {
                ShowExitDialog();
            }
        }

        public void CheckInitialization() {
            // This runs at most once. After the event fires, the flag stops repeat calls from the
            // ads and game services callbacks from firing it again.
            if( _ads.IsInitializated && _gameServices.IsInitializated && !_thirdPartiesLoaded ) {
                OnThirdPartiesLoaded();
                _thirdPartiesLoaded = true;
            }
        }

        private void OnStartGame() {
            _ads.HideBanner();
            _ads.FetchBannerAd();
            _ads.FetchRewardedVideoAd();
            _ads.FetchIntersitial();

            // While this is true, OnAdsLoaded treats each load as initialization instead of
            // auto-showing an interstitial.
            _inGameplay = true;
        }

        private void OnResetGame() {
            _gamesPlayed++;
            // Counts resets and shows an interstitial on every GamesPerInterstitial-th reset. With
            // a setting of 3, resets 3, 6 and 9 each show one.
            if( _gamesPlayed >= Game.Ads.GamesPerInterstitial ) {
                _ads.ShowIntersitial();
                _gamesPlayed = 0;
            }
        }

        private void OnEndGame() {
            _ads.ShowBanner();

            _inGameplay = false;
        }

        #region DialogCBs
        public void ShowExitDialog() {
            Valratra.ThirdParties.UI.DialogManager.Instance.SetLabel( "yes", "NO!", "close" );
            Valratra.ThirdParties.UI.DialogManager.Instance.ShowSelectDialog( "Are you sure you want to exit the game?", OnExitDialog );
        }

        private void OnExitDialog( bool result ) {
            if( result ) {
                Application.Quit();
            }
        }
        #endregion
    }
}
