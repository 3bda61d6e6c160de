/*
 * End-of-run screen that shows the final score, best score and gem total. It offers a return to
 * the main menu and, when ads allow, a rewarded ad for extra gems. Activation subscribes to the
 * rewarded-ad result and gem changes, fills in the texts and may show the reward button.
 * Deactivation unsubscribes and hides that button again. A successful rewarded ad adds
 * Game.Ads.GemsPerAd gems and hides the button until the panel is next activated.
 */
using UnityEngine;
using UnityEngine.UI;
using Valratra.UI;
using Valratra.DesignPatterns;
using Valratra.Games.ZigZag;

namespace Valratra.Games.ZigZag
{
    public class PanelGameOver : ValratraPanel
    {
        [SerializeField]
        private Text _scoreText;

        [SerializeField]
        private Text _bestScoreText;

        [SerializeField]
        private Text _gemsText;

        [SerializeField]
        private ValratraButton _continueButton;

        [SerializeField]
        private ValratraButton _goToMainMenuButton;

        [SerializeField]
        private ValratraButton _rewardButton;

        [SerializeField]
        private Text _rewardGemText;

        protected override void ActivatePanel()
        {
            ThirdPartyManager.OnRewardedFinishedCallback += OnRewardedCallback;
            SaveDataManager.OnGemsChange += OnGemsChangeHandler;

            UpdateScore();
            UpdateGems();
            UpdateBestScore();

            ActivateRewardButton();
        }

        protected override void ActivateControls()
        {
            // Clearing first keeps one subscription per button. _continueButton is given no
            // handler here.
            DeactivateControls();

            _goToMainMenuButton.OnClick += OnGoToMainMenuButtonClick;
            _rewardButton.OnClick += RewardButtonClick;
        }

        protected override void DeactivateControls()
        {
            _goToMainMenuButton.OnClick -= OnGoToMainMenuButtonClick;
            _rewardButton.OnClick -= RewardButtonClick;
        }

        protected override void DeactivatePanel()
        {
            ThirdPartyManager.OnRewardedFinishedCallback -= OnRewardedCallback;
            SaveDataManager.OnGemsChange -= OnGemsChangeHandler;

            // Hiding the button here resets it, so the next activation shows it only if
            // ShouldShowRewardButton agrees again.
            _rewardButton.gameObject.SetActive(false);
        }

        void OnGemsChangeHandler()
        {
            UpdateGems();
        }

        void RewardButtonClick()
        {
            ThirdPartyManager.Instance.Ads.ShowRewarded();
        }

        void OnRewardedCallback(bool isSuccess)
        {
            if(isSuccess)
            {
                // Example: with GemsPerAd at 50 and 120 gems, a finished ad leaves 170.
                SaveDataManager.Instance.Gems += Game.Ads.GemsPerAd;
                _rewardButton.gameObject.SetActive(false);
            }
        }

        void ActivateRewardButton()
        {
            if(ThirdPartyManager.Instance.Ads.ShouldShowRewardButton())
            {
                _rewardButton.gameObject.SetActive(true);
                UpdateRewardGemText();
            }
        }

        void OnGoToMainMenuButtonClick()
        {
            // Game state is reset before the menu opens and this panel closes.
            GameManager.Instance.ResetGame();
            GameCanvas.Instance.PanelMainMenu.Open();
            AudioController.Instance.PlayButtonSound();
            Close();
        }

        void UpdateScore()
        {
            _scoreText.text = ScoreManager.Instance.CurrentScore.ToString();
        }

        void UpdateBestScore()
        {
            _bestScoreText.text = SaveDataManager.Instance.HighestScore.ToString();
        }

        void UpdateGems()
        {
            _gemsText.text = SaveDataManager.Instance.Gems.ToString();
        }

        void UpdateRewardGemText()
        {
            _rewardGemText.text = "+" + Game.Ads.GemsPerAd;
        }

    }
}
