using System;
using System.Collections.Generic;
using UnityEngine;

namespace TelneDor.Services.Promotion
{
    // The asset LocalAdsList/LocalPromotionItemList: the other games promoted before the server answers.
    public class LocalPromotionItemList : ScriptableObject
    {
        [Serializable]
        public class ItemInfo
        {
            public string adsName;
            public string adsId;
            public Texture2D adsIcon;
        }

        public List<ItemInfo> messageItemList = new List<ItemInfo>();
    }
}
