/*
 * GameServicesObject used in the Unity editor. It stores the delegate, reports a successful
 * authentication at once, and treats the other calls as no-ops.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

namespace Valratra.ThirdParties.GameServices{
    public class GameServicesObjectEditor : GameServicesObject
    {
        private GameServicesDelegate _delegate;

        public void Init(GameServicesDelegate delegateObject){
            _delegate = delegateObject;
        }

        public void Authenticate(){
            // The callback runs before Authenticate returns.
            _delegate.OnGameServicesAuthenticated(true);
        }

        public void SignOut(){

        }

        public void ShowAchievementsUI(){

        }

        public void ShowAllLeaderboardsUI(){

        }

        public void ShowLeaderboardUI(string leaderboardID){

        }

        public void UnlockAchievement(string achievementID){
            
        }

        public void ReportScore(string leaderboardID, int score){

        }

        public void GetScore(string leaderboardID){
            
        }

        public bool IsAuthenticated(){
            // Returns true even if Authenticate was never called.
            return true;
        }
    }
}
