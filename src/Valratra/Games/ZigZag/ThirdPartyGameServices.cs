/*
 * Connects the game to the platform game services. Init registers this object as the delegate,
 * signs out, starts authentication and reports the saved high score. The delegate methods fetch
 * the leaderboard score after a successful sign-in and pass loaded scores to ThirdPartyManager's
 * high-score callback. They also mark this component initialized and ask the manager to check
 * whether all third parties are ready. When the player is not signed in, the leaderboard and
 * achievements screens start authentication instead of opening.
 */
using UnityEngine;

using Valratra.DesignPatterns;
using Valratra.ThirdParties.GameServices;
using Valratra.Utils;

namespace Valratra.Games.ZigZag {
    public class ThirdPartyGameServices : SingletonMonobehaviour<ThirdPartyGameServices>, GameServicesDelegate {
        private bool _isInitializated;
        public bool IsInitializated { get { return _isInitializated; } }

        public void Init() {
            GameServices.InitGameServices( this );
            GameServices.SignOut();
            GameServices.Authenticate();

            PushScoreToLeaderboard();
        }

        public void ShowLeaderboardUI() {
            if( GameServices.IsAuthenticated() ) {
                GameServices.ShowLeaderboardUI( Game.GameServices.LeaderboardHash );
            } else {
                GameServices.Authenticate();
            }
        }

        public void ShowAchievementsUI() {
            if( GameServices.IsAuthenticated() ) {
                GameServices.ShowAchievementsUI();
            } else {
                GameServices.Authenticate();
            }
        }

        public void UnlockScoreAchievemnt(int index) {
            // The index selects from the achievement id table. UnlockAllCharactersAchievement uses
            // slot 4 of the same table.
            GameServices.UnlockAchievement( Game.GameServices.AchievementsHashes[ index ] );
        }

        public void UnlockAllCharactersAchievement() {
            GameServices.UnlockAchievement( Game.GameServices.AchievementsHashes[ 4 ] );
        }

        private void GetScore() {
            GameServices.GetScore( Game.GameServices.LeaderboardHash );
        }

        public void PushScoreToLeaderboard() {
            GameServices.ReportScore( Game.GameServices.LeaderboardHash, SingletonMonobehaviour<SaveDataManager>.Instance.HighestScore );
        }

        #region GameServicesDelegate
        public void OnGameServicesAuthenticated( bool success ) {
            if( success ) {
                GetScore();
            }

            // This is set even when authentication fails, so a failed sign-in still lets
            // CheckInitialization complete.
            _isInitializated = true;

            ThirdPartyManager.Instance.CheckInitialization();
        }

        public void OnScoreLoaded( string score ) {
            ThirdPartyManager.OnHighScoreLoadedCallback( int.Parse( score ) );

            _isInitializated = true;

            ThirdPartyManager.Instance.CheckInitialization();
        }
        #endregion
    }
}
