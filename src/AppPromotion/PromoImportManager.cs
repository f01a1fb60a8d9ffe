using System;

namespace AppPromotion
{
    /// <summary>
    /// Static events shared by every instance; handlers fire on whatever thread calls the call
    /// methods, which in PromotionImportClient is a worker thread, not Unity's main thread.
    /// </summary>
    class PromoImportManager
    {
        public static event Action onDataRequestFromStoreEvent;
        public static event Action<ReleaseCheck> onNewPromoReleaseWasNotAvailableEvent;
        public static event Action<ReleaseCheck> onNewPromoReleaseAvailableEvent;
        public static event Action<PromotionCollection> onCatalogImportedEvent;
        public static event Action<string> onReleaseFeedErrorEvent;
        public static event Action<string> onCatalogFeedErrorEvent;

        /// <summary>
        /// Each call method is a no-op when nothing is subscribed, so raising an event never throws
        /// on a null delegate, even when the last listener leaves on another thread meanwhile.
        /// </summary>
        public void callDataRequestFromStore()
        {
            onDataRequestFromStoreEvent?.Invoke();
        }

        public void callNewPromoReleaseWasNotAvailable(ReleaseCheck lastChecked)
        {
            onNewPromoReleaseWasNotAvailableEvent?.Invoke(lastChecked);
        }

        public void callNewPromoReleaseAvailable(ReleaseCheck importedRelease)
        {
            onNewPromoReleaseAvailableEvent?.Invoke(importedRelease);
        }

        public void callCatalogImported(PromotionCollection importedCatalog)
        {
            onCatalogImportedEvent?.Invoke(importedCatalog);
        }

        public void callReleaseFeedError(string error)
        {
            onReleaseFeedErrorEvent?.Invoke(error);
        }

        public void callCatalogFeedError(string error)
        {
            onCatalogFeedErrorEvent?.Invoke(error);
        }
    }
}
