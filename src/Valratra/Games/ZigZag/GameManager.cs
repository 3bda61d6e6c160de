/*
 * Coordinates the run lifecycle by raising static start, end, continue and reset events that
 * panels and other systems subscribe to. Starting or continuing hooks the player's crash event,
 * and the first crash unhooks it and ends the game.
 */
using System;
using UnityEngine;
using Valratra.DesignPatterns;
using Valratra.Games.ZigZag;

namespace Valratra.Games.ZigZag
{
    public class GameManager : SingletonMonobehaviour<GameManager>
    {
        /// <summary>
        /// These events start with empty delegates, so the methods below can raise them without a
        /// null check even when nobody is subscribed.
        /// </summary>
        public static event Action OnStartGame = delegate { };
        public static event Action OnEndGame = delegate { };
        public static event Action OnContinueGame = delegate { };
        public static event Action OnResetGame = delegate { };

        [SerializeField]
        private PlayerController _playerController;

        public PlayerController PlayerController
        {
            get
            {
                return _playerController;
            }
        }

        public void StartGame()
        {
            _playerController.OnCrashing += OnPlayerCrashHandler;
            OnStartGame();
        }

        public void EndGame()
        {
            OnEndGame();
        }

        public void ContinueGame()
        {
            _playerController.OnCrashing += OnPlayerCrashHandler;
            OnContinueGame();
        }

        public void ResetGame()
        {
            OnResetGame();
        }

        void OnPlayerCrashHandler()
        {
            _playerController.OnCrashing -= OnPlayerCrashHandler;
            EndGame();
        }
    }
}
