using System;

namespace AppPromotion
{
    public class PromoDataStoreNotification
    {

        public static event Action<PromotionCollection> onCatalogIsAvailableEvent;

        /// <summary>
        /// The event is static and shared by all instances. The null check skips raising it when
        /// nobody is subscribed.
        /// </summary>
        public void callCatalogIsAvailable(PromotionCollection catalog)
        {
            if (onCatalogIsAvailableEvent != null)
            {
                onCatalogIsAvailableEvent?.Invoke(catalog);
            }
        }

    }
}
