using System;
using System.Collections.Generic;

namespace Mimenia.SDK.Items
{
    /// <summary>
    /// A count per item category, set in the inspector; an unlisted category gets the caller's default.
    /// </summary>
    [Serializable]
    public class CountByTag
    {
        [Serializable]
        public class Entry
        {
            public ItemCategory category;
            public int count;
        }

        public List<Entry> counts = new List<Entry>();

        public int GetByItem(ItemData item, int defaultValue)
        {
            var entry = counts.Find(e => e.category == item.category);
            return entry != null ? entry.count : defaultValue;
        }
    }
}
