/*
 * Catalog entry for one promoted app, serialized to XML with Id as an attribute.
 */
using System.Xml;
using System.Xml.Serialization;

namespace AppPromotion
{
    public class AppPromo
    {
        [XmlAttribute("id")]
        public int Id;
        public string ProductId;
        public string Title;
        public string Image;
        public string ImgName;
        public int ImgLength;

        public AppPromo(int id, string prodId, string title, string img, string imgName, int imgLen)
        {
            Id = id;
            ProductId = prodId;
            Title = title;
            Image = img;
            ImgName = imgName;
            ImgLength = imgLen;
        }

        /// <summary>
        /// Parameterless constructor for XML deserialization; fields start empty or zero.
        /// </summary>
        public AppPromo() {
            Id = 0;
            ProductId = string.Empty;
            Title = string.Empty;
            Image = string.Empty;
            ImgName = string.Empty;
            ImgLength = 0;
        }

        public bool isValid() {
            // Valid only when Id and ImgLength are not negative and Image has exactly ImgLength
            // characters: a 1200-character image passes with ImgLength 1200 and fails with 1199.
            return !(Id < 0 || ImgLength < 0 || Image.Length != ImgLength);
        }

        
    }
}
