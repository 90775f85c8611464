using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;

namespace Mimenia.SDK
{
    /// <summary>
    /// A player's storage: it holds up to Size units of the items whose storage tag is its own,
    /// and grows a level at a time for a price. Sizes and prices per level come from the
    /// "storages" table of Resources/Items.json; past the table each level adds the last step
    /// again for the last price.
    /// </summary>
    public class Storage
    {
        /// <summary>
        /// A storage was upgraded: the storage and the object that showed it (null here).
        /// </summary>
        public static event Action<Storage, GameObject> OnStorageUpdate;

        private readonly int[] sizes;
        private readonly List<Item>[] prices;

        public PlayerItems Owner { get; private set; }
        public StorageName StorageName { get; private set; }
        /// <summary>
        /// 1 for a new storage.
        /// </summary>
        public int StorageLevel { get; internal set; }
        public Sprite StorageIcon { get; private set; }

        public Storage(PlayerItems owner, JsonObject data)
        {
            Owner = owner;
            StorageName = new StorageName(data.Get("tag", ""));
            StorageIcon = Resources.Load<Sprite>("Icons/" + data.Get("icon", StorageName.Tag));
            StorageLevel = 1;
            var sizeList = data.Get("sizes", new JsonArray());
            sizes = new int[sizeList.Count];
            for (int i = 0; i < sizes.Length; i++)
                sizes[i] = Convert.ToInt32(sizeList[i]);
            var priceList = data.Get("prices", new JsonArray());
            prices = new List<Item>[priceList.Count];
            for (int i = 0; i < prices.Length; i++)
                prices[i] = new List<Item>(_ISerializeableHelpers.Deserialize<Item>((JsonArray)priceList[i]));
        }

        public int Size
        {
            get { return SizeAt(StorageLevel); }
        }

        /// <summary>
        /// The size after the next upgrade.
        /// </summary>
        public int NextSize
        {
            get { return SizeAt(StorageLevel + 1); }
        }

        /// <summary>
        /// How many units it holds now.
        /// </summary>
        public int CurrentAmount
        {
            get
            {
                int amount = 0;
                foreach (var data in ItemDatabase.instance.All)
                    if (data.storage == StorageName.Tag)
                        amount += Owner.ItemCount(data.id);
                return amount;
            }
        }

        private int SizeAt(int level)
        {
            int last = sizes.Length - 1;
            if (level - 1 <= last)
                return sizes[Mathf.Max(0, level - 1)];
            int step = last > 0 ? sizes[last] - sizes[last - 1] : 0;
            return sizes[last] + (level - 1 - last) * step;
        }

        /// <summary>
        /// What the next upgrade costs (a new list each call).
        /// </summary>
        public List<Item> UpgradePrice()
        {
            var price = prices[Mathf.Min(StorageLevel - 1, prices.Length - 1)];
            return price.ConvertAll(i => new Item(i));
        }

        /// <summary>
        /// Pays the upgrade price and grows a level, letting waiting items in; false, with nothing
        /// paid, when the player cannot afford it.
        /// </summary>
        public bool TryUpgrade()
        {
            var price = UpgradePrice();
            if (!Owner.CanRemoveItems(price))
                return false;
            Owner.RemoveItems(price, null, StatisticTag.STORAGE_UPGRADE, DisplayType.Normal);
            StorageLevel++;
            Owner.DeliverQueued();
            if (OnStorageUpdate != null)
                OnStorageUpdate(this, null);
            return true;
        }
    }
}
