// Stand-in for the mobile ads SDK (GoogleMobileAds.Api), an ads service: a load answers on the next
// frame, failing with no ad to fill for the units in NoFill (set by the start) and succeeding for the
// rest; a loaded banner shows until hidden and again when shown; showing a loaded interstitial
// raises opening then closed, a rewarded video opening, rewarded, closed; showing what is not loaded
// does nothing.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) => Console.WriteLine($"Ads: initialised {appId}");
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs { }

    /// <summary>What every ad type shares: its unit id, load state and the events it prints.</summary>
    public abstract class Ad
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>Units that have no ad to fill: their loads fail.</summary>
        public static readonly HashSet<string> NoFill = new HashSet<string>();

        protected string AdUnitId;
        protected bool Loaded;
        private bool _destroyed;

        protected void Load(string adUnitId)
        {
            AdUnitId = adUnitId;
            Engine.Later(() =>
            {
                if (_destroyed) return;
                if (NoFill.Contains(adUnitId))
                {
                    Console.WriteLine($"Ads: {GetType().Name} {AdUnitId} failed to load: no fill");
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
                    return;
                }
                Loaded = true;
                Raise("loaded", OnAdLoaded);
            });
        }

        protected void Raise(string what, EventHandler<EventArgs> handler)
        {
            Console.WriteLine($"Ads: {GetType().Name} {AdUnitId} {what}");
            handler?.Invoke(this, EventArgs.Empty);
        }

        protected void Open() => Raise("opening", OnAdOpening);
        protected void Close() => Raise("closed", OnAdClosed);
        public bool IsLoaded() => Loaded;
        public void Destroy() { _destroyed = true; Loaded = false; }
    }

    public class BannerView : Ad
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { AdUnitId = adUnitId; }

        public void LoadAd(AdRequest request) => Load(AdUnitId);
        public void Hide() => Console.WriteLine($"Ads: BannerView {AdUnitId} hidden");
        public void Show() => Console.WriteLine($"Ads: BannerView {AdUnitId} shown");
    }

    public class InterstitialAd : Ad
    {
        public InterstitialAd(string adUnitId) { AdUnitId = adUnitId; }

        public void LoadAd(AdRequest request) => Load(AdUnitId);

        public void Show()
        {
            if (!Loaded) return;
            Loaded = false;
            Open();
            Close();
        }
    }

    public class RewardBasedVideoAd : Ad
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId) => Load(adUnitId);

        public void Show()
        {
            if (!Loaded) return;
            Loaded = false;
            Open();
            Console.WriteLine($"Ads: RewardBasedVideoAd {AdUnitId} rewarded");
            OnAdRewarded?.Invoke(this, new Reward());
            Close();
        }
    }
}
