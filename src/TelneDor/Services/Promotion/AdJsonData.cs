using System.Collections.Generic;

namespace TelneDor.Services.Promotion
{
    // The promotion server's answer: its config version and the promoted games.
    public class AdJsonData
    {
        public int version;
        public List<AdsMessageItem> itemlist;
    }
}
