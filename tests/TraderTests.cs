/*
 * Tests the trader example's EntityTrader: stock, price and time formulas, buying, requests,
 * selling in packs or one by one, promotions and speed-ups, hiring, saving and a legacy save. The
 * constructor clears the trader's save subscription, builds the scene, writes a level-3 save
 * before the first frame and caches that scene's trader in t. Load replaces the save, reloads the
 * player and returns the trader then current, a new object after each load. Send fills two slots
 * and sells them as a pack, which the selling tests build on.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using UnityEngine;
using Xunit;
using static TraderExample;
using Flagged = EntityTrader.ItemFlagged;

public class TraderTests : IDisposable
{
    const int Coins = 1, Gems = 2, Xp = 3, Wheat = 4, Corn = 5, Carrot = 6, Eggs = 9, Bolt = 10, Plank = 11;
    readonly string dir = Path.Combine(Path.GetTempPath(), "trader-" + Guid.NewGuid().ToString("N"));
    readonly ItemDatabase db = ItemDatabase.instance;
    EntityTrader t;

    /// <summary>
    /// The example's scene, its player loaded at level 3 with a new player's items; an earlier
    /// scene's trader reads no save.
    /// </summary>
    public TraderTests()
    {
        EngineHost.Start();
        EngineHost.PersistentDataPath = dir;
        Directory.CreateDirectory(dir);
        PlayerData.SerializationUnsubscribe("trader");
        Scene();
        // Written before the first frame runs, so the player loads at level 3.
        File.WriteAllText(Player.SavePath, "{\"level\":3}");
        EngineHost.Frame();
        t = Trader;
    }

    public void Dispose()
    {
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// Single quotes become double quotes so saves can be written inline.
    /// </summary>
    static EntityTrader Load(string save)
    {
        File.WriteAllText(Player.SavePath, save.Replace('\'', '"'));
        player.Load();
        return Trader;
    }

    static int[] Held(params int[] ids)
    {
        return Array.ConvertAll(ids, player.Items.ItemCount);
    }

    /// <summary>
    /// Sends 5 wheat, 3 corn: 690 s.
    /// </summary>
    EntityTrader.ItemTimed[] Send()
    {
        // Slots 0 and 1 take 5 wheat and 3 corn, and Sell must accept the pack.
        t.SellingLoad(0, new Item(Wheat, 5));
        t.SellingLoad(1, new Item(Corn, 3));
        Assert.True(t.Sell());
        return new[] { t.SellingGetItem(0), t.SellingGetItem(1) };
    }

    [Fact]
    public void StockComesOnRepairGrowsOnLevelUpAndIsRenewedAtAnHour()
    {
        // From an empty save there is no stock until 30 experience brings 3 items; 120 more adds a
        // fourth and keeps the first three.
        t = Load("{}");
        Assert.Empty(t.Items);
        player.Items.AddItem(Xp, 30, null, 0);
        Assert.Equal(3, t.Items.Count);
        var stock = t.Items.ToList();
        player.Items.AddItem(Xp, 120, null, 0);
        Assert.Equal(stock, t.Items.Take(3));
        Assert.Equal(4, t.Items.Count);
        stock = t.Items.ToList();
        // Saving keeps the stock, but moving CheckTime back 13 hours makes the next save renew
        // every item.
        player.Save();
        Assert.Equal(stock, t.Items);
        player.CheckTime -= 13 * 3600;
        player.Save();
        Assert.Empty(stock.Intersect(t.Items));
        t.SellingLoad(0, new Item(Wheat, 1));
        Assert.NotNull(t.SellingGetItem(0));
    }

    [Fact]
    public void PricesTimesAndCountsFollowTheFormulas()
    {
        // 3 wheat at koef 1.1 cost 10, 3 experience cost 3 and an empty stack still costs 1.
        Assert.Equal(new[] { 10, 3, 1 }, new[] { new Flagged(Wheat, 3) { PriceKoef = 1.1f }, new Flagged(Xp, 3), new Flagged(Wheat, 0) }.Select(i => i.PriceItem().Count));
        Flagged wheat = new Flagged(Wheat, 1), plank = new Flagged(Plank, 1);
        wheat.Init(t);
        plank.Init(t);
        // Init draws the koef within a range per item, 1 to 1.2 for wheat and 3 to 3.6 for planks.
        Assert.True(wheat.PriceKoef >= 1 && wheat.PriceKoef <= 1.2f && plank.PriceKoef >= 3 && plank.PriceKoef <= 3.6f);
        Assert.Equal(120, t.GetWaitTime(new Item(Xp, 5)));
        Assert.Equal(new[] { 54, 4 }, new[] { new Item(8, 2), new Item(Xp, 4) }.Select(i => t.GetSellPrice(i).Count));
        // Max sell counts are 20 wheat, 10 eggs, 5 planks, and 0 for coins or id -1.
        Assert.Equal(new[] { 20, 10, 5, 0, 0 }, new[] { Wheat, Eggs, Plank, Coins, -1 }.Select(id => t.GetMaxSellCount(db[id])));
    }

    [Fact]
    public void BuyingPaysOrOpensTheStorageDialogOrTheBank()
    {
        var i = t.Items[0];
        Flagged bought = null;
        t.OnBought += x => bought = x;
        int held = Held(i.id)[0];
        // Buying pays coins, adds the goods, marks the entry bought and raises OnBought; an item
        // not in the list reports NotInTheList.
        Assert.True(t.Buy(i) && i.IsBought && bought == i);
        Assert.Equal(new[] { 500 - i.PriceItem().Count, held + i.Count }, Held(Coins, i.id));
        Assert.Equal(EntityTrader.Result.NotInTheList, t.CanBuy(new Flagged(Wheat, 1)));

        i = t.Items[1];
        player.Items.RemoveItem(new Item(Coins, 500), null, 0);
        // Without coins buying fails and opens the bank on its coins page; with the item's storage
        // full it reports NotEnoughSpace and opens the dialog.
        Assert.False(t.Buy(i) || i.IsBought);
        Assert.Equal("UIPageSwitcher UIBank Coins", Windows());
        var storage = player.Items.GetStorage(i.id);
        player.Items.AddItem(i.id, storage.Size - storage.CurrentAmount, null, 0);
        Assert.Equal(EntityTrader.Result.NotEnoughSpace, t.CanBuy(i));
        t.Buy(i);
        Assert.EndsWith("UIDialog", Windows());

        // Two stock slots cost 4 gems and raise the stock to 5.
        t.BuyStockSlot();
        t.BuyStockSlot();
        Assert.Equal(16, Held(Gems)[0]);
        Assert.Equal(5, t.Items.Count);
    }

    [Fact]
    public void ARequestIsPaidOnceFillsAPaidRestockOrIsRefused()
    {
        // Only the first request costs anything, after which the price is null; a second request
        // replaces the item, so the paid restock fills every slot with corn and gems drop to 14.
        Assert.Equal(1, t.GetRequestPrice().Count);
        t.Request(db[Carrot]);
        t.Request(db[Corn]);
        Assert.Null(t.GetRequestPrice());
        t.BuySpeedup();
        Assert.Equal(14, Held(Gems)[0]);
        Assert.All(t.Items, i => Assert.Equal(Corn, i.id));

        // Bolts cannot be requested: a message shows and corn stays requested.
        t.Request(db[Bolt]);
        Assert.Equal("The trader cannot bring Bolt", soaring.text);
        Assert.Same(db[Corn], t.ItemRequested);
        t.Request(db[Eggs]);
        t.BuySpeedup();
        Assert.Equal(3, t.Items.Count(i => i.id != Eggs));
    }

    [Fact]
    public void APackIsPaidWhenTheTraderIsBack()
    {
        var back = 0;
        t.OnAvailable += () => back++;
        // Loading and clearing slot 2 leaves only Send's two loads in the pack; afterwards 1 wheat
        // and no corn remain.
        t.SellingLoad(2, new Item(Wheat, 1));
        t.SellingLoad(2, null);
        var sold = Send();
        t.SellingLoad(0, new Item(Wheat, 1));
        Assert.Equal(1, t.SellingGetSlot(sold[1]));
        Assert.Equal(new[] { 1, 0 }, Held(Wheat, Corn));
        Assert.Equal(sold, t.GetItemsBeeingSold());
        Assert.Empty(t.GetItemsSelling());
        Assert.InRange((t.NextAvailable - DateTime.Now).TotalSeconds, 689, 690);
        EngineHost.Seconds(1);
        Assert.False(t.IsPendingReward || back > 0);

        // Reaching every timer and NextAvailable lets the next frame raise OnAvailable once;
        // GetReward then pays 27 coins and frees the slots.
        Array.ForEach(sold, i => i.Time = Clocks.time);
        t.NextAvailable = DateTime.Now;
        EngineHost.Seconds(1);
        Assert.True(back == 1 && t.GetReward());
        Assert.Equal(527, Held(Coins)[0]);
        Assert.Null(t.SellingGetItem(0));
    }

    [Fact]
    public void ShortGoodsAreOfferedAndDecliningEmptiesTheSlots()
    {
        // Each round asks 19 wheat with 6 held; declining empties the slots and sends nothing,
        // accepting pays 6 gems and puts two entries on sale.
        for (int i = 0; i < 2; i++)
        {
            t.SellingLoad(0, new Item(Wheat, 6));
            t.SellingLoad(1, new Item(Wheat, 6));
            t.SellingLoad(2, new Item(Wheat, 7));
            Assert.False(t.Sell());
            Assert.Equal("UIPageSwitcher UIItemPurchase", Windows());
            (i == 0 ? no : yes).onClick.Invoke();
            Assert.Empty(t.GetItemsSelling());
            Assert.Equal(2 * i, t.GetItemsBeeingSold().Count);
        }
        Assert.Equal(new[] { 0, 14 }, Held(Wheat, Gems));
        Assert.False(t.Sell());
        Assert.Equal("", Windows());
    }

    [Fact]
    public void OneByOneALoadIsSentAtOnceAndAnnounced()
    {
        // With SellAsPack off each load leaves as soon as it is placed, taking wheat from 6 to 4,
        // and OnRewardReady fires on the first frame after its time.
        t.SellAsPack = false;
        Item ready = null;
        t.OnRewardReady += i => ready = i;
        t.SellingLoad(1, new Item(Corn, 3));
        t.SellingLoad(0, new Item(Wheat, 2));
        var item = t.SellingGetItem(0);
        Assert.Equal(4, Held(Wheat)[0]);
        Assert.InRange(item.Time - Clocks.time, t.GetWaitTime(item) - 1, t.GetWaitTime(item));
        item.Time = Clocks.time + 1;
        // Waits in real time until Clocks.time reaches the item's time.
        while (Clocks.time < item.Time)
            Thread.Sleep(20);
        EngineHost.Seconds(1);
        Assert.Same(item, ready);
    }

    [Fact]
    public void APromotionIsFreeOnceADaySpeedUpsCostGems()
    {
        var sold = Send();
        // The daily free promotion cuts the time left to SpeedupWaitTime, 60 s here, and the next
        // costs 1.
        t.SpeedupWaitTime = new Expression("60");
        Assert.Equal(0, t.SellPromotePrice(sold[0]).Count);
        t.SellPromote(sold[0]);
        Assert.InRange(sold[0].Time - Clocks.time, 59, 60);
        Assert.False(t.CanSellPromote());
        Assert.Equal(1, t.SellPromotePrice(sold[1]).Count);

        // The speed-up costs 2 gems, ends both timers and frees the promotion again; a fifth sell
        // slot costs 1 more, leaving 17.
        Assert.Equal(2, t.SellSpeedUpPrice());
        t.SellSpeedup();
        Assert.True(sold.All(i => i.TimerReached) && t.CanSellPromote());
        t.BuySellSlot();
        Assert.Equal(17, Held(Gems)[0]);
        Assert.Equal(5, t.MaxSellItems);
    }

    [Fact]
    public void AHiredTraderSearchesAfterTimeoutsAndSells()
    {
        Assert.Null(t.Search(db[Wheat]));
        // The two contracts cost 17 gems and end 96 hours ahead.
        t.Hire(t.HirePrices[0]);
        t.Hire(t.HirePrices[1]);
        Assert.Equal(3, Held(Gems)[0]);
        Assert.InRange(t.ContractEndTime - Clocks.time, 96 * 3600 - 1, 96 * 3600);

        var found = t.Search(db[Wheat]);
        // The i-th stack holds 10<<i to 20*(i+1), so 10–20, 20–40 and 40–60, at koef 2 to 2.5.
        for (int i = 0; i < 3; i++)
            Assert.True(found[i].Count >= 10 << i && found[i].Count <= 20 * (i + 1) && found[i].PriceKoef >= 2 && found[i].PriceKoef <= 2.5f);
        // A second search waits for NextSearchTime; buying a found stack pays coins, adds it
        // beside the 6 wheat and clears FoundItems.
        Assert.Null(t.Search(db[Wheat]));
        t.NextSearchTime = Clocks.time - 1;
        found = t.Search(db[Wheat]);
        t.BuyHired(found[0]);
        Assert.Equal(new[] { 500 - found[0].PriceItem().Count, 6 + found[0].Count }, Held(Coins, Wheat));
        Assert.Null(t.FoundItems);
    }

    [Fact]
    public void TheSaveKeepsAllAndADayLaterRestocks()
    {
        t.BuyStockSlot();
        t.BuySellSlot();
        t.Buy(t.Items[0]);
        var sold = Send();
        t.SellingLoad(2, new Item(Wheat, 1));
        t.SellPromote(sold[0]);
        t.Hire(t.HirePrices[0]);
        t.Search(db[Wheat]);
        t.Request(db[Carrot]);
        var state = t.Serialize().ToString();
        player.Save();
        player.Load();
        Assert.NotSame(t, Trader);
        Assert.Equal(state, Trader.Serialize().ToString());

        var save = JsonObject.Parse(File.ReadAllText(Player.SavePath));
        // A save time 25 hours back makes the load restock and free the promotion again.
        save["time"] = Clocks.time - 25 * 3600;
        Load(save.ToString());
        Assert.Equal(0, Trader.SellPromotePrice(sold[1]).Count);
        Assert.DoesNotContain(Trader.Items[0].Serialize().ToString(), state);
    }

    [Fact]
    public void ALegacySaveDropsItsGoodsOnce()
    {
        PlayerData.SerializationUnsubscribe("trader");
        // The legacy r list becomes one drop per item, wheat and corn, within 0.8 of (8, 2, 2);
        // the next save drops the trader key, so a reload drops nothing more.
        Load("{'level':3,'data':{'trader':{'r':[{'i':4,'c':2},{'i':4,'c':3},{'i':5,'c':1}]}}}");
        var drops = UnityEngine.Object.FindObjectsOfType<ItemObject>();
        Assert.Equal(new[] { "Wheat", "Corn" }, drops.Select(d => d.name));
        Assert.All(drops, d => Assert.InRange(Vector3.Distance(d.transform.position, new Vector3(8, 2, 2)), 0, 0.8f));
        player.Save();
        player.Load();
        Assert.DoesNotContain("trader", File.ReadAllText(Player.SavePath));
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<ItemObject>().Length);
    }
}
