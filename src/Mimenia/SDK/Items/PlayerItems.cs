using System;
using System.Collections.Generic;
using Mimenia.SDK.IAP;
using Mimenia.SDK.Plugins;
using UnityEngine;

namespace Mimenia.SDK.Items
{
    /// <summary>
    /// The items a player holds, the storages that limit them, and the items that wait for room.
    /// Saved as {"c": held items, "s": storage levels by tag, "q": waiting items}.
    /// </summary>
    public class PlayerItems
    {
        /// <summary>
        /// Any player's item changed: id, change (negative for a removal), source object, tag.
        /// </summary>
        public static event Action<int, int, GameObject, StatisticTag> OnGlobalItemsUpdate;
        /// <summary>
        /// A good was bought in the store.
        /// </summary>
        public static event Action<VirtualGood> OnGlobalPurchased;
        /// <summary>
        /// This player's item changed: id, change (negative for a removal), tag.
        /// </summary>
        public event Action<int, int, StatisticTag> ItemsUpdatedEvent;
        /// <summary>
        /// A change of items is shown: it flies from (or, for Drop, falls out of) its object.
        /// </summary>
        public static event Action<OnItemUpdateStack> OnItemEffect;

        private readonly Dictionary<int, int> counts = new Dictionary<int, int>();

        public Player Player { get; private set; }
        public List<Storage> Storages { get; private set; }
        /// <summary>
        /// Items added with ProcessMethod.Queue that did not fit; each is added as soon as its
        /// storage has room (after a removal or an upgrade).
        /// </summary>
        public List<Item> Queued { get; private set; }

        public ItemData Coins { get { return ItemDatabase.instance.basicCurrency; } }
        public ItemData Gems { get { return ItemDatabase.instance.bankCurrency; } }
        public ItemData Experience { get { return ItemDatabase.instance.experience; } }

        /// <summary>
        /// One shown change of an item; IsFirstItem: the player held none before.
        /// </summary>
        public class OnItemUpdateStack
        {
            public readonly int ID, Count;
            public GameObject Object;
            public readonly DisplayType Display;
            public readonly bool IsFirstItem;

            public OnItemUpdateStack(int id, int count, GameObject obj, DisplayType display, bool isFirstItem)
            {
                ID = id;
                Count = count;
                Object = obj;
                Display = display;
                IsFirstItem = isFirstItem;
            }
        }

        /// <summary>
        /// Changes kept to be shown later.
        /// </summary>
        public class EffectStack
        {
            public List<OnItemUpdateStack> Stack { get; } = new List<OnItemUpdateStack>();
        }

        private EffectStack delayed;

        /// <summary>
        /// From now on changes are kept, not shown, until EffectDelayEnd.
        /// </summary>
        public void EffectDelayBegin()
        {
            delayed = new EffectStack();
        }

        /// <summary>
        /// The changes kept since EffectDelayBegin; later ones are shown again.
        /// </summary>
        public EffectStack EffectDelayEnd()
        {
            var stack = delayed ?? new EffectStack();
            delayed = null;
            return stack;
        }

        public void EffectDelayExecute(EffectStack stack)
        {
            stack.Stack.ForEach(OnItemEffect.Execute);
        }

        public PlayerItems(Player player)
        {
            Player = player;
            Queued = new List<Item>();
            Storages = new List<Storage>();
            foreach (JsonObject data in ItemDatabase.instance.Storages)
                Storages.Add(new Storage(this, data));
        }

        public int ItemCount(int id)
        {
            int count;
            return counts.TryGetValue(id, out count) ? count : 0;
        }

        /// <summary>
        /// The storage that holds this item, or null when the item takes no room.
        /// </summary>
        public Storage GetStorage(int id)
        {
            var data = ItemDatabase.instance[id];
            if (data == null || string.IsNullOrEmpty(data.storage))
                return null;
            return Storages.Find(s => s.StorageName.Tag == data.storage);
        }

        public bool CanAddItem(int id, int count)
        {
            return GetStorageTight(id, count) == null;
        }

        public bool CanRemoveItem(Item item)
        {
            return CanRemoveItems(new[] { item });
        }

        public bool CanRemoveItems(IList<Item> items)
        {
            foreach (var item in AddItemsToListWithoutDuplicates(new List<Item>(items)))
                if (ItemCount(item.id) < item.Count)
                    return false;
            return true;
        }

        /// <summary>
        /// The storage too small to take these items besides what it holds, or null.
        /// </summary>
        public Storage GetStorageTight(int id, int count)
        {
            return GetStorageTight(new[] { new Item(id, count) });
        }

        public Storage GetStorageTight(IList<Item> items)
        {
            var needed = new Dictionary<Storage, int>();
            foreach (var item in items)
            {
                var storage = item != null && item.Count > 0 ? GetStorage(item.id) : null;
                if (storage != null)
                    needed[storage] = (needed.ContainsKey(storage) ? needed[storage] : 0) + item.Count;
            }
            foreach (var pair in needed)
                if (pair.Key.CurrentAmount + pair.Value > pair.Key.Size)
                    return pair.Key;
            return null;
        }

        public bool AddItem(int id, int count, GameObject obj, StatisticTag tag, ProcessMethod method = ProcessMethod.Queue, DisplayType display = DisplayType.Normal)
        {
            return AddItems(new[] { new Item(id, count) }, obj, tag, method, display);
        }

        public bool AddItem(Item item, GameObject obj, StatisticTag tag, ProcessMethod method, DisplayType display)
        {
            return AddItems(new[] { item }, obj, tag, method, display);
        }

        /// <summary>
        /// Adds the items as the ProcessMethod says about room (see ProcessMethod); answers false
        /// when not everything was added now. Unknown ids and counts below one are
        /// skipped.
        /// </summary>
        public bool AddItems(IList<Item> items, GameObject obj, StatisticTag tag, ProcessMethod method, DisplayType display)
        {
            if (method == ProcessMethod.Reject && GetStorageTight(items) != null)
                return false;
            bool all = true;
            foreach (var item in AddItemsToListWithoutDuplicates(new List<Item>(items)))
            {
                if (item.Count <= 0)
                    continue;
                if (item.Data == null)
                {
                    Debug.LogError("Unknown item id " + item.id);
                    continue;
                }
                int count = item.Count;
                var storage = GetStorage(item.id);
                if (storage != null && (method == ProcessMethod.Queue || method == ProcessMethod.UP))
                {
                    int room = Mathf.Max(0, storage.Size - storage.CurrentAmount);
                    if (room < count)
                    {
                        all = false;
                        if (method == ProcessMethod.Queue)
                            Queued.Add(new Item(item.id, count - room));
                        count = room;
                    }
                }
                Change(item.id, count, obj, tag, display);
            }
            return all;
        }

        public void RemoveItem(Item item, GameObject obj, StatisticTag tag, DisplayType display = DisplayType.Normal)
        {
            RemoveItems(new[] { item }, obj, tag, display);
        }

        /// <summary>
        /// Takes the items, never below zero; the room made lets waiting items in.
        /// </summary>
        public void RemoveItems(IList<Item> items, GameObject obj, StatisticTag tag, DisplayType display)
        {
            foreach (var item in AddItemsToListWithoutDuplicates(new List<Item>(items)))
                Change(item.id, -Mathf.Min(item.Count, ItemCount(item.id)), obj, tag, display);
            DeliverQueued();
        }

        /// <summary>
        /// Adds the waiting items that now fit; the rest keep waiting.
        /// </summary>
        public void DeliverQueued()
        {
            if (Queued.Count == 0)
                return;
            var waiting = Queued.ToArray();
            Queued.Clear();
            AddItems(waiting, null, StatisticTag.NONE, ProcessMethod.Queue, DisplayType.Normal);
        }

        private void Change(int id, int delta, GameObject obj, StatisticTag tag, DisplayType display)
        {
            if (delta == 0)
                return;
            counts[id] = ItemCount(id) + delta;
            if (Experience != null && id == Experience.id)
                Player.CheckLevel();
            if (ItemsUpdatedEvent != null)
                ItemsUpdatedEvent(id, delta, tag);
            if (OnGlobalItemsUpdate != null)
                OnGlobalItemsUpdate(id, delta, obj, tag);
            var effect = new OnItemUpdateStack(id, delta, obj, display, ItemCount(id) == delta);
            if (delayed != null)
                delayed.Stack.Add(effect);
            else
                OnItemEffect.Execute(effect);
        }

        /// <summary>
        /// A new list with one item per id, counts summed; the items given are not changed.
        /// </summary>
        public static List<Item> AddItemsToListWithoutDuplicates(List<Item> items)
        {
            var result = new List<Item>(items.Count);
            foreach (var item in items)
                if (item != null)
                    AddItemsToListWithoutDuplicates(item, result);
            return result;
        }

        /// <summary>
        /// Adds the item's count to the list's item of the same id, or a copy of the item to the
        /// list when it has none.
        /// </summary>
        public static void AddItemsToListWithoutDuplicates(Item item, List<Item> list)
        {
            var same = list.Find(i => i.id == item.id);
            if (same != null)
                same.Count += item.Count;
            else
                list.Add(new Item(item.id, item.Count));
        }

        public JsonObject Serialize()
        {
            var held = new List<Item>();
            foreach (var pair in counts)
                if (pair.Value != 0)
                    held.Add(new Item(pair.Key, pair.Value));
            var levels = new JsonObject();
            foreach (var storage in Storages)
                levels[storage.StorageName.Tag] = storage.StorageLevel;
            return new JsonObject
            {
                { "c", _ISerializeableHelpers.Serialize(held) },
                { "s", levels },
                { "q", _ISerializeableHelpers.Serialize(Queued) }
            };
        }

        /// <summary>
        /// Reads a save; null gives a new player's items: the starting items and first-level
        /// storages.
        /// </summary>
        public void Deserialize(JsonObject data)
        {
            counts.Clear();
            Queued.Clear();
            var levels = JSONHelper.Get<JsonObject>(data, "s");
            foreach (var storage in Storages)
                storage.StorageLevel = JSONHelper.Get(levels, storage.StorageName.Tag, 1);
            var held = data == null ? ItemDatabase.instance.StartItems : ReadItems(data, "c");
            foreach (var item in held)
                counts[item.id] = ItemCount(item.id) + item.Count;
            Queued.AddRange(ReadItems(data, "q"));
        }

        private static IList<Item> ReadItems(JsonObject data, string key)
        {
            var array = JSONHelper.Get<JsonArray>(data, key);
            return array != null ? _ISerializeableHelpers.Deserialize<Item>(array) : new Item[0];
        }
    }
}
