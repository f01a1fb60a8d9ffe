using System;

namespace AppPromotion
{
    public class PromoDataStoreNotification
    {

        public static event Action<PromotionCollection> onCatalogIsAvailableEvent;

        /// <summary>
        /// The event is static and shared by all instances. Nothing is raised when nobody is
        /// subscribed.
        /// </summary>
        public void callCatalogIsAvailable(PromotionCollection catalog)
        {
            onCatalogIsAvailableEvent?.Invoke(catalog);
        }

    }
}
