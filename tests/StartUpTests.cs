/*
 * A fresh start on an empty data folder shows the splash, reaches the main menu within one second,
 * opens exactly one interstitial on the way, and marks the third parties as loaded.
 */
using UnityEngine;
using Valratra.Games.ZigZag;

namespace Tests
{
    public class StartUpTests
    {
        [Fact]
        public void LoaderOpensTheMainMenuAfterOneInterstitial()
        {
            if (Isolation.Isolated(this)) return;
            var game = new Session();
            Assert.Contains("Splash: Splash", game.Screen);
            string output = game.Do("wait 1");
            Assert.Contains("[PanelMainMenu]", game.Screen);
            Assert.DoesNotContain("Splash", game.Screen);
            Assert.Single(output.Split('\n'), l => l.Contains("InterstitialAd") && l.Contains("opening"));
            Assert.True(ThirdPartyManager.Instance.ThirdPartiesLoaded);
        }
    }
}
