/*
 * Pairs the release number last seen from the web with the date-packed number of when it was
 * checked; both must validate.
 */
using System.Xml.Serialization;

namespace AppPromotion
{
    [XmlRoot("ReleaseCheck")]
    public class ReleaseCheck
    {
        public ReleaseNum FromWeb = new ReleaseNum();
        public ReleaseNum CheckedFromDate = new ReleaseNum();

        public ReleaseCheck()
        {}

        public bool isValid()
        {
            return (FromWeb.isValid() && CheckedFromDate.isValid());
        }
    }
}
