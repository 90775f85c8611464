using System;
using System.Collections.Generic;

namespace Mimenia.SDK.Items
{
    /// <summary>
    /// A recipe: Components make Item, unlocked at Level. A list of them sorts by level.
    /// </summary>
    public class ItemCraftData : IComparable<ItemCraftData>, IComparable
    {
        public List<Item> Components { get; private set; }
        public ItemData Item { get; private set; }
        public int Level { get; private set; }

        public ItemCraftData(ItemData item, int level, IEnumerable<Item> components)
        {
            Item = item;
            Level = level;
            Components = new List<Item>(components);
        }

        public int CompareTo(ItemCraftData other)
        {
            return other == null ? 1 : Level.CompareTo(other.Level);
        }

        int IComparable.CompareTo(object other)
        {
            return CompareTo(other as ItemCraftData);
        }
    }
}
