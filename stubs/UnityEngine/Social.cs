// Stand-in for Unity's social API (UnityEngine.Social, UnityEngine.SocialPlatforms) with a local
// platform: the editor's and Game Center's stand-in. Local user, scores and achievements live in
// memory; the UI calls print what would show.
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; }
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
        string userID { get; }
        long value { get; }
        string formattedValue { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadScores(string leaderboardID, Action<IScore[]> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    public class Score : IScore
    {
        public string userID { get; set; }
        public long value { get; set; }
        public string formattedValue => value.ToString();
    }

    public class LocalUser : ILocalUser
    {
        public string id { get; set; } = "local-player";
        public bool authenticated { get; set; }
        public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
    }

    /// <summary>Keeps the best score per leaderboard and the achievements' progress.</summary>
    public class Local : ISocialPlatform
    {
        protected readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
        protected readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();
        public virtual ILocalUser localUser { get; } = new LocalUser();

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = localUser.authenticated;
            if (ok && (!Scores.TryGetValue(board, out long best) || score > best)) Scores[board] = score;
            callback(ok);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = localUser.authenticated;
            if (ok)
            {
                Achievements[achievementID] = progress;
                Console.WriteLine($"Achievement {achievementID}: {progress}%");
            }
            callback(ok);
        }

        public void LoadScores(string leaderboardID, Action<IScore[]> callback) =>
            callback(Scores.TryGetValue(leaderboardID, out long v) ? new IScore[] { new Score { userID = localUser.id, value = v } } : new IScore[0]);

        public void ShowAchievementsUI() => Show("Achievements: " + string.Join(", ", Achievements.Select(a => $"{a.Key} {a.Value}%")));
        public void ShowLeaderboardUI() => Show("Leaderboards: " + string.Join(", ", Scores.Select(s => $"{s.Key} {s.Value}")));

        protected void Show(string what) => Console.WriteLine(localUser.authenticated ? what : "Nobody is signed in");
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new Local();
        public static ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void LoadScores(string leaderboardID, Action<IScore[]> callback) => Active.LoadScores(leaderboardID, callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}
