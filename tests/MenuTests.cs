/*
 * Drives the game from the main menu into the screens it opens. Ready builds a game, optionally
 * from given save data; game.Do runs click, key, wait and dialog commands and returns their output
 * text; game.Screen shows what is on screen. Stored(game.Data) reads the save file back, so tests
 * check what was written and not only what is held in memory. Store, ad, sign-in and link calls
 * appear as lines in that output.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using Valratra.Games.ZigZag;
using Valratra.ThirdParties.InApps;
using static Tests.Session;

namespace Tests
{
    /// <summary>What the main menu opens.</summary>
    public class MenuTests
    {
        [Fact]
        public void ShopBrowsesBuysAndSelectsHeroes()
        {
            if (Isolation.Isolated(this)) return;
            var game = Ready();
            Assert.DoesNotContain("CanBuy", game.Screen);
            // 120 gems cover the 100 of the cheapest hero, so the shop button gets its CanBuy
            // badge.
            SaveDataManager.Instance.Gems = 120;
            Assert.Contains("CanBuy: !", game.Screen);
            game.Do("click Shop", "wait 1");
            Assert.DoesNotContain("[PanelMainMenu]", game.Screen);
            // Opening the shop turns the player to 90 degrees about y; Back turns it back to 0.
            Assert.Equal(90f, Find<PlayerController>().transform.eulerAngles.y, 1);
            Assert.Contains("HeroName: Runner", game.Screen);
            Assert.Contains("Use: IN USE", game.Screen);
            Assert.Contains("Price: 100", game.Do("click Right"));
            Assert.True(Find("Ninja").activeSelf);
            // Buying the 100-gem hero leaves 120 - 100 = 20 gems, puts that hero in use and saves
            // index 1 as CurrentHero.
            game.Do("click Buy");
            Assert.Equal(20, SaveDataManager.Instance.Gems);
            Assert.Contains("Use: IN USE", game.Screen);
            Assert.Equal(1, Stored(game.Data).CurrentHero);
            // At 20 gems the 250 price shows in red, and Buy only plays the error sound.
            Assert.Contains("Price: 250 (red)", game.Do("click Right"));
            Assert.Contains("♪ Error", game.Do("click Buy"));
            // Right from the last hero wraps to the owned Runner, which is not in use, so it
            // offers USE.
            Assert.Contains("Use: USE", game.Do("click Right"));
            // The output covers both clicks: the first Left wraps to Robot, and the second ends on
            // Ninja, which Back leaves shown as the hero in use.
            Assert.Contains("HeroName: Robot", game.Do("click Left", "click Left"));
            game.Do("click Back", "wait 1");
            Assert.Contains("[PanelMainMenu]", game.Screen);
            Assert.True(Find("Ninja").activeSelf);
            Assert.False(Find("Robot").activeSelf);
            Assert.Equal(0f, Find<PlayerController>().transform.eulerAngles.y, 1);
        }

        [Fact]
        public void OwningEveryHeroUnlocksTheAchievement()
        {
            if (Isolation.Isolated(this)) return;
            // 350 gems pay for the 100 and 250 heroes exactly; only the purchase that completes
            // the list unlocks the achievement, at 100%.
            var game = Ready(new SaveData { Gems = 350, BoughtHeroes = new List<bool> { true, false, false } });
            Assert.DoesNotContain("Achievement achievement", game.Do("click Shop", "wait 0.5", "click Right", "click Buy"));
            Assert.Contains("Achievement achievement-Android-4: 100%", game.Do("click Right", "click Buy"));
            Assert.Equal(new List<bool> { true, true, true }, Stored(game.Data).BoughtHeroes);
            Assert.Equal(2, Stored(game.Data).CurrentHero);
        }

        [Fact]
        public void SettingsMuteOpensTermsAndGoesBack()
        {
            if (Isolation.Isolated(this)) return;
            var game = Ready();
            // Settings opens over the main menu, which stays on screen.
            Assert.Contains("♪ ButtonClick", game.Do("click Settings"));
            Assert.Contains("[PanelMainMenu]", game.Screen);
            Assert.Contains("SoundIcon: SoundOn", game.Screen);
            // Muting silences the toggle's own click and is saved; after Back the shop click is
            // silent too.
            Assert.DoesNotContain("♪", game.Do("click Sound"));
            Assert.Contains("SoundIcon: SoundOff", game.Screen);
            Assert.True(Stored(game.Data).AudioMuted);
            Assert.Contains("Opening URL https://example.com/privacy", game.Do("click Terms"));
            game.Do("click Back", "wait 0.5");
            Assert.DoesNotContain("[PanelSettings]", game.Screen);
            Assert.DoesNotContain("♪", game.Do("click Shop"));
        }

        [Fact]
        public void NoAdsPurchaseChangesNothingUnlessPaid()
        {
            if (Isolation.Isolated(this)) return;
            var game = Ready();
            // In the tests the store declines the purchase, so the no-ads flag stays false.
            Assert.Contains("purchase of com.valratra.zigzag.noads declined", game.Do("click NoAds", "wait 0.1"));
            Assert.False(SaveDataManager.Instance.NoAdsBought);
            // The private static instance of InApps is read by reflection and handed a purchase as
            // if the store had confirmed payment.
            var store = (IStoreListener)typeof(InApps).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            store.ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition("com.valratra.zigzag.noads", ProductType.NonConsumable))));
            Assert.True(Stored(game.Data).NoAdsBought);
            // With no-ads bought, returning to the menu after a crash loads no banner, and three
            // resets, the count that brings an interstitial in the run tests, open none.
            string output = game.Crash() + game.Do("click Menu", "wait 0.5");
            Assert.DoesNotContain("BannerView banner-Android loaded", output);
            for (int i = 0; i < 3; i++) GameManager.Instance.ResetGame();
            Assert.DoesNotContain("opening", game.Do("wait 0.1"));
        }

        [Fact]
        public void LeaderboardAndAchievementsShowWhenSignedInElseSignIn()
        {
            if (Isolation.Isolated(this)) return;
            var game = Ready();
            Assert.Contains("Leaderboard leaderboard-Android: 0", game.Do("click Leaderboard"));
            Assert.Contains("Achievements: ", game.Do("click Achievements"));
            // After sign-out, each button signs in again instead of showing its list, as the
            // authenticated state afterwards shows.
            PlayGamesPlatform.Instance.SignOut();
            Assert.DoesNotContain("Leaderboard leaderboard", game.Do("click Leaderboard"));
            Assert.True(PlayGamesPlatform.Instance.IsAuthenticated());
            PlayGamesPlatform.Instance.SignOut();
            Assert.DoesNotContain("Achievements:", game.Do("click Achievements"));
            Assert.True(PlayGamesPlatform.Instance.IsAuthenticated());
        }

        [Fact]
        public void DailyGemsAreClaimedOncePerTier()
        {
            if (Isolation.Isolated(this)) return;
            var game = Ready();
            // A fresh save offers the first tier of 20 gems.
            Assert.Contains("DailyGems: +20", game.Screen);
            game.Do("click ClaimGems");
            Assert.Equal(20, SaveDataManager.Instance.Gems);
            // Claiming starts a 24-hour wait shown from 23:59:59, moves to tier 1 worth 40, hides
            // the button and saves the claim time as a file time.
            Assert.Contains("DailyReward: +20", game.Screen);
            Assert.Contains("DailyTime: 23:59:59", game.Screen);
            Assert.Contains("NextDailyGems: +40", game.Screen);
            Assert.DoesNotContain("ClaimGems", game.Screen);
            Assert.Equal(1, Stored(game.Data).DailyGemsCurrentTier);
            Assert.InRange(DateTime.Now - DateTime.FromFileTime(Stored(game.Data).DailyGemsLastClaimDate), TimeSpan.Zero, TimeSpan.FromMinutes(1));
        }

        [Theory]
        [InlineData("LOOP", 0)]
        [InlineData("REPEAT_LAST", 2)]
        public void LastTierLoopsOrRepeatsThroughARewardedAd(string mode, int next)
        {
            if (Isolation.Isolated(this, new object[] { mode, next })) return;
            // Tier 2 is the last, worth 60, and the last claim was 25 hours ago, so a claim is
            // due.
            var game = Ready(new SaveData { DailyGemsCurrentTier = 2, DailyGemsLastClaimDate = DateTime.Now.AddHours(-25).ToFileTime() });
            Set(Find<DailyGemsController>(), "_mode", Enum.Parse<DailyGemsController.EnumMode>(mode));
            Assert.Contains("DailyGems: +60", game.Screen);
            // The last tier's claim goes through a rewarded video, whose reward gives the 60 gems.
            Assert.Contains("RewardBasedVideoAd rewarded-Android rewarded", game.Do("click ClaimGems"));
            game.Do("wait 0.1");
            Assert.Equal(60, SaveDataManager.Instance.Gems);
            // LOOP starts over at tier 0; REPEAT_LAST keeps tier 2.
            Assert.Equal(next, Stored(game.Data).DailyGemsCurrentTier);
        }

        [Fact]
        public void EscapeAsksBeforeQuittingAndSaves()
        {
            if (Isolation.Isolated(this)) return;
            var game = Ready();
            // Escape on the menu asks first; answering no does not quit.
            Assert.Contains("Dialog: Are you sure you want to exit the game? [yes] [NO!]", game.Do("key Escape"));
            game.Do("dialog no", "wait 0.1");
            Assert.False(Engine.QuitRequested);
            SaveDataManager.Instance.Gems = 33;
            game.Do("key Escape", "dialog yes");
            Assert.True(Engine.QuitRequested);
            // Answering yes quits after saving, so the 33 gems set just before are in the file.
            Assert.Equal(33, Stored(game.Data).Gems);
        }
    }
}
