/*
 * Serializable holder of an id and count that exposes them as a cached Item, directly or by
 * implicit conversion.
 */
namespace Mimenia.SDK.Items
{
    [System.Serializable]
    public class ItemLight
    {
        private Item asItem;
        /// <summary>
        /// The Item is built once on first access and then reused, so later edits to id or Count do
        /// not reach it.
        /// </summary>
        public Item AsItem => asItem ?? (asItem = new Item(id, Count));
        public static implicit operator Item(ItemLight _item)
        {
            if (_item == null) return null;
            return _item.AsItem;
        }

        public int id;
        public int Count;

        public ItemData Data => AsItem != null ? AsItem.Data : null;

        public static Item[] AsItems(System.Collections.Generic.IList<ItemLight> _items)
        {
            var result = new Item[_items.Count];
            for (int i = _items.Count - 1; i >= 0; i--)
                result[i] = _items[i].AsItem;
            return result;
        }
    }
}
