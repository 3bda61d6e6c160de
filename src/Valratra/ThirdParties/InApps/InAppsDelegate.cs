namespace Valratra.ThirdParties.InApps
{
    /// <summary>
    /// Receives the store's answers.
    /// </summary>
    public interface InAppsDelegate
    {
        void OnInitialized(bool success);
        void OnPurchase(string productID, bool success);
    }
}
