/*
 * Implements GameServicesObject with Unity's Social API directly, which on iOS uses Game Center.
 * Init only stores the delegate that receives authentication results and loaded scores.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Valratra.ThirdParties.GameServices
{
    public class GameServicesObjectIOS : GameServicesObject
    {
        private GameServicesDelegate gameServicesDelegate;

        public void Init(GameServicesDelegate delegateObject)
        {
            gameServicesDelegate = delegateObject;
        }

        public void Authenticate()
        {
            Social.localUser.Authenticate((success) => {
                gameServicesDelegate.OnGameServicesAuthenticated(success);
            });
        }

        public void SignOut()
        {

        }

        public void ShowAchievementsUI()
        {
            Social.ShowAchievementsUI();
        }

        public void ShowAllLeaderboardsUI()
        {
            Social.ShowLeaderboardUI();
        }

        public void ShowLeaderboardUI(string leaderboardID)
        {
            // The leaderboard id is not passed on, so this opens the same view as
            // ShowAllLeaderboardsUI.
            Social.ShowLeaderboardUI();
        }

        public void UnlockAchievement(string achievementID)
        {
            // A progress of 100 means fully complete; the result is ignored.
            Social.ReportProgress(achievementID, 100, (success)=>{});
        }

        public void ReportScore(string leaderboardID, int score)
        {
            Social.ReportScore(score, leaderboardID, (success) =>
            {

            });
        }

        public void GetScore(string leaderboardID)
        {
            // Loads the board's scores and reports the formatted value of each entry whose user id
            // matches the local player; if nothing matches, there is no callback.
            Social.LoadScores(leaderboardID, (scores)=>
            {
                foreach (IScore score in scores)
                {
                    if (score.userID == Social.localUser.id)
                    {
                        gameServicesDelegate.OnScoreLoaded(score.formattedValue);
                    }
                }
            });
        }

        public bool IsAuthenticated()
        {
            return Social.localUser.authenticated;
        }
    }
}
