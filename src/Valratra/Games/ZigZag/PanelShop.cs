/*
 * Hero shop panel that lets the player browse heroes, buy them with gems and choose which one to
 * use. _selectedHeroIndex tracks the browsed hero and moves in step with PlayerSelection's
 * showcase, while SaveDataManager holds the gems, the bought flags and the hero in use. Each
 * browse or buy click refreshes the name and the buy button, which shows IN USE, USE or a price.
 * Gem changes refresh only the gem text. On deactivation the showcase returns to the saved current
 * hero, so browsing without choosing leaves the selection unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using Valratra.UI;
using Valratra.DesignPatterns;
using Valratra.Games.ZigZag;

namespace Valratra.Games.ZigZag
{
    public class PanelShop : ValratraPanel
    {
        [SerializeField]
        private Text _gemsText;
        [SerializeField]
        private Text _characterNameText;
        [SerializeField]
        private Text _buyButtonBoughtText;
        [SerializeField]
        private Text _buyButtonPriceText;
        [SerializeField]
        private Image _buyButtonGemImage;

        [SerializeField]
        private ValratraButton _leftButton;
        [SerializeField]
        private ValratraButton _rightButton;
        [SerializeField]
        private ValratraButton _buyButton;
        [SerializeField]
        private ValratraButton _backButton;

        /// <summary>
        /// The price text colour is captured in Awake, before any red tint is applied, so
        /// affordable prices can be restored to it.
        /// </summary>
        private Color _priceOriginalColor;
        private int _selectedHeroIndex;

        protected override void Awake()
        {
            base.Awake();

            _priceOriginalColor = _buyButtonPriceText.color;
        }

        protected override void ActivatePanel()
        {
            // Browsing starts at the hero in use each time the panel opens.
            _selectedHeroIndex = SaveDataManager.Instance.CurrentHero;

            SaveDataManager.OnGemsChange += OnGemsChangeHandler;

            UpdateCharacterName();
            UpdateCurrentGems();
            UpdateBuyButton();
        }

        protected override void ActivateControls()
        {
            DeactivateControls();
            _leftButton.OnClick += OnLeftButtonClick;
            _rightButton.OnClick += OnRightButtonClick;
            _buyButton.OnClick += OnBuyButtonClick;
            _backButton.OnClick += OnBackButtonClick;
        }

        protected override void DeactivateControls()
        {
            _leftButton.OnClick -= OnLeftButtonClick;
            _rightButton.OnClick -= OnRightButtonClick;
            _buyButton.OnClick -= OnBuyButtonClick;
            _backButton.OnClick -= OnBackButtonClick;
        }

        protected override void DeactivatePanel()
        {
            SaveDataManager.OnGemsChange -= OnGemsChangeHandler;
            // Points PlayerSelection back at the saved hero, undoing any left or right moves that
            // were not confirmed with the buy button.
            PlayerSelection.Instance.SelectPlayer(SaveDataManager.Instance.CurrentHero);
        }

        void OnGemsChangeHandler()
        {
            UpdateCurrentGems();
        }

        void OnLeftButtonClick()
        {
            // Wraps to the last hero. Example: with 4 heroes, index 0 becomes -1 and then 3.
            _selectedHeroIndex--;
            if(_selectedHeroIndex < 0) { _selectedHeroIndex = PlayerSelection.Instance.HeroesCount - 1; }

            PlayerSelection.Instance.MoveToLeftPlayer();

            UpdateCharacterName();
            UpdateBuyButton();
            AudioController.Instance.PlayButtonSound();
        }

        void OnRightButtonClick()
        {
            // Wraps to the first hero. Example: with 4 heroes, index 3 becomes 4 and then 0.
            _selectedHeroIndex++;
            if(_selectedHeroIndex > PlayerSelection.Instance.HeroesCount - 1) { _selectedHeroIndex = 0; }

            PlayerSelection.Instance.MoveToRightPlayer();

            UpdateCharacterName();
            UpdateBuyButton();
            AudioController.Instance.PlayButtonSound();
        }

        void OnBuyButtonClick()
        {
            // There are three cases. An owned hero is only selected. An affordable hero is paid
            // for and then selected. Anything else plays the error sound and changes no state.
            // Both success paths save after selecting, so the choice persists.
            if(IsHeroBought(_selectedHeroIndex))
            {
                SelectHero(_selectedHeroIndex);
                SaveDataManager.Instance.Save();

                UpdateBuyButton();
                AudioController.Instance.PlayButtonSound();
            }
            else if(CanPayHero(_selectedHeroIndex))
            {
                // Payment comes before selection, so a hero is marked bought before it becomes
                // current.
                PayHero(_selectedHeroIndex);
                SelectHero(_selectedHeroIndex);
                SaveDataManager.Instance.Save();

                UpdateBuyButton();
            }
            else
            {
                AudioController.Instance.PlayErrorSound();
            }
        }

        void OnBackButtonClick()
        {
            GameCanvas.Instance.PanelMainMenu.Open();
            AudioController.Instance.PlayButtonSound();
            Close();
        }

        void UpdateCurrentGems()
        {
            _gemsText.text = SaveDataManager.Instance.Gems.ToString();
        }

        bool IsHeroBought(int heroIndex)
        {
            return SaveDataManager.Instance.BoughtHeroes[heroIndex];
        }

        bool CanPayHero(int heroIndex)
        {
            return SaveDataManager.Instance.Gems >= GetHeroPrice(heroIndex);
        }

        void PayHero(int heroIndex)
        {
            SaveDataManager.Instance.Gems -= GetHeroPrice(heroIndex);
            // The bought flag is set after the gems are taken, and the all-heroes achievement is
            // checked once the new flag is in place.
            SaveDataManager.Instance.BoughtHeroes[heroIndex] = true;

            AchievementsManager.Instance.CheckAllHeroesAchievement();
        }

        int GetHeroPrice(int heroIndex)
        {
            return PlayerSelection.Instance.GetPriceForHero(heroIndex);
        }

        /// <summary>
        /// The body uses _selectedHeroIndex, and every caller passes that same value, so the
        /// argument and the field agree.
        /// </summary>
        void SelectHero(int heroIndex)
        {
            SaveDataManager.Instance.CurrentHero = _selectedHeroIndex;
        }

        void UpdateCharacterName()
        {
            _characterNameText.text = PlayerSelection.Instance.GetNameForHero(_selectedHeroIndex);
        }

        void UpdateBuyButton()
        {
            bool isHeroBought = IsHeroBought(_selectedHeroIndex);

            _buyButtonBoughtText.gameObject.SetActive(isHeroBought);
            _buyButtonPriceText.gameObject.SetActive(!isHeroBought);
            _buyButtonGemImage.gameObject.SetActive(!isHeroBought);

            if(isHeroBought)
            {
                // A bought hero that is already in use gets a disabled button labelled IN USE. The
                // label's alpha is copied from the button's disabled colour, so the label dims
                // with the button.
                if(_selectedHeroIndex == SaveDataManager.Instance.CurrentHero)
                {
                    _buyButtonBoughtText.text = "IN USE";
                    _buyButton.Button.interactable = false;
                    ChangeTextAlpha(_buyButtonBoughtText, _buyButton.Button.colors.disabledColor.a);
                }
                else
                {
                    _buyButtonBoughtText.text = "USE";
                    _buyButton.Button.interactable = true;
                    ChangeTextAlpha(_buyButtonBoughtText, _buyButton.Button.colors.normalColor.a);
                }
            }
            else
            {
                _buyButtonPriceText.text = GetHeroPrice(_selectedHeroIndex).ToString();
                // The button stays interactable even when the price is unaffordable, so the click
                // reaches OnBuyButtonClick and plays the error sound. The red price signals the
                // shortfall.
                _buyButton.Button.interactable = true;

                if(CanPayHero(_selectedHeroIndex))
                {
                    _buyButtonPriceText.color = _priceOriginalColor;
                }
                else
                {
                    _buyButtonPriceText.color = Color.red;
                }
            }
        }

        /// <summary>
        /// Changes only the alpha and keeps the text's RGB values.
        /// </summary>
        void ChangeTextAlpha(Text t, float a)
        {
            var c = t.color;
            c.a = a;
            t.color = c;
        }

    }
}
