/*
 * Static facade over a per-platform game services object. InitGameServices creates the single
 * instance once, and that instance asks GameServicesFactory for the platform object and hands it
 * the delegate. Each public static method checks the instance and forwards to a private method,
 * which forwards again through a null-conditional call. As a result, calls before initialization,
 * or on a platform with no object, do nothing. Authentication and score results arrive through the
 * delegate rather than as return values.
 */
namespace Valratra.ThirdParties.GameServices
{
    public class GameServices
    {
        /// <summary>
        /// Null until InitGameServices runs. While it is null, every public call returns at once
        /// and IsAuthenticated reports false.
        /// </summary>
        private static GameServices instance;
        /// <summary>
        /// Null when the factory has no object for the running platform, which is why every forward
        /// uses a null-conditional call.
        /// </summary>
        private GameServicesObject gameServices;

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static GameServices Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Inits the game services.
        /// </summary>
        /// <param name="delegateObject">Delegate object.</param>
        public static void InitGameServices(GameServicesDelegate delegateObject)
        {
            // A second call is ignored, so the delegate from the first call stays in use.
            if (instance == null)
            {
                instance = new GameServices();
                instance.Init(delegateObject);
            }
        }

        /// <summary>
        /// Authenticate this instance.
        /// </summary>
        public static void Authenticate()
        {
            // Same guard as in the methods below: calling before InitGameServices is a silent
            // no-op rather than an error.
            if (instance == null)
            {
                return;
            }

            instance.AuthenticateGameServices();
        }

        /// <summary>
        /// Signs the out.
        /// </summary>
        public static void SignOut()
        {
            if (instance == null)
            {
                return;
            }

            instance.SignOutGameServices();
        }

        /// <summary>
        /// Shows the achievements U.
        /// </summary>
        public static void ShowAchievementsUI()
        {
            if (instance == null)
            {
                return;
            }

            instance.ShowAchievementsUIGameServices();
        }

        /// <summary>
        /// Shows all leaderboards U.
        /// </summary>
        public static void ShowAllLeaderboardsUI()
        {
            if (instance == null)
            {
                return;
            }

            instance.ShowAllLeaderboardsUIGameServices();
        }

        /// <summary>
        /// Shows the leaderboard U.
        /// </summary>
        /// <param name="leaderboardID">Leaderboard I.</param>
        public static void ShowLeaderboardUI(string leaderboardID)
        {
            if (instance == null)
            {
                return;
            }

            instance.ShowLeaderboardUIGameServices(leaderboardID);
        }

        /// <summary>
        /// Unlocks the achievement.
        /// </summary>
        /// <param name="achievementID">Achievement I.</param>
        public static void UnlockAchievement(string achievementID)
        {
            if (instance == null)
            {
                return;
            }

            instance.UnlockAchievementGameServices(achievementID);
        }

        /// <summary>
        /// Reports the score.
        /// </summary>
        /// <param name="leaderboardID">Leaderboard I.</param>
        /// <param name="score">Score.</param>
        public static void ReportScore(string leaderboardID, int score)
        {
            if (instance == null)
            {
                return;
            }

            // The caller gets no success value; the platform object decides what happens to the
            // result.
            instance.ReportScoreGameServices(leaderboardID, score);
        }

        /// <summary>
        /// Gets the score.
        /// </summary>
        /// <param name="leaderboardID">Leaderboard I.</param>
        public static void GetScore(string leaderboardID)
        {
            if (instance == null)
            {
                return;
            }

            // The score comes back later, if at all, through the delegate's OnScoreLoaded.
            instance.GetScoreGameServices(leaderboardID);
        }

        /// <summary>
        /// Determines whether is authenticated.
        /// </summary>
        /// <returns><c>true</c> if is authenticated; otherwise, <c>false</c>.</returns>
        public static bool IsAuthenticated()
        {
            if (instance == null)
            {
                return false;
            }

            return instance.IsAuthenticatedGameServices();
        }

        private void Init(GameServicesDelegate delegateObject)
        {
            // This guard keeps a repeated Init on the same object from replacing the platform
            // object.
            if (gameServices == null)
            {
                gameServices = GameServicesFactory.InitGameServicesObject();
                // The factory returns null on unsupported platforms; the null-conditional keeps
                // Init from throwing there, and all later calls then do nothing.
                gameServices?.Init(delegateObject);
            }
        }

        private void AuthenticateGameServices()
        {
            gameServices?.Authenticate();
        }

        private void SignOutGameServices()
        {
            gameServices?.SignOut();
        }

        private void ShowAchievementsUIGameServices()
        {
            gameServices?.ShowAchievementsUI();
        }

        private void ShowAllLeaderboardsUIGameServices()
        {
            gameServices?.ShowAllLeaderboardsUI();
        }

        private void ShowLeaderboardUIGameServices(string leaderboardID)
        {
            gameServices?.ShowLeaderboardUI(leaderboardID);
        }

        private void UnlockAchievementGameServices(string achievementID)
        {
            gameServices?.UnlockAchievement(achievementID);
        }

        private void ReportScoreGameServices(string leaderboardID, int score)
        {
            gameServices?.ReportScore(leaderboardID, score);
        }

        private void GetScoreGameServices(string leaderboardID)
        {
            gameServices?.GetScore(leaderboardID);
        }

        private bool IsAuthenticatedGameServices()
        {
            // Returns false rather than throwing when no platform object exists, matching the
            // static check that returns false before initialization.
            return gameServices != null && gameServices.IsAuthenticated();
        }
    }
}
