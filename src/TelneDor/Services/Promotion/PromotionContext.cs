using System;
using System.Collections.Generic;
using UnityEngine;

namespace TelneDor.Services.Promotion
{
    // The promotion images that PromotionManager hands in turn to its registered observers.
    [Serializable]
    public class PromotionContext
    {
        [Serializable]
        public class Entry
        {
            public Texture2D Texture;
        }

        public List<Entry> items = new List<Entry>();

        public int Count
        {
            get { return items.Count; }
        }

        public Entry this[int index]
        {
            get { return items[index]; }
        }
    }
}
