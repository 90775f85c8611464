using System.Collections.Generic;
using Mimenia.SDK.Items;
using UnityEngine;

namespace Mimenia.SDK
{
    /// <summary>
    /// The item table, read once from Resources/Items.json: the items, the currencies, the
    /// storages, a new player's items and the experience each level needs.
    /// </summary>
    public class ItemDatabase
    {
        private static ItemDatabase _instance;
        private readonly Dictionary<int, ItemData> items = new Dictionary<int, ItemData>();

        public static ItemDatabase instance
        {
            get { return _instance ?? (_instance = new ItemDatabase(JsonObject.Parse(Resources.Load<TextAsset>("Items").text))); }
        }

        /// <summary>
        /// The item of that id, or null for an unknown id (such as -1).
        /// </summary>
        public ItemData this[int id]
        {
            get
            {
                ItemData data;
                return items.TryGetValue(id, out data) ? data : null;
            }
        }

        public IEnumerable<ItemData> All { get { return items.Values; } }
        /// <summary>
        /// Coins: prices in basicPrice.
        /// </summary>
        public ItemData basicCurrency { get; private set; }
        /// <summary>
        /// Gems: prices in hardPrice.
        /// </summary>
        public ItemData bankCurrency { get; private set; }
        public ItemData experience { get; private set; }
        public int basicCurrencyId { get { return basicCurrency.id; } }
        public int bankCurrencyId { get { return bankCurrency.id; } }
        /// <summary>
        /// Gems per coin; a coin price in gems is rounded up.
        /// </summary>
        public float SoftToHard { get; private set; }
        /// <summary>
        /// The highest item id.
        /// </summary>
        public int maxID { get; private set; }
        /// <summary>
        /// One JsonObject per storage: "tag", "icon", "sizes" (per level), "prices" (an item list
        /// per level).
        /// </summary>
        public JsonArray Storages { get; private set; }
        public List<Item> StartItems { get; private set; }
        /// <summary>
        /// Levels[n - 1] is the total experience level n needs; Levels[0] is 0.
        /// </summary>
        public int[] Levels { get; private set; }

        private ItemDatabase(JsonObject data)
        {
            foreach (JsonObject json in data.Get("items", new JsonArray()))
            {
                var item = new ItemData
                {
                    id = json.Get("id", -1),
                    name = json.Get("name", ""),
                    category = json.Get("category", ItemCategory.Goods),
                    basicPrice = json.Get("basicPrice", 0),
                    hardPrice = json.Get("hardPrice", 0),
                    storage = json.Get("storage", (string)null)
                };
                item.icon = Resources.Load<Sprite>("Icons/" + json.Get("icon", item.name));
                items[item.id] = item;
                maxID = Mathf.Max(maxID, item.id);
            }
            basicCurrency = this[data.Get("basicCurrency", -1)];
            bankCurrency = this[data.Get("bankCurrency", -1)];
            experience = this[data.Get("experience", -1)];
            SoftToHard = data.Get("SoftToHard", 0f);
            Storages = data.Get("storages", new JsonArray());
            StartItems = new List<Item>(_ISerializeableHelpers.Deserialize<Item>(data.Get("start", new JsonArray())));
            var levels = data.Get("levels", new JsonArray());
            Levels = levels.ConvertAll(l => System.Convert.ToInt32(l)).ToArray();
        }
    }
}
