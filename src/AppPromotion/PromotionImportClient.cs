/*
 * Fetches the current release number and the promotion catalog from a web API on background
 * threads. Every outcome is reported through PromoImportManager's static events. checkImport
 * decides whether a release check is due; if it is not, it raises the data-request-from-store
 * event, and otherwise it starts feedLastRelease. importCatalog starts feedAppCatalog on its own.
 * Event handlers run on these worker threads, not on the caller's thread.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;
using System.Xml.Serialization;
using System.Threading;

namespace AppPromotion
{
    public class PromotionImportClient
    {
        private const string ApiKey = "YOUR_API_KEY";
        private const string UserToken = "YOUR_USER_TOKEN";
        private ReleaseCheck checkedRel;
        private string appWebName = "CubeTicTac";
        /// <summary>
        /// Its call methods raise static events, so anything subscribed on the class hears this
        /// client's results.
        /// </summary>
        private PromoImportManager mgr = new PromoImportManager();
         
        public PromotionImportClient(string appNameForWeb)
        {
            appWebName = appNameForWeb;
        }

        /// <summary>
        /// True when the stored check date is zero, cannot be parsed, or lies seven or more
        /// calendar days before now.
        /// </summary>
        public bool isReleaseRequestedToBeChecked(ReleaseCheck check)
        {
            return check.CheckedFromDate.isWeekOverFromCurrent(DateTime.Now);
        }

        public ReleaseNum getEmptyRelease()
        {
            return new ReleaseNum();
        }

        public ReleaseNum getTodayRelease()
        {
            ReleaseNum todayRelease = new ReleaseNum();
            todayRelease.setTodayAsCurrent();
            return todayRelease;
        }

        public void checkImport(ReleaseCheck lastUsed)
        {
            if (lastUsed == null)
            {
                mgr.callReleaseFeedError("Last used release check is null!");
                return;
            }

            if (!isReleaseRequestedToBeChecked(lastUsed))
            {
                mgr.callDataRequestFromStore();
                return;
            }

            // Kept in a field because the thread entry point takes no arguments. The caller's own
            // object is then modified and handed back in the events.
            checkedRel = lastUsed;
            Thread thr = new Thread(feedLastRelease);
            thr.Start();
        }

        public void importCatalog()
        {
            Thread thr = new Thread(feedAppCatalog);
            thr.Start();
        }

        private void feedLastRelease()
        {
            // Stamped with today before the request, so the check date advances whatever the fetch
            // result.
            checkedRel.CheckedFromDate.setTodayAsCurrent();
            try
            {
                string cmd = String.Format("http://promoapps.example/api/v1/release/{0}/",appWebName);
                var connection = WebRequest.Create(cmd);
                connection.Headers.Add("Apikey",ApiKey);
                connection.Headers.Add("Token", UserToken);
                connection.Timeout = 10000; //10s
                
                var response = connection.GetResponse() as HttpWebResponse;
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var xmlStream = response.GetResponseStream();
                    var xs = new XmlSerializer(typeof(ReleaseNum));
                    // The reader refuses DTDs and resolves no external entities or schemas.
                    var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                    var release = xs.Deserialize(XmlReader.Create(xmlStream, settings)) as ReleaseNum;
                    if ((release!= null) && release.isValid())
                    {
                        // Any difference counts as new, including a lower number, and only then is
                        // FromWeb replaced.
                        if (checkedRel.FromWeb.Current != release.Current)
                        {    
                            checkedRel.FromWeb = release;
                            mgr.callNewPromoReleaseAvailable(checkedRel);    
                        }
                        else
                        {
                            mgr.callNewPromoReleaseWasNotAvailable(checkedRel);
                        }
                    }
                    else
                    {
                        // An invalid reply raises both an error and the not-available event, so
                        // listeners waiting on a release result still get one.
                        mgr.callReleaseFeedError("Release Number is not valid.");
                        mgr.callNewPromoReleaseWasNotAvailable(checkedRel);
                    }

                    xmlStream.Close();
                }
                else
                {
                    mgr.callReleaseFeedError("Web sever access error.");
                    mgr.callNewPromoReleaseWasNotAvailable(checkedRel);
                }
                response.Close();
            }
            catch(Exception e)
            {
                // Timeouts after 10 s, connection failures and XML that fails to deserialize all
                // land here, with the full exception text as the message.
                mgr.callReleaseFeedError(e.ToString());
                mgr.callNewPromoReleaseWasNotAvailable(checkedRel);
            }
        }

        /// <summary>
        /// Unlike the release feed, this reports only the imported collection or an error; no
        /// not-available event is raised.
        /// </summary>
        private void feedAppCatalog()
        {
            try
            {
                string cmd = String.Format("http://promoapps.example/api/v1/catalog/{0}/",appWebName);
                var connection = WebRequest.Create(cmd);
                connection.Headers.Add("Apikey",ApiKey);
                connection.Headers.Add("Token", UserToken);
                connection.Timeout = 10000; //10s

                var response = connection.GetResponse() as HttpWebResponse;
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var xmlStream = response.GetResponseStream();
                    var xs = new XmlSerializer(typeof(PromotionCollection));
                    var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                    var collection = xs.Deserialize(XmlReader.Create(xmlStream, settings)) as PromotionCollection;
                    // A collection with any invalid app is rejected whole, not filtered.
                    if ((collection != null) && collection.isValid())
                    {
                        mgr.callCatalogImported(collection);
                    }
                    else
                    {
                        mgr.callCatalogFeedError("Catalog is not valid.");
                    }
                    xmlStream.Close();
                }
                else
                {
                    mgr.callCatalogFeedError("Web sever access error.");
                }
                response.Close();
            }
            catch(Exception e)
            {
                mgr.callCatalogFeedError(e.ToString());
            }
        }
    }
}
