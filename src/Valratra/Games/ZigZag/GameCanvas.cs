/*
 * Top-level UI canvas that holds references to the five game panels and opens the main menu once
 * third-party services are ready. Start checks ThirdPartyManager's loaded flag. If loading has
 * already finished, it opens the menu at once; otherwise it subscribes to the load event and opens
 * the menu from the handler.
 */
using UnityEngine;
using UnityEngine.UI;
using Valratra.UI;

namespace Valratra.Games.ZigZag
{
    public class GameCanvas : ValratraCanvas<GameCanvas>
    {

        [SerializeField]
        private PanelGame _panelGame;

        public PanelGame PanelGame
        {
            get
            {
                return _panelGame;
            }
        }

        [SerializeField]
        private PanelGameOver _panelGameOver;

        public PanelGameOver PanelGameOver
        {
            get
            {
                return _panelGameOver;
            }
        }

        [SerializeField]
        private PanelMainMenu _panelMainMenu;

        public PanelMainMenu PanelMainMenu
        {
            get
            {
                return _panelMainMenu;
            }
        }

        [SerializeField]
        private PanelSettings _panelSettings;

        public PanelSettings PanelSettings
        {
            get
            {
                return _panelSettings;
            }
        }

        [SerializeField]
        private PanelShop _panelShop;

        public PanelShop PanelShop
        {
            get
            {
                return _panelShop;
            }
        }

        /// <summary>
        /// Checking the flag first covers the case where loading finished before this Start ran.
        /// The event would already have fired in that case, so the handler would never be called.
        /// </summary>
        void Start()
        {
            if (ThirdPartyManager.Instance.ThirdPartiesLoaded)
            {
                PanelMainMenu.Open();
            }
            else
            {
                ThirdPartyManager.OnThirdPartiesLoaded += OnThirdPartiesLoadedHandler;
            }
        }

        void OnThirdPartiesLoadedHandler()
        {
            _panelMainMenu.Open();
        }
    }
}
