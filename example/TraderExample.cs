/*
 * Builds a minimal scene: a GUI with the bank, a purchase offer and a dialog, a floating text, and
 * a player with citizen quests. It then calls the "Trader" entity's methods in the order its
 * window would. After each step it prints the player's level, the trader's stock with prices, the
 * selling slots, the coin, gem and wheat counts, the open windows and any floating text. Timers
 * are forced to end by setting them to the current clock instead of waiting out real durations.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The trader, its jobs called as its window would.
/// </summary>
public static class TraderExample
{
    /// <summary>
    /// Static so Scene, Run and Windows share the same player, text and buttons.
    /// </summary>
    public static Player player;
    public static Text soaring;
    public static Button yes, no;
    static Transform gui;

    /// <summary>
    /// Looked up by name on every read; the cast throws if that entity is not an EntityTrader.
    /// </summary>
    public static EntityTrader Trader
    {
        get { return (EntityTrader)player.Entities.GetEntity("Trader"); }
    }

    public static void Run()
    {
        EngineHost.Start();
        EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "trader-example");
        if (Directory.Exists(EngineHost.PersistentDataPath))
            Directory.Delete(EngineHost.PersistentDataPath, true);
        // A fixed seed makes whatever is drawn from UnityEngine.Random repeat between runs.
        UnityEngine.Random.InitState(5);
        Scene();
        EngineHost.Frame();
        var items = player.Items;
        var db = ItemDatabase.instance;
        var t = Trader;
        Action<string, Action> step = (what, act) =>
        {
            Console.Write(what + ":");
            act();
            // An empty selling slot is null, so `?.` skips the timer check and the slot prints as
            // nothing.
            Console.WriteLine(" level {0}, stock {1} | selling {2} | {3} coins, {4} gems, {5} wheat {6}{7}", player.level, string.Join(", ", t.Items.Select(i => i + " $" + i.PriceItem().Count + (i.IsBought ? " sold" : ""))),
                string.Join(", ", Enumerable.Range(0, t.MaxSellItems).Select(t.SellingGetItem).Select(i => i + (i?.TimerReached == true ? " done" : ""))), items.ItemCount(1), items.ItemCount(2), items.ItemCount(4), Windows(), soaring.text);
            // Cleared after printing, so each line shows only text that floated up during its own
            // step.
            soaring.text = "";
        };
        // Item 3 is the xp item, as the label says.
        step("Level 1, +30 xp", () => items.AddItem(3, 30, null, 0));
        // Subscribed after the first step, so messages appear only from the buy onward.
        t.OnAvailable += () => Console.Write(" back;");
        t.OnRewardReady += i => Console.Write(" ready " + i + ";");
        step("Buy 1st", () => t.Buy(t.Items[0]));
        step("Buy a slot", t.BuyStockSlot);
        step("Restock", t.BuySpeedup);
        step("Load 5 wheat, 3 corn, send", () =>
        {
            t.SellingLoad(0, new Item(4, 5));
            t.SellingLoad(1, new Item(5, 3));
            // Price, wait time and max count are printed before Sell empties the slots.
            Console.Write(" {0} in {1} s; wheat: up to {2};", t.GetSellPrice(new Item(4, 5)), t.GetWaitTime(new Item(4, 5), new Item(5, 3)), t.GetMaxSellCount(db[4]));
            t.Sell();
        });
        step("Timers pass", () =>
        {
            // Setting every sold item's Time and NextAvailable to now, then advancing a second,
            // ends both timers without real waiting.
            t.GetItemsBeeingSold().ForEach(i => ((EntityTrader.ItemTimed)i).Time = Clocks.time);
            t.NextAvailable = DateTime.Now;
            EngineHost.Seconds(1);
        });
        step("Collect, load 1 wheat twice, send", () => { t.GetReward(); t.SellingLoad(0, new Item(4, 1)); t.SellingLoad(1, new Item(4, 1)); t.Sell(); });
        step("Yes", yes.onClick.Invoke);
        // The label's price is read when the call is built, before the promotion runs; the same
        // holds at the speed-up and request steps.
        step("Promote for " + t.SellPromotePrice(t.SellingGetItem(0)), () => t.SellPromote(t.SellingGetItem(0)));
        step("Speed up for " + t.SellSpeedUpPrice() + " gems, 1 s", () => { t.SellSpeedup(); EngineHost.Seconds(1); });
        step("Collect, buy a selling slot", () => { t.GetReward(); t.BuySellSlot(); });
        step("One by one: load 1 carrot, 1 s", () =>
        {
            t.SellAsPack = false;
            t.SellingLoad(0, new Item(6, 1));
            // The chained assignment gives end the same value set on the slot's Time.
            var end = t.SellingGetItem(0).Time = Clocks.time + 1;
            // Waits in real time, polling every 50 ms, until Clocks.time reaches the set end.
            while (Clocks.time < end)
                Thread.Sleep(50);
            EngineHost.Seconds(1);
        });
        step("Hire, search wheat", () => { t.Hire(t.HirePrices[0]); Console.Write(" found " + string.Join(", ", t.Search(db[4]).Select(i => i + " $" + i.PriceItem().Count)) + ";"); });
        step("Buy 1st found", () => t.BuyHired(t.FoundItems[0]));
        step("Request carrot for " + t.GetRequestPrice() + ", restock", () => { t.Request(db[6]); t.BuySpeedup(); });
        step("Request bolt", () => t.Request(db[10]));
        // Trader is fetched again so later steps use the entity present after Load.
        step("Save, load", () => { player.Save(); player.Load(); t = Trader; });
        step("+120 xp", () => items.AddItem(3, 120, null, 0));
    }

    /// <summary>
    /// The GUI (bank, purchase offer, dialog), the floating text, the player with its citizens' quests.
    /// </summary>
    public static void Scene()
    {
        gui = new GameObject("GUI").transform;
        var switcher = Add<UIPageSwitcher>(gui);
        Add<UIBank>(switcher);
        // Name and value pairs fill the offer's fields; yes and no are assigned in the same call.
        Add<UIItemPurchase>(switcher, "text", Add<Text>(), "priceText", Add<Text>(), "yesButton", yes = Add<Button>(), "noButton", no = Add<Button>());
        Add<UIDialog>(gui, "title", Add<Text>(), "confirmButton", Add<Button>());
        gui.gameObject.AddComponent<GUIManager>();
        // Has no parent, so it is activated on its own, since Add leaves objects inactive.
        Add<SoaringText>(null, "text", soaring = Add<Text>()).gameObject.SetActive(true);
        player = Add<Player>();
        // Quests and their key are set before activation, so the player is woken with them in
        // place.
        player.CitizenQuests = player.gameObject.AddComponent<QuestManagerBasic>();
        player.CitizenQuests.key = "citizen";
        player.gameObject.SetActive(true);
    }

    /// <summary>
    /// The open windows, the bank with its page.
    /// </summary>
    public static string Windows()
    {
        // Only active windows are listed; the bank adds the name of the item its Page points at.
        return string.Join(" ", gui.GetComponentsInChildren<WindowBase>().Select(w => w.name + (w is UIBank ? " " + ItemDatabase.instance[((UIBank)w).Page].name : "")));
    }

    /// <summary>
    /// An inactive object with the component, under the parent, its fields set.
    /// </summary>
    static T Add<T>(Component parent = null, params object[] fields) where T : Component
    {
        // Pairs in fields are name then value; an odd count throws on the missing value. A null
        // parent leaves the object at the root.
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.transform.SetParent(parent?.transform, false);
        var c = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
            EngineHost.SetField(c, (string)fields[i], fields[i + 1]);
        return c;
    }
}
