/*
 * Holds the promotion state: the catalog, whether it is ready, and the preview list built from it.
 * Static events from the import manager and the data-store notifier, subscribed in the
 * constructor, drive the work. A newer release starts a web import, otherwise the catalog is read
 * from disk, and a catalog from the web is saved back to disk. Callers start the chain with
 * updatePromotion and, once a catalog is ready, call useCatalogInPromotion before reading
 * getPromotedApps. Because the events are static, each instance receives every event.
 */
using System.Collections.Generic;
using System.Linq;

namespace AppPromotion
{
    public class CompanyAppPromotion
    {

        private PromotionImportClient webImport;
        private PromotionDataStore dataStore;
        private PromotionClient userClient;

        private PromotionCollection catalog;
        private bool isCatalogReadyToUse;

        private List<AppPreview> previewedApps;
        private bool isPreviewReady;

        private readonly string webSearchName = "CubeTicTac";

        //-------------------------------------------------------------------//
        //-----------------------CONSTRUCTOR,DESTRUCTOR----------------------//
        //-------------------------------------------------------------------//

        public CompanyAppPromotion() {
            webImport = new PromotionImportClient(webSearchName);
            dataStore = new PromotionDataStore();
            // The user client gets this instance, so it can reach the public methods below.
            userClient = new PromotionClient(this);

            isCatalogReadyToUse = false;
            catalog = null;

            // Starts empty, so getPromotedApps returns an empty list, not null, before any
            // previews exist.
            previewedApps = new List<AppPreview>();
            isPreviewReady = false;

            enableListeners();
        }

        ~CompanyAppPromotion()
        {
            disableListeners();
        }


        //-------------------------------------------------------------------//
        //----------------PUBLIC METHODS SEEN TO USER CLIENT-----------------//
        //-------------------------------------------------------------------//

        public PromotionClient getPromotionClient()
        {
            return userClient;
        }

        public void updatePromotion()
        {
            // Sends the last saved release check so that the importer can compare against it.
            webImport.checkImport(getCheckedRelease());
        }


        public List<AppPreview> getPromotedApps()
        {
            // Returns the live list; a rebuild replaces it rather than clearing it.
            return previewedApps;
        }



        //-------------------------------------------------------------------//
        //----------------PUBLic METHODS, USED BY DATA STORE-----------------//
        //-------------------------------------------------------------------//
        
        public ReleaseCheck getCheckedRelease()
        {
            return dataStore.CheckedRelease;
        }

        public bool isCatalogReady()
        {
            return isCatalogReadyToUse;
        }

        public void useCatalogInPromotion()
        {
            // Builds previews once per catalog; a newly arrived catalog clears isPreviewReady, so
            // the next call rebuilds them.
            if (catalog != null && !isPreviewReady) {
                buildNewPromotion(this.catalog);
            }
        }

        public bool isPreviewOfAppsReady()
        {
            return isPreviewReady;
        }



        //-------------------------------------------------------------------//
        //-----------------------LISTENERS MANAGEMENT------------------------//
        //-------------------------------------------------------------------//


        private void enableListeners()
        {
            PromoImportManager.onDataRequestFromStoreEvent += dataRequestFromStore;
            PromoImportManager.onNewPromoReleaseAvailableEvent += promoReleaseAvailable;
            PromoImportManager.onNewPromoReleaseWasNotAvailableEvent += promoReleaseWasNotAvailable;
            PromoImportManager.onCatalogImportedEvent += catalogImportedFromWeb;
            PromoImportManager.onReleaseFeedErrorEvent += releaseFeedError;
            PromoImportManager.onCatalogFeedErrorEvent += catalogFeedError;

            PromoDataStoreNotification.onCatalogIsAvailableEvent += catalogIsAvailableFromDisk;
        }

        private void disableListeners()
        {
            PromoImportManager.onDataRequestFromStoreEvent -= dataRequestFromStore;
            PromoImportManager.onNewPromoReleaseAvailableEvent -= promoReleaseAvailable;
            PromoImportManager.onNewPromoReleaseWasNotAvailableEvent -= promoReleaseWasNotAvailable;
            PromoImportManager.onCatalogImportedEvent -= catalogImportedFromWeb;
            PromoImportManager.onReleaseFeedErrorEvent -= releaseFeedError;
            PromoImportManager.onCatalogFeedErrorEvent -= catalogFeedError;

            PromoDataStoreNotification.onCatalogIsAvailableEvent -= catalogIsAvailableFromDisk;
        }



        //-------------------------------------------------------------------//
        //-------------------PUBLISHING STORE NOTIFICATIONS------------------//
        //-------------------------------------------------------------------//

        private void dataRequestFromStore()
        {
            requestCatalogFromDataStore();
        }

        private void promoReleaseAvailable(ReleaseCheck fromWebChecked)
        {
            // Saves the new release number before importing, so the next check compares against
            // it.
            dataStore.saveReleaseNum(fromWebChecked);
            webImport.importCatalog();
        }

        private void promoReleaseWasNotAvailable(ReleaseCheck fromWebChecked)
        {
            dataStore.saveReleaseNum(fromWebChecked);
            // No new release, so the catalog already on disk is used.
            requestCatalogFromDataStore();
        }

        private void catalogImportedFromWeb(PromotionCollection webCatalog)
        {
            this.catalog = webCatalog;
            this.isCatalogReadyToUse = true;
            this.isPreviewReady = false; // just in case..
            // Saved to disk so that a later run can load it without a web import.
            dataStore.saveAppCatalog(catalog);
        }

        private void releaseFeedError(string error)
        {
        }

        private void catalogFeedError(string error)
        {
            // The web catalog failed, so the copy on disk is used.
            requestCatalogFromDataStore();
        }

        private void requestCatalogFromDataStore()
        {
            if (!isCatalogReady()) { // stop asking twice
                dataStore.getPromotionCatalog();
            }
        }

        /// <summary>
        /// Arrives from the data-store notifier after getPromotionCatalog; unlike the web path,
        /// nothing is saved back.
        /// </summary>
        private void catalogIsAvailableFromDisk(PromotionCollection fromDisk)
        {
            this.catalog = fromDisk;
            this.isCatalogReadyToUse = true;
            this.isPreviewReady = false; // just in case
        }


        //-------------------------------------------------------------------//
        //----------------------PRIVATE MANIPULATOR----------------------//
        //-------------------------------------------------------------------//

        private void buildNewPromotion(PromotionCollection from)
        {
            // A failed decode gives a shorter or empty list but still marks the previews ready.
            previewedApps = AppPreviewCreator.createFromCatalog(from);
            isPreviewReady = true;
        }
    }
}
