/*
 * Settings panel that toggles audio, opens the privacy policy link and closes itself on back. The
 * sound icon is set from the saved mute flag when the panel activates and again after each toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using Valratra.UI;
using Valratra.DesignPatterns;

namespace Valratra.Games.ZigZag
{
    public class PanelSettings : ValratraPanel
    {
        [SerializeField]
        private ValratraButton _soundButton;

        [SerializeField]
        private ValratraButton _termsButton;

        [SerializeField]
        private ValratraButton _backButton;

        [SerializeField]
        private Image _soundIcon;
        [SerializeField]
        private Sprite _soundOnSprite;
        [SerializeField]
        private Sprite _soundOffSprite;

        protected override void ActivatePanel()
        {
            UpdateSoundIcon();
        }

        protected override void ActivateControls()
        {
            // Clearing first keeps one subscription per button when controls are activated again.
            DeactivateControls();
            _soundButton.OnClick += OnSoundButtonClick;
            _termsButton.OnClick += OnTermsButtonClick;
            _backButton.OnClick += OnBackButtonClick;
        }

        protected override void DeactivateControls()
        {
            _soundButton.OnClick -= OnSoundButtonClick;
            _termsButton.OnClick -= OnTermsButtonClick;
            _backButton.OnClick -= OnBackButtonClick;
        }

        protected override void DeactivatePanel() { }

        void OnSoundButtonClick()
        {
            AudioController.Instance.ToggleAudio();
            AudioController.Instance.PlayButtonSound();
            // The icon is refreshed from SaveDataManager.AudioMuted, so it reflects what
            // ToggleAudio stored rather than a local flag.
            UpdateSoundIcon();
        }

        void OnTermsButtonClick()
        {
            Application.OpenURL(Game.PrivacyPolicyURL);
        }

        void OnBackButtonClick()
        {
            // Back only closes this panel. The main menu stays open beneath it, because opening
            // settings did not close the menu.
            Close();
        }

        void UpdateSoundIcon()
        {
            _soundIcon.sprite = (SaveDataManager.Instance.AudioMuted) ? _soundOffSprite : _soundOnSprite;
        }
    }
}
