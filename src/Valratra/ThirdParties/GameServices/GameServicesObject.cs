namespace Valratra.ThirdParties.GameServices
{
    /// <summary>
    /// One platform's game services, created by GameServicesFactory.
    /// </summary>
    public interface GameServicesObject
    {
        void Init(GameServicesDelegate delegateObject);
        void Authenticate();
        void SignOut();
        void ShowAchievementsUI();
        void ShowAllLeaderboardsUI();
        void ShowLeaderboardUI(string leaderboardID);
        void UnlockAchievement(string achievementID);
        void ReportScore(string leaderboardID, int score);
        void GetScore(string leaderboardID);
        bool IsAuthenticated();
    }
}
