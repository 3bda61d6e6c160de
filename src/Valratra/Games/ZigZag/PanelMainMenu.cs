/*
 * Main menu that starts a run, opens settings or the shop, triggers the no-ads purchase and shows
 * the leaderboard or achievements UI. It also shows a call-to-action marker whenever an unbought
 * hero is affordable with the current gems. The marker is refreshed when controls activate and on
 * every gem change while subscribed. Starting a run and opening the shop close this panel, while
 * settings opens on top of it.
 */
using UnityEngine;
using Valratra.UI;
using Valratra.DesignPatterns;
using Valratra.Games.ZigZag;

namespace Valratra.Games.ZigZag
{
    public class PanelMainMenu : ValratraPanel
    {
        /// <summary>
        /// Marker object toggled by RefreshCanBuyCallToAction; it is not a button.
        /// </summary>
        [SerializeField]
        private GameObject CanBuyCallToAction;
        [SerializeField]
        private ValratraButton _startGameButton;

        [SerializeField]
        private ValratraButton _settingsButton;

        [SerializeField]
        private ValratraButton _shopButton;

        [SerializeField]
        private ValratraButton _noAdsButton;

        [SerializeField]
        private ValratraButton _leaderboardButton;

        [SerializeField]
        private ValratraButton _achievementButton;

        protected override void ActivatePanel() { }

        protected override void ActivateControls()
        {
            DeactivateControls();

            _startGameButton.OnClick += OnStartGameButtonClick;
            _settingsButton.OnClick += OnSettingsButtonClick;
            _shopButton.OnClick += OnShopButtonClick;
            _noAdsButton.OnClick += OnNoAdsButtonClick;
            _leaderboardButton.OnClick += OnLeaderboardButtonClick;
            _achievementButton.OnClick += OnAchievementsButtonClick;

            RefreshCanBuyCallToAction();

            // Removing before adding keeps a single gem-change subscription when controls are
            // activated repeatedly. The subscription is dropped in DeactivatePanel, not in
            // DeactivateControls.
            SaveDataManager.OnGemsChange -= RefreshCanBuyCallToAction;
            SaveDataManager.OnGemsChange += RefreshCanBuyCallToAction;
        }

        protected override void DeactivateControls()
        {
            _startGameButton.OnClick -= OnStartGameButtonClick;
            _settingsButton.OnClick -= OnSettingsButtonClick;
            _shopButton.OnClick -= OnShopButtonClick;
            _noAdsButton.OnClick -= OnNoAdsButtonClick;
            _leaderboardButton.OnClick -= OnLeaderboardButtonClick;
            _achievementButton.OnClick -= OnAchievementsButtonClick;
        }

        protected override void DeactivatePanel()
        {
            SaveDataManager.OnGemsChange -= RefreshCanBuyCallToAction;
        }

        void OnStartGameButtonClick()
        {
            // The game is started before the HUD panel opens and this panel closes.
            GameManager.Instance.StartGame();
            GameCanvas.Instance.PanelGame.Open();
            Close();
        }

        void OnSettingsButtonClick()
        {
            GameCanvas.Instance.PanelSettings.Open();
            AudioController.Instance.PlayButtonSound();
        }

        void OnShopButtonClick()
        {
            GameCanvas.Instance.PanelShop.Open();
            AudioController.Instance.PlayButtonSound();
            Close();
        }

        void OnNoAdsButtonClick()
        {
            ThirdPartyManager.Instance.InApps.PurchaseNoAds();
            AudioController.Instance.PlayButtonSound();
        }

        void OnLeaderboardButtonClick()
        {
            ThirdPartyManager.Instance.GameServices.ShowLeaderboardUI();
            AudioController.Instance.PlayButtonSound();
        }

        void OnAchievementsButtonClick()
        {
            ThirdPartyManager.Instance.GameServices.ShowAchievementsUI();
            AudioController.Instance.PlayButtonSound();
        }

        void RefreshCanBuyCallToAction()
        {
            // The loop stops at the first hero that is unbought and affordable. Example: heroes 0
            // and 1 are bought, hero 2 costs 300 and the player has 250 gems, so no index
            // qualifies and the marker is hidden. At 300 gems, index 2 shows the marker, because
            // the check uses >=.
            for(int i = 0; i < SaveDataManager.Instance.BoughtHeroes.Count; ++i)
            {
                if(!SaveDataManager.Instance.BoughtHeroes[i] &&
                    SaveDataManager.Instance.Gems >= PlayerSelection.Instance.GetPriceForHero(i))
                {
                    CanBuyCallToAction.SetActive(true);
                    return;
                }
            }
            CanBuyCallToAction.SetActive(false);
        }
    }
}
