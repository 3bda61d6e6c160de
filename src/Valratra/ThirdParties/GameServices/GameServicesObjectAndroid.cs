/*
 * Implements GameServicesObject on Google Play Games. Init activates PlayGamesPlatform so that
 * Unity's Social calls go to it, and asynchronous results are passed to the delegate Init stored.
 * Achievement and score reports discard their success flags.
 */
using GooglePlayGames.BasicApi;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using UnityEngine;

namespace Valratra.ThirdParties.GameServices
{
    public class GameServicesObjectAndroid : GameServicesObject
    {
        private GameServicesDelegate gameServicesDelegate;

        public void Init(GameServicesDelegate delegateObject)
        {
            gameServicesDelegate = delegateObject;
            // Activate makes Play Games the active Social platform, which Authenticate and the
            // Social calls below rely on.
            PlayGamesPlatform.Activate();
        }

        public void Authenticate()
        {
            Social.localUser.Authenticate((success) => {
                gameServicesDelegate.OnGameServicesAuthenticated(success);
            });
        }

        /// <summary>
        /// This casts Social.Active to PlayGamesPlatform, so Init must have run first.
        /// </summary>
        public void SignOut()
        {
            ((PlayGamesPlatform)Social.Active).SignOut();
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
            PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardID);
        }

        public void UnlockAchievement(string achievementID)
        {
            // A progress of 100 marks the achievement fully complete; the callback ignores the
            // outcome.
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
            // Requests one player-centred row from the public all-time board, enough to read the
            // player's own entry.
            PlayGamesPlatform.Instance.LoadScores(
                 leaderboardID,
                 LeaderboardStart.PlayerCentered,
                 1,
                 LeaderboardCollection.Public,
                 LeaderboardTimeSpan.AllTime,
                 (data) => 
                 {
                     // A player with no score on the board gets no callback at all.
                     if (data.PlayerScore != null)
                     {
                         gameServicesDelegate.OnScoreLoaded(data.PlayerScore.formattedValue);
                     }
                 });
        }
        public bool IsAuthenticated()
        {
            return PlayGamesPlatform.Instance.IsAuthenticated();
        }
    }
}
