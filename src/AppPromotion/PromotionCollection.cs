/*
 * XML-serializable promotion catalog: a release number plus an Apps element holding App elements,
 * valid only when the release and every app pass their own checks.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace AppPromotion
{
    [XmlRoot("PromotionCollection")]
    public class PromotionCollection 
    {
        public ReleaseNum Release = new ReleaseNum();
    
        [XmlArray("Apps"),XmlArrayItem("App")]
        public List<AppPromo> Apps = new List<AppPromo>();

        public PromotionCollection()
        {}

        public bool isValid()
        {
            if (!Release.isValid())
                return false;

            // An empty Apps list passes.
            foreach (AppPromo app in Apps)
            {
                if (!app.isValid())
                    return false;
            }
            return true;
        }
    }
}
