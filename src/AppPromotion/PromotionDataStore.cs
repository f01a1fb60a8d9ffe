/*
 * Keeps the last release check and the promotion catalog in memory and mirrors each to its own XML
 * file. The public save methods set the in-memory value and then write it from a fresh thread.
 * getPromotionCatalog reads the file on a worker thread and passes the result to
 * PromoDataStoreNotification. CheckedRelease loads the release file lazily, on the caller's
 * thread, the first time it is read.
 */
using System.IO;
using System.Xml.Serialization;
using System.Threading;

namespace AppPromotion
{
    /// <summary>
    /// Caches release and catalog as XML under persistentDataPath. Saves and catalog loads run on
    /// new threads, and take turns on the files.
    /// </summary>
    public class PromotionDataStore
    {
        private readonly string dataPathAppCatalog = Path.Combine(UnityEngine.Application.persistentDataPath, "catalog.xml");
        private readonly string dataPathReleaseNum = Path.Combine(UnityEngine.Application.persistentDataPath, "checked.xml");
        
        private ReleaseCheck release;
        private PromotionCollection catalog;
        /// <summary>
        /// Its catalog-available call is made from the loader thread, so listeners run off the main
        /// thread.
        /// </summary>
        private PromoDataStoreNotification notification = new PromoDataStoreNotification();
        /// <summary>
        /// Static, so saves and catalog loads from all store instances are serialized against one
        /// another.
        /// </summary>
        private static readonly object fileLock = new object();

        public PromotionDataStore()
        {}

        private void saveRelease()
        {
            if (release != null)
            {
                // A failed write is ignored, and FileMode.Create truncates any existing file
                // first.
                lock (fileLock) try
                {
                    var serializer = new XmlSerializer(typeof(ReleaseCheck));
                    using (var stream = new FileStream(dataPathReleaseNum, FileMode.Create))
                    {
                        serializer.Serialize(stream, release);
                    }
                }
                catch
                { }
            }
        }

        private void saveCatalog()
        {
            if (catalog != null)
            {
                lock (fileLock) try
                {
                    var serializer = new XmlSerializer(typeof(PromotionCollection));
                    using (var stream = new FileStream(dataPathAppCatalog, FileMode.Create))
                    {
                        serializer.Serialize(stream, catalog);
                    }
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Returns a default ReleaseCheck when the file is missing, unreadable or fails isValid, so
        /// callers never get null. Its zero Current makes isWeekOverFromCurrent report a check as
        /// due.
        /// </summary>
        private ReleaseCheck loadRelease()
        {
            try
            {
                if (File.Exists(dataPathReleaseNum))
                {
                    var serializer = new XmlSerializer(typeof(ReleaseCheck));
                    using(var stream = new FileStream(dataPathReleaseNum, FileMode.Open))
                    {
                        var check = serializer.Deserialize(stream) as ReleaseCheck;
                        if ((check != null) && check.isValid())
                            return check;
                        else
                            return new ReleaseCheck();
                    }
                }
            }
            catch
            {}
            return new ReleaseCheck();
        }

        /// <summary>
        /// Same fallback as loadRelease: a missing, corrupt or invalid file gives an empty catalog
        /// with a default release.
        /// </summary>
        private PromotionCollection loadAppCatalog()
        {
            lock (fileLock) try
            {
                if (File.Exists(dataPathAppCatalog))
                {
                    var serializer = new XmlSerializer(typeof(PromotionCollection));
                    using (var stream = new FileStream(dataPathAppCatalog, FileMode.Open))
                    {
                        var collection = serializer.Deserialize(stream) as PromotionCollection;
                        if ((collection != null) && collection.isValid())
                            return collection;
                        else
                            return new PromotionCollection();
                    }
                }
            }
            catch
            {}
            return new PromotionCollection();
        }
        
        /// <summary>
        /// Reads the disk only once; after that, and after any saveReleaseNum, the in-memory value
        /// is returned.
        /// </summary>
        private void checkRelease()
        {
            if (release == null)
                release = loadRelease();
        }

        private void getCatalog()
        {
            // The field is replaced even when the file was missing, so it becomes an empty
            // collection rather than null.
            catalog = loadAppCatalog();
            notification.callCatalogIsAvailable(catalog);
        }

        public string getPathToReleaseNum()
        {
            return dataPathReleaseNum;
        }

        public string getPathToAppCatalog()
        {
            return dataPathAppCatalog;
        }

        public void saveReleaseNum(ReleaseCheck check)
        {
            // Set before the thread starts, so CheckedRelease returns the new value at once while
            // the write is still pending.
            release = check;
            Thread thr = new Thread(saveRelease);
            thr.Start();    
        }

        public void saveAppCatalog(PromotionCollection promo)
        {
            catalog = promo;
            // The saver reads the field when it runs, so quick successive calls may each write the
            // latest catalog.
            Thread thr = new Thread(saveCatalog);
            thr.Start();
        }

        public void getPromotionCatalog()
        {
            Thread thr = new Thread(getCatalog);
            thr.Start();
        }

        public ReleaseCheck CheckedRelease
        {
            get
            {
                checkRelease();
                return release;
            }
        }

    }
}
