// Stand-in for the Play Games SDK (GooglePlayGames, GooglePlayGames.BasicApi): a local platform
// whose sign-in succeeds; scores per leaderboard kept in PlayGamesPlatform.json in the data folder;
// sign-in, sign-out and the UI calls print what would show.
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart { PlayerCentered }
    public enum LeaderboardCollection { Public }
    public enum LeaderboardTimeSpan { AllTime }

    public class LeaderboardScoreData
    {
        public IScore PlayerScore { get; internal set; }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : Local
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        private class PlayGamesUser : LocalUser
        {
            public override void Authenticate(Action<bool> callback)
            {
                Console.WriteLine("Play Games: signed in");
                base.Authenticate(callback);
            }
        }

        public override ILocalUser localUser { get; } = new PlayGamesUser();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public bool IsAuthenticated() => localUser.authenticated;

        public void SignOut()
        {
            ((LocalUser)localUser).authenticated = false;
            Console.WriteLine("Play Games: signed out");
        }

        public void ShowLeaderboardUI(string leaderboardId) =>
            Show($"Leaderboard {leaderboardId}: {(Data.Scores.TryGetValue(leaderboardId, out long v) ? v : 0)}");

        /// <summary>Answers the player's best on the leaderboard, or no score when none was posted.</summary>
        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
            LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            bool posted = Data.Scores.TryGetValue(leaderboardId, out long best);
            callback(new LeaderboardScoreData { PlayerScore = posted ? new Score { userID = localUser.id, value = best } : null });
        }
    }
}
