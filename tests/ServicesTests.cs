/*
 * Checks saved progress, game services and ads by running the player through Session in fresh load
 * contexts, so each run starts with new static state, as a new process would. Tests that span two
 * runs create a data folder in the default context and pass it to each Isolation.Run, so only what
 * the game wrote there carries over. Single-run tests call Isolation.Isolated, which reruns the
 * same method in a fresh context, so their bodies run only there. Assertions read printed output,
 * screen text and the game's singletons.
 */
using GooglePlayGames;
using UnityEngine;
using Valratra.Games.ZigZag;
using Valratra.ThirdParties.Ads;
using static Tests.Session;

namespace Tests
{
    /// <summary>Progress, services at start-up, ad units, platforms and test scenes.</summary>
    public class ServicesTests
    {
        [Fact]
        public void ProgressSurvivesARestartEncrypted()
        {
            // Only the default context drives the two runs; inside a fresh context this method
            // does nothing.
            if (Isolation.Inside) return;
            string data = Directory.CreateTempSubdirectory("zigzag").FullName;
            Isolation.Run(this, nameof(FirstRun), data);
            // The save written by the first run must not hold the field name Gems as plain text.
            Assert.DoesNotContain("Gems", File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")));
            Isolation.Run(this, nameof(SecondRun), data);
        }

        private void FirstRun(string data)
        {
            var game = Session.On(data);
            game.Do("wait 1", "click ClaimGems", "click Settings", "click Sound", "click Back");
            // Set after the claim, so the claimed gems are overwritten and the second run can
            // expect exact sums.
            SaveDataManager.Instance.Gems = 500;
            SaveDataManager.Instance.NoAdsBought = true;
            game.Crash();
            // After the crash, the hero to the right is bought: 500 gems become 400 in the second
            // run, so it cost 100.
            game.Do("click Menu", "wait 0.5", "click Shop", "wait 0.5", "click Right", "click Buy");
        }

        private void SecondRun(string data)
        {
            var game = Session.On(data);
            // No interstitial opens at start-up because NoAdsBought was saved as true.
            Assert.DoesNotContain("opening", game.Do("wait 1"));
            Assert.True(SaveDataManager.Instance.HighestScore > 0);
            Assert.Equal(400, SaveDataManager.Instance.Gems);
            Assert.Equal(1, SaveDataManager.Instance.CurrentHero);
            Assert.Equal(new List<bool> { true, true, false }, SaveDataManager.Instance.BoughtHeroes);
            Assert.True(SaveDataManager.Instance.AudioMuted);
            Assert.True(SaveDataManager.Instance.NoAdsBought);
            Assert.Equal(1, SaveDataManager.Instance.DailyGemsCurrentTier);
            Assert.Contains("DailyTime: 23:59", game.Screen);
            Assert.True(Find("Ninja").activeSelf);
        }

        [Fact]
        public void GameServicesSignInReportTheBestAndKeepItAcrossAReinstall()
        {
            if (Isolation.Inside) return;
            string data = Saved(new SaveData { HighestScore = 900 });
            Isolation.Run(this, nameof(StartsSignedInWithTheBest), data);
            // Deleting the save file acts as the reinstall; the second run must still report a
            // best of 900, so that score is kept somewhere other than this file.
            File.Delete(Path.Combine(data, "PlayerPrefs.json"));
            Isolation.Run(this, nameof(StartsSignedInWithTheBest), data);
        }

        private void StartsSignedInWithTheBest(string data)
        {
            string output = Session.On(data).Do("wait 1");
            // The signed-out state is printed first, and sign-in follows on the very next line.
            Assert.Contains("Play Games: signed out\nPlay Games: signed in", output);
            Assert.Equal(900, SaveDataManager.Instance.HighestScore);
        }

        [Fact]
        public void AdUnitsRotateOnFailedLoadsAndRestartOnClose()
        {
            // Outside a fresh context this reruns the method there and returns true; inside it
            // returns false and the body below runs.
            if (Isolation.Isolated(this)) return;
            string settings = Path.GetTempFileName();
            File.WriteAllText(settings, "{\"interstitial-0\": \"int-A\", \"interstitial-1\": \"int-B\", \"banner-0\": \"ban-A\", \"banner-1\": \"ban-B\", \"rewarded-1\": \"rew-B\"}");
            // With --no-fill, the units ban-A and int-B always fail to load.
            var game = new Session("--remote-settings", settings, "--no-fill", "ban-A,int-B");
            Assert.Contains("RewardBasedVideoAd rewarded-Android loaded", game.Do("wait 1"));
            ThirdPartyAds.Instance.ShowBanner();
            Assert.Contains("BannerView ban-A failed to load", game.Do("wait 0.1"));
            Assert.Contains("InterstitialAd int-A loaded", game.Do("click Start", "wait 0.1"));
            ThirdPartyAds.Instance.ShowBanner();
            // After ban-A failed, the next banner request moved on to ban-B.
            Assert.Contains("BannerView ban-B loaded", game.Do("wait 0.1"));
            // A forced interstitial error moves from int-A to int-B, which fails; no int-A appears
            // in the output, so the rotation does not wrap straight back to the first unit.
            ThirdPartyAds.Instance.OnError("no fill", Ads.AdTypes.INTERSTITIAL, "");
            string output = game.Do("wait 0.1");
            Assert.Contains("InterstitialAd int-B failed to load", output);
            Assert.DoesNotContain("int-A", output);
            // Closing an interstitial restarts the rotation, so the next banner fetch asks ban-A
            // again and fails again.
            ThirdPartyAds.Instance.OnClose(Ads.AdTypes.INTERSTITIAL, "Admob", "");
            ThirdPartyAds.Instance.FetchBannerAd();
            ThirdPartyAds.Instance.ShowBanner();
            Assert.Contains("BannerView ban-A failed to load", game.Do("wait 0.1"));
        }

        [Theory]
        [InlineData("IPhonePlayer", "IOS", true)]
        [InlineData("LinuxEditor", "Default", false)]
        public void EveryPlatformReachesTheMainMenuWithItsOwnIds(string platform, string ids, bool sdk)
        {
            // The theory's arguments are passed on, so the fresh run gets the same case.
            if (Isolation.Isolated(this, new object[] { platform, ids, sdk })) return;
            var game = new Session("--platform", platform);
            game.Do("wait 1", "click Leaderboard");
            // Holds all output of the run, not only what the last Do printed, so start-up messages
            // count too.
            string output = Isolation.Output;
            Assert.Contains("[PanelMainMenu]", game.Screen);
            // With sdk false, as on LinuxEditor, neither message is printed, yet the leaderboard
            // id is still taken from the platform.
            Assert.Equal(sdk, output.Contains($"Ads: initialised app-{ids}"));
            Assert.Equal(sdk, output.Contains($"Leaderboards: leaderboard-{ids} 0"));
            Assert.Equal($"leaderboard-{ids}", Game.GameServices.LeaderboardHash);
        }

        [Fact]
        public void TestAdsSceneShowsEachAdType()
        {
            if (Isolation.Isolated(this)) return;
            // Called before Session starts the player, so these calls must work with no scene
            // loaded.
            Ads.HideBanner();
            Ads.InitTest("test");
            var game = new Session("TestAds");
            Assert.False(Ads.isInterstitialReady() || Ads.isRewardedVideoReady());
            // Empty zones are passed as game code would pass them; a logged exception would fail
            // the test in Isolation.Run.
            game.Do(() => { Ads.ShowBannerWithZone(""); Ads.ShowInterstitialWithZone(""); Ads.ShowVideoRewardedWithZone(""); });
            game.Do("wait 0.1", "click ShowBanner", "wait 0.1");
            Assert.Contains("Ads: initialised YOUR_ADMOB_APP_ID", Isolation.Output);
            Assert.Contains("BannerView  loaded", Isolation.Output);
            Assert.Contains("BannerView  hidden", game.Do("click HideBanner"));
            Assert.Contains("BannerView  shown", game.Do(() => Ads.ShowBannerWithZone("")));
            string output = game.Do("click ShowInterstitial", "wait 0.1");
            Assert.Contains("InterstitialAd  opening", output);
            Assert.Contains("InterstitialAd  closed", output);
            Assert.Contains("RewardBasedVideoAd  rewarded", game.Do("click ShowRewarded", "wait 0.1"));
            game.Do("click GameServices");
            Assert.Contains("buttons: Authenticate", game.Screen);
            game.Do("click Ads", "click InApps");
            Assert.Equal("---", game.Screen);
        }

        [Fact]
        public void TestScenesRunOnAPlatformWithNoServices()
        {
            if (Isolation.Isolated(this)) return;
            // Every button is pressed on LinuxPlayer, yet nothing may become ready or signed in.
            var game = new Session("TestAds", "--platform", "LinuxPlayer");
            game.Do("click ShowBanner", "click ShowInterstitial", "wait 0.1", "click GameServices", "click Authenticate");
            Assert.False(Ads.isBannerReady() || Valratra.ThirdParties.GameServices.GameServices.IsAuthenticated());
        }

        [Fact]
        public void TestGameServicesSceneSignsInAndShowsTheUI()
        {
            if (Isolation.Isolated(this)) return;
            var game = new Session("TestGameServices");
            game.Do("wait 0.1", "click Authenticate");
            Assert.True(PlayGamesPlatform.Instance.IsAuthenticated());
            Assert.Contains("Achievements: ", game.Do("click Achievements"));
            Assert.Contains("Leaderboard YOUR_LEADERBOARD_ID: 0", game.Do("click Leaderboard"));
            game.Do("click SignOut");
            Assert.False(PlayGamesPlatform.Instance.IsAuthenticated());
            // After sign-out, the leaderboard button reports that nobody is signed in instead of
            // showing scores.
            Assert.Contains("Nobody is signed in", game.Do("click Leaderboard"));
            game.Do("click Ads");
            Assert.Contains("buttons: ShowBanner", game.Screen);
        }
    
        [Fact]
        public void CallsWithNoCallerInTheGameReachTheServices()
        {
            if (Isolation.Isolated(this)) return;
            var game = Ready();
            // Called straight from the test; the output shows that each call reached the services,
            // using the Android ids.
            Assert.Contains("Achievement achievement-Android-1: 100%", game.Do(() => ThirdPartyGameServices.Instance.UnlockScoreAchievemnt(1)));
            Assert.Contains("Leaderboards: leaderboard-Android 0", game.Do(() => Valratra.ThirdParties.GameServices.GameServices.ShowAllLeaderboardsUI()));
            int loaded = -1;
            ThirdPartyManager.OnHighScoreLoadedCallback += score => loaded = score;
            Valratra.ThirdParties.GameServices.GameServices.GetScore("leaderboard-Android");
            // loaded starts at -1, so 0 here shows the callback ran before GetScore returned.
            Assert.Equal(0, loaded);
            Ads.InitTest("test");
            Ads.SetLogging(true);
            Assert.True(Ads.isBannerReady());
            Assert.True(Ads.isRewardedVideoReady());
            // The fetch finishes in a later frame: it is not ready right after the call, but after
            // waiting 0.1 s it is loaded as an interstitial with unit video.
            Ads.FetchVideoAd("video");
            Assert.False(Ads.isVideoReady());
            Assert.Contains("InterstitialAd video loaded", game.Do("wait 0.1"));
            Assert.True(Ads.isInterstitialReady() && Ads.isVideoReady());
            Assert.Contains("InterstitialAd video opening", game.Do(() => Ads.ShowVideoInterstitialWithZone("")));
            // A closed video is not taken for a closed interstitial, which would fetch one again.
            Assert.DoesNotContain("InterstitialAd", game.Do("wait 0.1"));
        }
    }
}
