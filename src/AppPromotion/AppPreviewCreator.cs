/*
 * Turns a promotion catalog into preview entries and decodes each app's base64 image into its icon
 * texture. A null catalog gives an empty list. Any exception ends the loop and returns the
 * previews built so far: two, if the third image fails.
 */
using System;
using System.Collections.Generic;


namespace AppPromotion
{
    public class AppPreviewCreator
    {

        public static List<AppPreview> createFromCatalog(PromotionCollection catalog)
        {
            List<AppPreview> preview = new List<AppPreview>();

            try {
                if (catalog == null) {
                    return preview;
                }

                foreach (AppPromo app in catalog.Apps)
                {
                    AppPreview previewApp = new AppPreview(app.Title);
                    previewApp.ProductId = app.ProductId;
                    previewApp.Icon.LoadImage(getImageFromBase64String(app.Image));

                    preview.Add(previewApp);
                }
            }
            catch (Exception)
            {}
            return preview;
        }

        private static Byte[] getImageFromBase64String(string base64Data)
        {
            // Newlines are removed before decoding.
            return Convert.FromBase64String(base64Data.Replace("\n", string.Empty));
        }

    }
}
