namespace Valratra.ThirdParties.Ads
{
    /// <summary>
    /// Receives the ads SDK's events.
    /// </summary>
    public interface AdsDelegate
    {
        void OnAdsLoaded(Ads.AdTypes adType);
        void OnError(string description, Ads.AdTypes adType, string zoneId);
        void OnClick(Ads.AdTypes adType, string provider, string zoneId);
        void OnClose(Ads.AdTypes adType, string provider, string zoneId);
        void OnShow(Ads.AdTypes adType, string provider, string zoneId);
        void OnReward(Ads.AdTypes adType, string provider, string zoneId);
    }
}
