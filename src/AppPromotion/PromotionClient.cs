/*
 * Forwards promotion queries to the CompanyAppPromotion given at construction, so callers reach
 * the catalog and app previews through one object.
 */
using System.Collections.Generic;

namespace AppPromotion 
{
    public class PromotionClient
    {
        private CompanyAppPromotion promotion;
        
        public PromotionClient(CompanyAppPromotion pr)
        {
            promotion = pr;
        }

        /// <summary>
        /// isCatalogAvailable, useCatalog and isPromotionReady need a non-null promotion, while
        /// this method and getPromotedApps skip the call when it is null.
        /// </summary>
        public void updatePromotion()
        {
            if (promotion != null)
                promotion.updatePromotion();
        }

        public bool isCatalogAvailable()
        {
            return promotion.isCatalogReady();
        }

        public void useCatalog()
        {
            promotion.useCatalogInPromotion();
        }
        
        public bool isPromotionReady()
        {
            return promotion.isPreviewOfAppsReady();
        }

        public List<AppPreview> getPromotedApps()
        {
            // With no promotion the caller gets null rather than an empty list.
            if (promotion != null)
                return promotion.getPromotedApps();
            else
                return null;
        }


    }
}
