namespace Valratra.ThirdParties.GameServices
{
    /// <summary>
    /// Receives the game services' answers.
    /// </summary>
    public interface GameServicesDelegate
    {
        void OnGameServicesAuthenticated(bool success);
        void OnScoreLoaded(string score);
    }
}
