/*
 * One promoted app as shown on screen: title, product id and icon texture.
 */
using UnityEngine;


namespace AppPromotion
{
    public class AppPreview
    {
        public Texture2D Icon = new Texture2D(4, 4);
        public string Title = string.Empty;
        public string ProductId = string.Empty;

        public AppPreview(string title)
        {
            Title = title;
        }
    }
}
