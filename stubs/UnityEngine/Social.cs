// Stand-in for Unity's social API (UnityEngine.Social, UnityEngine.SocialPlatforms) with a local
// platform: the editor's and Game Center's stand-in. Scores and achievements outlive a reinstall,
// as a service keeps them; the UI calls print what would show.
using System.Text.Json;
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
        /// <summary>
        /// Always succeeds at once; Game Center can refuse sign-in and answers later.
        /// </summary>
        public virtual void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
    }

    /// <summary>Keeps the best score per leaderboard and the achievements' progress, in
    /// [platform].json in the data folder: loaded at first use, written on each change.</summary>
    public class Local : ISocialPlatform
    {
        public class Stored
        {
            public Dictionary<string, long> Scores { get; set; } = new Dictionary<string, long>();
            public Dictionary<string, double> Achievements { get; set; } = new Dictionary<string, double>();
        }

        private Stored _stored;
        private string File => Path.Combine(Application.persistentDataPath, GetType().Name + ".json");
        protected Stored Data => _stored ??= System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Stored>(System.IO.File.ReadAllText(File)) : new Stored();
        public virtual ILocalUser localUser { get; } = new LocalUser();

        private void Write() => System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Data));

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = localUser.authenticated;
            if (ok && (!Data.Scores.TryGetValue(board, out long best) || score > best)) { Data.Scores[board] = score; Write(); }
            callback(ok);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = localUser.authenticated;
            if (ok)
            {
                Data.Achievements[achievementID] = progress;
                Write();
                Console.WriteLine($"Achievement {achievementID}: {progress}%");
            }
            callback(ok);
        }

        /// <summary>
        /// Gives at most the local user's own best score, unlike a real leaderboard, which returns
        /// other players' entries too.
        /// </summary>
        public void LoadScores(string leaderboardID, Action<IScore[]> callback) =>
            callback(Data.Scores.TryGetValue(leaderboardID, out long v) ? new IScore[] { new Score { userID = localUser.id, value = v } } : new IScore[0]);

        public void ShowAchievementsUI() => Show("Achievements: " + string.Join(", ", Data.Achievements.Select(a => $"{a.Key} {a.Value}%")));
        public void ShowLeaderboardUI() => Show("Leaderboards: " + string.Join(", ", Data.Scores.Select(s => $"{s.Key} {s.Value}")));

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
