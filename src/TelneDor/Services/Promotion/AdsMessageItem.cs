using UnityEngine;

namespace TelneDor.Services.Promotion
{
    // One promoted game: the server's item fields (read by LitJson) and the textures loaded for it.
    public class AdsMessageItem
    {
        public string name;
        public string url;
        public string iconurl;
        public string promotionimageurl;
        public Texture2D iconTexture;
        public Texture2D promotionTexture;
    }
}
