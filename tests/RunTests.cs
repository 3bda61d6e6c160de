/*
 * Plays runs from the start button to a crash and back to the menu, checking score, gems, lanes,
 * ads and the state of camera, path and effects. Private fields of the path generator and camera
 * are read by name through Get, and the path test calls the generator's private steps by
 * reflection. game.StartRun and game.Crash put the game into a run or into the game-over state.
 */
using UnityEngine;
using Valratra.Games.ZigZag;
using static Tests.Session;

namespace Tests
{
    /// <summary>A run from the main menu to the crash and back.</summary>
    public class RunTests
    {
        [Fact]
        public void StartingARunOpensTheGamePanelAndTurnsThePath()
        {
            if (Isolation.Isolated(this)) return;
            var game = Ready();
            Transform camera = Get<Transform>(Find<CameraController>(), "_camLocalTransform");
            // The camera's distance to the game anchor is taken before the start so that the zoom
            // in can be checked.
            float before = (camera.localPosition - Find("GameAnchor").transform.localPosition).magnitude;
            string output = game.Do("click Start", "wait 0.5");
            Assert.Contains("[PanelGame]", game.Screen);
            Assert.DoesNotContain("[PanelMainMenu]", game.Screen);
            // Starting hides the banner and loads the interstitial and rewarded ads for later.
            Assert.Contains("BannerView banner-Android hidden", output);
            Assert.Contains("InterstitialAd interstitial-Android loaded", output);
            Assert.Contains("RewardBasedVideoAd rewarded-Android loaded", output);
            // The path turns at a negative speed that grows in size over the run: 1.5 seconds
            // later it is lower still.
            float early = Get<float>(Find<PathGenerator>(), "_currentRotationSpeed");
            Assert.True(early < 0);
            Assert.True((camera.localPosition - Find("GameAnchor").transform.localPosition).magnitude < before);
            Assert.True(Find("Runner").GetComponentsInChildren<ParticleSystem>()[0].isPlaying);
            game.Do("wait 1.5");
            Assert.True(Get<float>(Find<PathGenerator>(), "_currentRotationSpeed") < early);
        }

        [Fact]
        public void TapAreasMoveThePlayerOneLaneWithinThree()
        {
            if (Isolation.Isolated(this)) return;
            var game = Ready();
            Transform player = Find<PlayerController>().transform;
            game.StartRun();
            // Mid-move the player is turned toward the new lane; once there it faces forward
            // again.
            game.Do("click TapLeft", "wait 0.05");
            Assert.NotEqual(0f, player.localEulerAngles.y);
            game.Do("wait 0.2");
            // Lanes sit at z -1, 0 and 1: one left tap from the middle reaches 1, a further left
            // tap stays at 1, and three right taps stop at -1.
            Assert.Equal(1f, player.position.z, 3);
            Assert.Equal(0f, player.localEulerAngles.y);
            game.Do("click TapLeft", "wait 0.25");
            Assert.Equal(1f, player.position.z, 3);
            game.Do("click TapRight", "click TapRight", "click TapRight", "wait 0.25");
            Assert.Equal(-1f, player.position.z, 3);
        }

        [Fact]
        public void RecycledPiecesScorePointsAndEveryFiveHundredLevelUp()
        {
            if (Isolation.Isolated(this)) return;
            var game = Ready();
            game.StartRun();
            // From 497, the pieces recycled in 1.5 seconds bring the score to between 501 and 510,
            // crossing 500 once, so LevelUp plays exactly once.
            Set(ScoreManager.Instance, "_currentScore", 497);
            string output = game.Do("wait 1.5");
            Assert.InRange(ScoreManager.Instance.CurrentScore, 501, 510);
            Assert.Contains($"Score: {ScoreManager.Instance.CurrentScore}", game.Screen);
            Assert.Single(output.Split('\n'), l => l.StartsWith("♪ LevelUp"));
        }

        [Fact]
        public void PassingOverAStarAddsOneGem()
        {
            if (Isolation.Isolated(this)) return;
            var game = Ready();
            game.StartRun();
            PathElement element = Middle(3);
            // The star is taken off once the player passes over it within 1.5 seconds and adds one
            // gem, shown on screen.
            element.AddStar();
            game.Do("wait 1.5");
            Assert.False(element.HasStar);
            Assert.Equal(1, SaveDataManager.Instance.Gems);
            Assert.Contains("Gems: 1", game.Screen);
        }

        [Fact]
        public void AnObstacleEndsTheRun()
        {
            if (Isolation.Isolated(this)) return;
            var game = Ready();
            game.StartRun();
            Middle(3).AddObstacle();
            Obstacle obstacle = Middle(3).GetComponentsInChildren<Obstacle>()[0];
            // Hitting the obstacle opens the game-over panel within 1.2 seconds and starts scaling
            // the obstacle.
            string output = game.Do("wait 1.2");
            Assert.Equal(Valratra.UI.ValratraPanel.State.Open, GameCanvas.Instance.PanelGameOver.CurrentState);
            Assert.NotEqual(Vector3.one, obstacle.transform.localScale);
            int score = ScoreManager.Instance.CurrentScore;
            Assert.Contains($"Score: {score}", game.Screen);
            // The first run's score is also the best.
            Assert.Contains($"Best: {score}", game.Screen);
            // The path stops turning, the camera stops following, the particles stop, the shadow
            // hides and the banner loads.
            Assert.Equal(0f, Get<float>(Find<PathGenerator>(), "_currentRotationSpeed"));
            Assert.False(Get<bool>(Find<CameraController>(), "_followingPlayer"));
            Assert.False(Find("Runner").GetComponentsInChildren<ParticleSystem>()[0].isPlaying);
            Assert.False(Find("Shadow").activeSelf);
            Assert.Contains("BannerView banner-Android loaded", output);
            float height = Find<PlayerController>().transform.localPosition.y;
            game.Do("wait 0.3");
            // After the crash the player rises.
            Assert.True(Find<PlayerController>().transform.localPosition.y > height);
            long reported = -1;
            // The score was sent to the leaderboard; quitting with Escape then saves it as
            // HighestScore.
            GooglePlayGames.PlayGamesPlatform.Instance.LoadScores("leaderboard-Android", 0, 1, 0, 0, data => reported = data.PlayerScore.value);
            Assert.Equal(score, reported);
            game.Do("key Escape", "dialog yes");
            Assert.Equal(score, Stored(game.Data).HighestScore);
        }

        [Fact]
        public void RewardedAdOnGameOverAddsGems()
        {
            if (Isolation.Isolated(this)) return;
            var game = Ready();
            game.Crash();
            Assert.Contains("RewardGems: +50", game.Screen);
            // An ad error must not pay the reward; only the Reward click gives the 50 gems, hides
            // the button and updates the gem count.
            ThirdPartyAds.Instance.OnError("no fill", Valratra.ThirdParties.Ads.Ads.AdTypes.VIDEOREWARDED, "");
            game.Do("wait 0.1");
            Assert.Equal(0, SaveDataManager.Instance.Gems);
            game.Do("click Reward", "wait 0.1");
            Assert.Equal(50, SaveDataManager.Instance.Gems);
            Assert.DoesNotContain("Reward", game.Screen);
            Assert.Contains("Gems: 50", game.Screen);
        }

        [Fact]
        public void MenuButtonResetsTheRun()
        {
            if (Isolation.Isolated(this)) return;
            var game = Ready();
            Vector3 start = Find<PlayerController>().transform.position;
            game.Crash();
            game.Do("click Menu", "wait 0.5");
            Assert.Contains("[PanelMainMenu]", game.Screen);
            Assert.DoesNotContain("[PanelGameOver]", game.Screen);
            // Menu resets the score to 0, puts the player back at its start, the path's rotation
            // to identity and the camera rig at that same start point.
            Assert.Equal(0, ScoreManager.Instance.CurrentScore);
            Assert.Equal(start, Find<PlayerController>().transform.position);
            Assert.Equal(Quaternion.identity.eulerAngles, Find<PathGenerator>().transform.localEulerAngles);
            Assert.Equal(start, Find<CameraController>().transform.position);
        }

        [Fact]
        public void EveryThirdReturnShowsAnInterstitial()
        {
            if (Isolation.Isolated(this)) return;
            var game = Ready();
            int Shown(string output) => output.Split('\n').Count(l => l.Contains("InterstitialAd") && l.Contains("opening"));
            // Each reset counts toward the interstitial: the third and sixth returns open one, the
            // others none.
            foreach (int expected in new[] { 0, 0, 1, 0, 0, 1 })
            {
                GameManager.Instance.ResetGame();
                Assert.Equal(expected, Shown(game.Do("wait 0.1")));
            }
        }
    
        [Fact]
        public void ContinueGameResumesTheRunAfterACrash()
        {
            if (Isolation.Isolated(this)) return;
            var game = Ready();
            game.Crash();
            // Continuing restores the running state: camera following, particles and shadow.
            GameManager.Instance.ContinueGame();
            Assert.True(Get<bool>(Find<CameraController>(), "_followingPlayer"));
            Assert.True(Find("Runner").GetComponentsInChildren<ParticleSystem>()[0].isPlaying);
            Assert.True(Find("Shadow").activeSelf);
            // The taps go through InputManager directly instead of tap-area clicks.
            game.Do(() => InputManager.Instance.TapLeftButton());
            game.Do("wait 0.3");
            Assert.Equal(1f, Find<PlayerController>().transform.position.z, 3);
            // After the move back to the right the run is over again, as the stopped camera and
            // particles show.
            game.Do(() => InputManager.Instance.TapRightButton());
            game.Do("wait 0.3");
            Assert.False(Get<bool>(Find<CameraController>(), "_followingPlayer"));
            Assert.False(Find("Runner").GetComponentsInChildren<ParticleSystem>()[0].isPlaying);
        }
    
        /// <summary>
        /// One character per path element of a piece: X for an obstacle, * for a star, . for empty;
        /// the checks below read three lanes per piece.
        /// </summary>
        private static string Lanes(Transform piece) =>
            new string(piece.GetComponentsInChildren<PathElement>().Select(e => e.HasObstacle ? 'X' : e.HasStar ? '*' : '.').ToArray());

        [Fact]
        public void PathAlwaysLeavesALaneOpenAndKeepsTheStartClear()
        {
            if (Isolation.Isolated(this)) return;
            Ready();
            PathGenerator path = Find<PathGenerator>();
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            // OnResetGame lays a fresh path, whose pieces give the first rows.
            typeof(PathGenerator).GetMethod("OnResetGame", flags).Invoke(path, null);
            List<string> rows = Pieces.Select(Lanes).ToList();
            for (int i = 0; i < 2000; i++)
            {
                // Each call refills the first piece as if it were recycled, so 2000 calls give a
                // long run of new rows.
                typeof(PathGenerator).GetMethod("UpdateObstaclesInPathPiece", flags).Invoke(path, new object[] { Pieces[0] });
                rows.Add(Lanes(Pieces[0]));
            }
            // The first piece has no obstacle and the first two have no star.
            Assert.DoesNotContain('X', rows[0]);
            Assert.DoesNotContain('*', rows[0] + rows[1]);
            Assert.Contains(rows, r => r.Contains('X'));
            Assert.Contains(rows, r => r.Contains('*'));
            // For each two neighboring rows some lane must be free in both, so the player always
            // has a way through.
            for (int i = 1; i < rows.Count; i++)
                Assert.True(Enumerable.Range(0, 3).Any(l => rows[i - 1][l] != 'X' && rows[i][l] != 'X'), $"pieces {i - 1} and {i} block every lane");
        }
    }
}
