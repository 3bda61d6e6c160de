/*
 * Tracks the run score and the saved high score. During a run it adds a point for each path piece
 * PathGenerator recycles, playing a level-up sound at every multiple of the level-up factor. The
 * end of a run, or a high score reported by ThirdPartyManager, can raise the saved high score.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Valratra.Games.ZigZag
{
    public class ScoreManager : Valratra.DesignPatterns.SingletonMonobehaviour<ScoreManager>
    {
        private int _currentScore;
        private int _pointsToAddOnNewPath = 1;
        private int _pointsFactorToLevelUp = 500;

        public int CurrentScore => _currentScore;

        public static event Action OnScoreChange = () => { };
        public static event Action OnHighScoreChange = () => { };
        
        private void Start()
        {
            GameManager.OnStartGame += OnStartGame;
            GameManager.OnEndGame += OnEndGame;
            GameManager.OnContinueGame += OnContinueGame;
            GameManager.OnResetGame += OnResetGame;
            ThirdPartyManager.OnHighScoreLoadedCallback += UpdateHighScore;
        }

        private void OnStartGame()
        {
            // Subscribed only from start or continue until end or reset, so pieces recycled
            // outside a run score nothing.
            PathGenerator.OnPathRotatedToEnd += OnPathRotatedToEndHandler;
        }

        private void OnEndGame()
        {
            PathGenerator.OnPathRotatedToEnd -= OnPathRotatedToEndHandler;
            UpdateHighScore(_currentScore);
        }

        private void OnContinueGame()
        {
            PathGenerator.OnPathRotatedToEnd += OnPathRotatedToEndHandler;
        }

        private void OnResetGame()
        {
            PathGenerator.OnPathRotatedToEnd -= OnPathRotatedToEndHandler;
            _currentScore = 0;
        }

        private void OnPathRotatedToEndHandler()
        {
            _currentScore += _pointsToAddOnNewPath;
            CheckLevelUp();
            OnScoreChange?.Invoke();
        }

        private void CheckLevelUp()
        {
            // Dividing by the points per piece gives the piece count; with 1 and 500, the sound
            // plays at scores 500, 1000 and so on.
            if (_currentScore / _pointsToAddOnNewPath % _pointsFactorToLevelUp == 0)
            {
                Valratra.DesignPatterns.SingletonMonobehaviour<AudioController>.Instance.PlayLevelUpSound();
            }
        }

        private void UpdateHighScore(int score)
        {
            // Only a strictly higher score is saved and announced.
            if (score > SaveDataManager.Instance.HighestScore)
            {
                SaveDataManager.Instance.HighestScore = score;
                OnHighScoreChange?.Invoke();
            }
        }
    }
}
