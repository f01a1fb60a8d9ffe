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
            if (onDataRequestFromStoreEvent != null)
                onDataRequestFromStoreEvent?.Invoke();
        }

        public void callNewPromoReleaseWasNotAvailable(ReleaseCheck lastChecked)
        {
            if (onNewPromoReleaseWasNotAvailableEvent != null)
                onNewPromoReleaseWasNotAvailableEvent?.Invoke(lastChecked);
        }

        public void callNewPromoReleaseAvailable(ReleaseCheck importedRelease)
        {
            if (onNewPromoReleaseAvailableEvent != null)
                onNewPromoReleaseAvailableEvent?.Invoke(importedRelease);
        }

        public void callCatalogImported(PromotionCollection importedCatalog)
        {
            if (onCatalogImportedEvent != null)
                onCatalogImportedEvent?.Invoke(importedCatalog);
        }

        public void callReleaseFeedError(string error)
        {
            if (onReleaseFeedErrorEvent != null)
                onReleaseFeedErrorEvent?.Invoke(error);
        }

        public void callCatalogFeedError(string error)
        {
            if (onCatalogFeedErrorEvent != null)
                onCatalogFeedErrorEvent?.Invoke(error);
        }
    }
}
