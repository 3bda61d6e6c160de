/*
 * In-game HUD that shows the current score and gem count, forwards left and right taps to
 * InputManager and hands over to the game-over panel when the run ends. Activating the panel
 * refreshes both texts and subscribes to score, gem and end-of-game events. Deactivating the panel
 * removes the same handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using Valratra.UI;
using Valratra.DesignPatterns;
using Valratra.Games.ZigZag;

namespace Valratra.Games.ZigZag
{
    public class PanelGame : ValratraPanel
    {
        [SerializeField]
        private ValratraButton _tapScreenLeftButton;

        [SerializeField]
        private ValratraButton _tapScreenRightButton;

        [SerializeField]
        private Text _currentScoreText;

        [SerializeField]
        private Text _currentGemsText;

        /// <summary>
        /// Both texts are set from the current values before subscribing, so the HUD is correct
        /// even if no change event arrives.
        /// </summary>
        protected override void ActivatePanel()
        {
            UpdateCurrentScore();
            UpdateCurrentGems();

            GameManager.OnEndGame += OnEndGameHandler;
            ScoreManager.OnScoreChange += OnScoreChangeHandler;
            SaveDataManager.OnGemsChange += OnGemsChangeHandler;
        }

        protected override void ActivateControls()
        {
            // Removing the handlers first keeps each button at one subscription if controls are
            // activated more than once.
            DeactivateControls();
            _tapScreenLeftButton.OnDown += OnLeftDownHandler;
            _tapScreenRightButton.OnDown += OnRightDownHandler;
        }

        protected override void DeactivateControls()
        {
            _tapScreenLeftButton.OnDown -= OnLeftDownHandler;
            _tapScreenRightButton.OnDown -= OnRightDownHandler;
        }

        protected override void DeactivatePanel()
        {
            GameManager.OnEndGame -= OnEndGameHandler;
            ScoreManager.OnScoreChange -= OnScoreChangeHandler;
            SaveDataManager.OnGemsChange -= OnGemsChangeHandler;
        }

        void OnScoreChangeHandler()
        {
            UpdateCurrentScore();
        }

        void OnGemsChangeHandler()
        {
            UpdateCurrentGems();
        }

        void OnLeftDownHandler()
        {
            InputManager.Instance.TapLeftButton();
        }

        void OnRightDownHandler()
        {
            InputManager.Instance.TapRightButton();
        }

        void OnEndGameHandler()
        {
            // The game-over panel is opened before this panel closes.
            GameCanvas.Instance.PanelGameOver.Open();
            Close();
        }

        void UpdateCurrentScore()
        {
            _currentScoreText.text = ScoreManager.Instance.CurrentScore.ToString();
        }

        void UpdateCurrentGems()
        {
            _currentGemsText.text = SaveDataManager.Instance.Gems.ToString();
        }
    }
}
