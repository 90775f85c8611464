/*
 * Charges the player for items, either from what they already hold or by turning missing items
 * into a gem cost. Each overload that takes quest tasks, a recipe or a single item first builds a
 * list of Item and hands it to the list overload of the same family. The list overloads compare
 * the list with Player.Current.Items. A shortfall in basic currency opens the coin bank page.
 * Other shortfalls are priced in gems through GetHardPrice and are either confirmed in a
 * UIItemPurchase window through ShowBuyDialog or, in the Fast variants, charged at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Quests;
using System.Linq;

public static class Payment
{
    public delegate void EventHandler();
    private static GUIManager gui { get { return GUIManager.Instance; } }

    #region Pay

    /// <summary>
    /// Each task becomes an Item with the task's item id and count, so the quest requirements are
    /// paid like any other price.
    /// </summary>
    public static void Pay(IEnumerable<QuestTask> tasks, StatisticTag pStatisticTag, EventHandler payAcceptedFunc, EventHandler payDeclinedFunc, GameObject obj)
    {
        List<Item> items = new List<Item>();
        foreach(QuestTask k in tasks)
            items.Add(new Item(k.itemID, k.itemCount));
        Pay(items, pStatisticTag, payAcceptedFunc, payDeclinedFunc, obj);
    }
    public static void Pay(ItemCraftData recepie, StatisticTag pStatisticTag, EventHandler payAcceptedFunc, EventHandler payDeclinedFunc, GameObject obj)
    {
        List<Item> items = new List<Item>();
        foreach (Item item in recepie.Components)
        {
            items.Add(new Item(item.id, item.Count));
        }
        Pay(items, pStatisticTag, payAcceptedFunc, payDeclinedFunc, obj);
    }
    /// <summary>
    /// A currency price is never converted to gems: it is either fully affordable or the bank page
    /// for that currency opens after the decline callback runs.
    /// </summary>
    public static void Pay(Item item, StatisticTag pStatisticTag, EventHandler payAcceptedFunc, EventHandler payDeclinedFunc, GameObject obj)
    {
        if (item.Category == ItemCategory.Currency)
        {
            List<Item> items = new List<Item>() { item };
            if (Player.Current.Items.CanRemoveItems(items))
            {
                Player.Current.Items.RemoveItems(items, obj, pStatisticTag, DisplayType.Normal);
                if (payAcceptedFunc != null) payAcceptedFunc();
            }
            else
            {
                if (payDeclinedFunc != null) payDeclinedFunc();
                UIBank.ShowPage(item.id);
            }
            return;
        }
        Pay(new List<Item>() { item }, pStatisticTag, payAcceptedFunc, payDeclinedFunc, obj);
    }
    /// <summary>
    /// Takes the full price from inventory. Missing non-currency items can be covered with gems,
    /// and the player keeps none of the items involved.
    /// </summary>
    public static void Pay(IList<Item> price, StatisticTag pStatisticTag, EventHandler payAcceptedFunc, EventHandler payDeclinedFunc, GameObject obj)
    {
        List<Item> resourceShortage = GetResourceShortage(price);
        if (resourceShortage.Count == 0)
        {
            Player.Current.Items.RemoveItems(price, obj, pStatisticTag, DisplayType.Normal);
            if (payAcceptedFunc != null) payAcceptedFunc();
            return;
        }
        // If any basic currency is missing, only the coin page opens. Neither callback runs, and
        // nothing is removed.
        foreach (Item i in resourceShortage)
            if (i.id == ItemDatabase.instance.basicCurrencyId)
            {
                UIBank.ShowCoins();
                return;
            }
        // Computed once, when the dialog opens. The yes handler charges this amount even if the
        // inventory changes while the window is shown.
        int gemPrice = GetHardPrice(resourceShortage);
        ShowBuyDialog(resourceShortage, () =>
        {
            int idGem = Player.Current.Items.Gems.id;
            List<Item> gemPriceList = new List<Item>() { new Item(idGem, gemPrice) };
            // The gem balance is checked again at confirmation time, because the dialog can stay
            // open while the balance changes.
            if (Player.Current.Items.CanRemoveItems(gemPriceList))
            {
                Player.Current.Items.RemoveItems(gemPriceList, obj, pStatisticTag, DisplayType.Normal);
                // Removes whatever the player holds of each price item, up to its count, because
                // the gems paid for the rest. Example: price 5 wood with 3 held gives a shortage
                // of 2, so the gem price of 2 wood is charged and the 3 held wood are removed.
                Payment.RemoveItems(price, obj, pStatisticTag);
                if (payAcceptedFunc != null) payAcceptedFunc();
            }
            else
            {
                UIBank.ShowGem();
                if (payDeclinedFunc != null) payDeclinedFunc();
            }
        }, payDeclinedFunc, gemPrice);
    }
    #endregion
    #region PurchaseExact

    /// <summary>
    /// Buys the given items outright with gems, whatever the player already holds, and adds them to
    /// inventory.
    /// </summary>
    public static void PurchaseExact(Item item, StatisticTag pStatisticTag, EventHandler payAcceptedFunc, EventHandler payDeclinedFunc, GameObject obj)
    {
        PurchaseExact(new List<Item>() { item }, pStatisticTag, payAcceptedFunc, payDeclinedFunc, obj);
    }
    public static void PurchaseExact(ItemCraftData recepie, StatisticTag pStatisticTag, EventHandler payAcceptedFunc, EventHandler payDeclinedFunc, GameObject obj)
    {
        List<Item> items = new List<Item>();
        foreach (Item item in recepie.Components)
        {
            items.Add(new Item(item.id, item.Count));
        }
        PurchaseExact(items, pStatisticTag, payAcceptedFunc, payDeclinedFunc, obj);
    }
    public static void PurchaseExact(List<Item> items, StatisticTag pStatisticTag, EventHandler payAcceptedFunc, EventHandler payDeclinedFunc, GameObject obj)
    {
        // Basic currency cannot be bought this way. Its presence anywhere in the list sends the
        // player to the coin page without running either callback.
        foreach (Item i in items)
            if (i.id == ItemDatabase.instance.basicCurrencyId)
            {
                UIBank.ShowCoins();
                return;
            }
        int gemPrice = GetHardPrice(items);
        ShowBuyDialog(items, () =>
        {
            int idGem = Player.Current.Items.Gems.id;
            List<Item> gemPriceList = new List<Item>() { new Item(idGem, gemPrice) };
            if (Player.Current.Items.CanRemoveItems(gemPriceList))
            {
                Player.Current.Items.RemoveItems(gemPriceList, obj, pStatisticTag, DisplayType.Normal);
                // Added with ProcessMethod.NoCheck once the gems have been taken.
                Player.Current.Items.AddItems(items, obj, pStatisticTag, ProcessMethod.NoCheck, DisplayType.Normal);

                if (payAcceptedFunc != null) payAcceptedFunc();
            }
            else
            {
                UIBank.ShowGem();
                if (payDeclinedFunc != null) payDeclinedFunc();
            }
        }, payDeclinedFunc, gemPrice);
    }
    #endregion
    #region FastPurchaseExact
    public static void FastPurchaseExact(Item item, StatisticTag pStatisticTag, EventHandler payAcceptedFunc, GameObject obj)
    {
        FastPurchaseExact(new List<Item>(){item}, pStatisticTag, payAcceptedFunc, obj);
    }
    /// <summary>
    /// Same purchase as PurchaseExact but with no confirmation window. The declined case has no
    /// callback; only a bank page opens.
    /// </summary>
    public static void FastPurchaseExact(List<Item> items, StatisticTag pStatisticTag, EventHandler payAcceptedFunc, GameObject obj)
    {
        int gemPrice = GetHardPrice(items);
        int idGem = Player.Current.Items.Gems.id;
        List<Item> gemPriceList = new List<Item>() { new Item(idGem, gemPrice) };
        if (Player.Current.Items.CanRemoveItems(gemPriceList))
        {
            Player.Current.Items.RemoveItems(gemPriceList, obj, pStatisticTag, DisplayType.Normal);                
            Player.Current.Items.AddItems(items, null, pStatisticTag, ProcessMethod.NoCheck, DisplayType.Normal);
            if (payAcceptedFunc != null) payAcceptedFunc();
            return;
        }
        // Reached only when gems are insufficient: a list containing basic currency shows the coin
        // page, and any other list shows the gem page.
        foreach (Item i in items)
            if (i.id == ItemDatabase.instance.basicCurrencyId)
            {
                UIBank.ShowCoins();
                return;
            }
        UIBank.ShowGem();            
    }
    #endregion
    #region PurchaseShortage
    public static void PurchaseShortage(Item item, StatisticTag pStatisticTag, EventHandler payAcceptedFunc, EventHandler payDeclinedFunc, GameObject obj)
    {
        PurchaseShortage(new List<Item>() { item }, pStatisticTag, payAcceptedFunc, payDeclinedFunc, obj);
    }
    public static void PurchaseShortage(ItemCraftData recepie, StatisticTag pStatisticTag, EventHandler payAcceptedFunc, EventHandler payDeclinedFunc, GameObject obj)
    {
        List<Item> items = new List<Item>();
        foreach (Item item in recepie.Components)
        {
            items.Add(new Item(item.id, item.Count));
        }
        PurchaseShortage(items, pStatisticTag, payAcceptedFunc, payDeclinedFunc, obj);
    }
    /// <summary>
    /// Tops the inventory up to the requested amounts without consuming anything. If nothing is
    /// missing, the accepted callback runs at once.
    /// </summary>
    public static void PurchaseShortage(List<Item> items, StatisticTag pStatisticTag, EventHandler payAcceptedFunc, EventHandler payDeclinedFunc, GameObject obj)
    {
        List<Item> shortage = GetResourceShortage(items);
        if (shortage.Count == 0)
        {
            if (payAcceptedFunc != null) payAcceptedFunc();
            return;
        }
        foreach (Item i in shortage)
            if (i.id == ItemDatabase.instance.basicCurrencyId)
            {
                UIBank.ShowCoins();
                return;
            }
        int gemPrice = GetHardPrice(shortage);
        ShowBuyDialog(shortage, () =>
        {
            int idGem = Player.Current.Items.Gems.id;
            List<Item> gemPriceList = new List<Item>() { new Item(idGem, gemPrice) };
            if (Player.Current.Items.CanRemoveItems(gemPriceList))
            {
                Player.Current.Items.RemoveItems(gemPriceList, obj, pStatisticTag, DisplayType.Normal);
                // Only the missing amounts are added, so the player ends up holding exactly the
                // requested counts of each item.
                Player.Current.Items.AddItems(shortage, null, pStatisticTag, ProcessMethod.NoCheck, DisplayType.Normal);

                if (payAcceptedFunc != null) payAcceptedFunc();
            }
            else
            {
                UIBank.ShowGem();
                if (payDeclinedFunc != null) payDeclinedFunc();
            }
        }, payDeclinedFunc, gemPrice);
    }
    #endregion
    #region FastPurchaseShortage
    public static void FastPurchaseShortage(Item item, StatisticTag pStatisticTag, EventHandler payAcceptedFunc, GameObject obj)
    {
        FastPurchaseShortage(new List<Item>() { item }, pStatisticTag, payAcceptedFunc, obj);
    }
    /// <summary>
    /// Like PurchaseShortage but with no dialog. If storage refuses the items, the extend-storage
    /// window opens and no gems are taken.
    /// </summary>
    public static void FastPurchaseShortage(List<Item> items, StatisticTag pStatisticTag, EventHandler payAcceptedFunc, GameObject obj)
    {
        List<Item> shortage = GetResourceShortage(items);
        if (shortage.Count == 0)
        {
            if (payAcceptedFunc != null) payAcceptedFunc();
            return;
        }
        foreach (Item i in shortage)
            if (i.id == ItemDatabase.instance.basicCurrencyId)
            {
                UIBank.ShowCoins();
                return;
            }
        int gemPrice = GetHardPrice(shortage);
        int idGem = Player.Current.Items.Gems.id;
        List<Item> gemPriceList = new List<Item>() { new Item(idGem, gemPrice) };
        if (Player.Current.Items.CanRemoveItems(gemPriceList))
        {
            // The items are added before the gems are removed. With ProcessMethod.Reject, a false
            // return means nothing fitted, and the early return leaves the gem balance untouched.
            if (!Player.Current.Items.AddItems(shortage, null, pStatisticTag, ProcessMethod.Reject, DisplayType.Normal))
            {
                UIExtendStorageInterface.Show(shortage);
                return;
            }
            Player.Current.Items.RemoveItems(gemPriceList, obj, pStatisticTag, DisplayType.Normal);

            if (payAcceptedFunc != null) payAcceptedFunc();
        }
        else
        {
            UIBank.ShowGem();
        }
    }
    #endregion
    /// <summary>
    /// Returns, for each entry, the count still needed after subtracting what the player holds,
    /// keeping only positive results. Example: need 5, hold 3 gives (id, 2); hold 7 drops the
    /// entry. Entries with the same id are each compared against the full held count.
    /// </summary>
    static List<Item> GetResourceShortage(IList<Item> price)
    {
        List<Item> l = new List<Item>();
        foreach (Item item in price)
        {
            int shortage = item.Count - Player.Current.Items.ItemCount(item.id);
            if (shortage > 0)
            {
                l.Add(new Item(item.id, shortage));
            }
        }
        return l;
    }
    static List<Item> GetLastResource(IList<Item> price)
    {
        List<Item> l = new List<Item>();
        foreach (Item item in price)
        {
            if (EntityFarm.IsLastSeed(item, null))
            {
                l.Add(new Item(item.id, item.Count));
            }
        }
        return l;
    }
    /// <summary>
    /// Sums the per-item prices, so the currency rounding in the single-item overload applies to
    /// each entry separately.
    /// </summary>
    public static int GetHardPrice(List<Item> items)
    {
        int sum = 0;
        foreach(var item in items)
        {
            sum += GetHardPrice(item);
        }
        return sum;
    }
    public static int GetHardPrice(Item item)
    {
        // Basic currency is converted with SoftToHard and rounded up. For example, 10 coins at a
        // rate of 0.25 gives 2.5, which rounds up to 3 gems. Any other item costs its count times
        // its data's hardPrice.
        return (item.id == ItemDatabase.instance.basicCurrencyId)
            ? Mathf.CeilToInt(item.Count * ItemDatabase.instance.SoftToHard)
            : item.Count * item.Data.hardPrice;
    }
    public static int GetShortageHardPrice(List<Item> items)
    {
        return GetHardPrice(GetResourceShortage(items));
    }
    /// <summary>
    /// Returns 0 when the held amount already covers the count. Otherwise it prices only the
    /// difference.
    /// </summary>
    public static int GetShortageHardPrice(Item item)
    {
        int amount = Player.Current.Items.ItemCount(item.id);
        if (amount >= item.Count) return 0;
        return GetHardPrice(new Item(item.id, item.Count - amount));
    }
    /// <summary>
    /// Opens the gem confirmation window, with action wired to yes and decline wired to no.
    /// </summary>
    static void ShowBuyDialog(List<Item> shortage, EventHandler action, EventHandler decline, int gemPrice)
    {
        // When a purchase window is already active or the page cannot be found, the method returns
        // without running either callback.
        if (UIItemPurchase.Active) return;
        var ui = UIPageSwitcher.GetPage<UIItemPurchase>();
        if (!ui) return;
        // The callbacks are set before the page is shown and filled, so the window already carries
        // them when it opens.
        ui.YesCallback = action;
        ui.NoCallback = decline;
        UIPageSwitcher.ShowPage<UIItemPurchase>();
        ui.PrepareWindow("item_opportunity_to_purchase", gemPrice, Player.Current.Items.Gems, shortage);
    }
    /// <summary>
    /// Removes, for each entry, the smaller of its count and the held amount.
    /// </summary>
    static void RemoveItems(IList<Item> items, GameObject obj, StatisticTag pStatisticTag)
    {
        foreach (Item item in items)
        {
            int shortage = item.Count - Player.Current.Items.ItemCount(item.id);
            if (shortage <= 0)
            {                
                Player.Current.Items.RemoveItems(new List<Item>() { new Item(item.id, item.Count) }, obj, pStatisticTag, DisplayType.Normal);
            }
            else
            {
                Player.Current.Items.RemoveItems(new List<Item>() { new Item(item.id, Player.Current.Items.ItemCount(item.id)) }, obj, pStatisticTag, DisplayType.Normal);
            }
        }
    }
    /// <summary>
    /// Extension method that invokes a handler only when it is non-null.
    /// </summary>
    public static void Execute(this Payment.EventHandler _handler)
    {
        if (_handler != null)
            _handler();
    }
}
