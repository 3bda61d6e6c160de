/*
 * Button handlers for an ad test scene. Start initializes Ads with a TestAds delegate, and the
 * other methods fetch, show or hide ads through Ads, or load the other test scenes.
 */
using UnityEngine;
using Valratra.ThirdParties.Ads;
using UnityEngine.SceneManagement;

public class PanelTestAds : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        TestAds testAds = new TestAds();
        Ads.Init("YOUR_ADMOB_APP_ID", testAds);
    }

    public void ShowBanner()
    {
        Ads.FetchBannerAd(string.Empty);
        Ads.ShowBannerWithZone(string.Empty);
    }

    public void HideBanner()
    {
        Ads.HideBanner();
    }

    public void ShowIntersitial()
    {
        // This only starts a fetch; TestAds shows the interstitial once the load is reported to
        // it.
        Ads.FetchInterstitialAd(string.Empty);
    }

    public void ShowRewarded()
    {
        Ads.FetchRewardedVideoAd(string.Empty);
    }

    public void GoToGameServicesScene()
    {
        SceneManager.LoadScene("TestGameServices");
    }

    public void GoToInAppsScene()
    {
        SceneManager.LoadScene("TestInApps");
    }
}
