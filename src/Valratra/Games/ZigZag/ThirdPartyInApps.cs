/*
 * Registers the non-consumable No Ads product and starts in-app purchasing with this object as the
 * delegate. A successful No Ads purchase sets and saves the NoAdsBought flag, which ThirdPartyAds
 * checks before showing interstitials and banners.
 */
using System;

using UnityEngine;

using Valratra.DesignPatterns;
using Valratra.ThirdParties.InApps;

namespace Valratra.Games.ZigZag {
    public class ThirdPartyInApps : SingletonMonobehaviour<ThirdPartyInApps>, InAppsDelegate {
        public void Init() {
            InApps.AddProduct( Game.InApps.NoAdsId, InApps.InAppsType.NonConsumable );

            InApps.InitInApps( this );
        }

        public void PurchaseNoAds() {
            InApps.BuyProduct( Game.InApps.NoAdsId );
        }

        #region InAppsDelegate
        public void OnInitialized( bool success ) {

        }

        /// <summary>
        /// Failed purchases and other product ids change nothing.
        /// </summary>
        public void OnPurchase( string productID, bool success ) {
            if( success ) {
                if( productID.Equals( Game.InApps.NoAdsId ) ) {
                    UnlockNoAds();
                }
            }
        }
        #endregion

        private void UnlockNoAds() {
            SingletonMonobehaviour<SaveDataManager>.Instance.NoAdsBought = true;
            SingletonMonobehaviour<SaveDataManager>.Instance.Save();
        }
    }
}
