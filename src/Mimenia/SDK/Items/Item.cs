namespace Mimenia.SDK.Items
{
    /// <summary>
    /// A count of one item type, as held, paid or given. Saved as {"i": id, "c": count}.
    /// </summary>
    public class Item
    {
        public int id { get; protected set; }
        public int Count { get; set; }

        /// <summary>
        /// The item's entry in the ItemDatabase; null for an unknown id.
        /// </summary>
        public ItemData Data
        {
            get { return ItemDatabase.instance[id]; }
        }

        public ItemCategory Category
        {
            get { return Data != null ? Data.category : default(ItemCategory); }
        }

        public Item()
        {
            id = -1;
        }

        public Item(int id, int count)
        {
            this.id = id;
            Count = count;
        }

        public Item(Item item) : this(item.id, item.Count)
        {
        }

        public Item(ItemData data, int count) : this(data != null ? data.id : -1, count)
        {
        }

        public Item(JsonObject data)
        {
            Deserialize(data);
        }

        public virtual JsonObject Serialize()
        {
            return new JsonObject { { "i", id }, { "c", Count } };
        }

        public virtual void Deserialize(JsonObject data)
        {
            id = JSONHelper.Get(data, "i", -1);
            Count = JSONHelper.Get(data, "c", 0);
        }

        public override string ToString()
        {
            return string.Format("{0} x{1}", Data != null ? Data.name : id.ToString(), Count);
        }
    }
}
