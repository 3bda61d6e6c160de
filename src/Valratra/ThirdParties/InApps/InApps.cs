using UnityEngine.Purchasing;

namespace Valratra.ThirdParties.InApps {
    /// <summary>
    /// Static wrapper around Unity IAP. Products are added before InitInApps; purchases do nothing
    /// until the store has initialized.
    /// </summary>
    public class InApps : IStoreListener {
        public enum InAppsType {
            Consumable,
            NonConsumable
        }

        private static InApps instance;
        private static ConfigurationBuilder builder;

        private IStoreController controller;
        private InAppsDelegate inAppsDelegate;

        public static void AddProduct( string productId, InAppsType type ) {
            Builder().AddProduct( productId, (ProductType)type );
        }

        /// <summary>
        /// Only the first call takes effect.
        /// </summary>
        public static void InitInApps( InAppsDelegate delegateObject ) {
            if( instance == null ) {
                instance = new InApps();
                instance.inAppsDelegate = delegateObject;

                UnityPurchasing.Initialize( instance, Builder() );
            }
        }

        public static void BuyProduct( string productId ) {
            if( instance == null || instance.controller == null )
                return;

            instance.controller.InitiatePurchase( productId );
        }

        private static ConfigurationBuilder Builder() {
            if( builder == null ) {
                builder = ConfigurationBuilder.Instance( StandardPurchasingModule.Instance() );
            }

            return builder;
        }

        public void OnInitialized( IStoreController controller, IExtensionProvider extensions ) {
            this.controller = controller;
            inAppsDelegate.OnInitialized( true );
        }

        public void OnInitializeFailed( InitializationFailureReason error ) {
            inAppsDelegate.OnInitialized( false );
        }

        public PurchaseProcessingResult ProcessPurchase( PurchaseEventArgs e ) {
            inAppsDelegate.OnPurchase( e.purchasedProduct.definition.id, true );
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed( Product product, PurchaseFailureReason reason ) {
            inAppsDelegate.OnPurchase( product.definition.id, false );
        }
    }
}
