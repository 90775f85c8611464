/*
 * Builds a bare GUI by hand and tests Payment, the purchase and storage upgrade dialogs, the
 * storehouse and sale windows, menus and tap windows. The constructor creates every window under
 * an inactive root, with Add filling each window's MonoBehaviour-typed fields with named child
 * objects by reflection, then adds GUIManager, activates the root and adds a player whose items
 * the tests read. Helpers find windows through GUIManager, click buttons or read texts by object
 * name, list the open windows, and turn Payment callbacks into named entries in calls so a test
 * can check which fired and in what order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Quests;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class StorehouseTests
{
    const int Coins = 1, Gems = 2, Wheat = 4, Corn = 5, Milk = 8, Bolt = 10, Plank = 11;
    /// <summary>
    /// Names of payment callbacks in the order they fired.
    /// </summary>
    readonly List<string> calls = new List<string>();
    readonly GameObject gui;
    readonly Player player;
    readonly PlayerItems items;

    /// <summary>
    /// A fresh scene as the example builds it (nothing is saved to the new data path).
    /// </summary>
    public StorehouseTests()
    {
        EngineHost.Start();
        // A new name each time, so no earlier save is found and the player starts with new-player
        // items.
        EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        gui = new GameObject("GUI");
        // Components added to an inactive object do not wake, so the windows and GUIManager start
        // only at SetActive(true), after every field is filled.
        gui.SetActive(false);
        // The bank and purchase windows are children of the page switcher.
        var switcher = Window<UIPageSwitcher>();
        Window<UIBank>(switcher);
        Window<UIItemPurchase>(switcher);
        Window<UIStorageInterface>().GetComponentInChildren<StorageItem>(true).gameObject.SetActive(false);
        Window<UIDialog>();
        Window<UIItemHint>();
        Window<UISaleItem>();
        Window<UILoadGoods>();
        gui.AddComponent<GUIManager>();
        gui.SetActive(true);
        player = new GameObject("Player").AddComponent<Player>();
        EngineHost.Frame();
        items = player.Items;
    }

    T Window<T>(Component parent = null) where T : Component
    {
        // Windows default to the GUI root and start inactive, unlike the field children Add makes.
        return (T)Add(parent ?? gui.transform, typeof(T).Name, typeof(T), false);
    }

    /// <summary>
    /// A child object with a component of that type, whose inspector fields of script types get
    /// such children too, named after the fields, as the example's scene sets them.
    /// </summary>
    static Component Add(Component parent, string name, Type type, bool active)
    {
        var go = new GameObject(name);
        go.SetActive(active);
        go.transform.SetParent(parent.transform, false);
        var component = go.AddComponent(type);
        // Walks from the given type up to, not including, MonoBehaviour; DeclaredOnly reads each
        // level's own fields once, and every field whose type derives from MonoBehaviour gets an
        // active child of that type, filled the same way and set through EngineHost.SetField.
        for (var t = type; t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (field.FieldType.IsSubclassOf(typeof(MonoBehaviour)))
                    EngineHost.SetField(component, field.Name, Add(component, field.Name, field.FieldType, true));
        return component;
    }

    static T Win<T>() where T : WindowBase
    {
        return GUIManager.Instance.GetWindow<T>();
    }

    static void Click<T>(string button) where T : WindowBase
    {
        // Inactive buttons are searched too and the first with that object name is clicked; First
        // throws when none matches.
        Win<T>().GetComponentsInChildren<Button>(true).First(c => c.name == button).onClick.Invoke();
    }

    static string Texts<T>(params string[] fields) where T : WindowBase
    {
        // Each named text in the order given, joined by spaces.
        return string.Join(" ", fields.Select(f => Win<T>().GetComponentsInChildren<Text>(true).First(c => c.name == f).text));
    }

    string Open()
    {
        // Without includeInactive only open windows count, so the result is empty when none is
        // open.
        return string.Join(",", gui.GetComponentsInChildren<WindowBase>().Select(w => w.name));
    }

    Payment.EventHandler On(string call)
    {
        // Each call makes a new handler that appends its name.
        return () => calls.Add(call);
    }

    void Pay(params Item[] price)
    {
        Payment.Pay(price, StatisticTag.BUY, On("yes"), On("no"), null);
    }

    int[] Held(params int[] ids)
    {
        return Array.ConvertAll(ids, items.ItemCount);
    }

    static string Stock()
    {
        // Each entry reads as the item's sprite name and its first text, the count.
        return string.Join(", ", Win<UIStorageInterface>().Items.Select(i => i.GetComponentInChildren<Image>().sprite.name + " " + i.GetComponentInChildren<Text>().text));
    }

    /// <summary>
    /// A pointer down then up on that stock entry; a release while dragging does not count as a
    /// tap.
    /// </summary>
    static void Release(int index, bool dragging = false)
    {
        var item = Win<UIStorageInterface>().Items[index];
        item.OnPointerDown(new PointerEventData());
        item.OnPointerUp(new PointerEventData { dragging = dragging });
    }

    [Fact]
    public void PayChargesAnAffordablePriceInEachForm()
    {
        // All four price forms, quest tasks, a recipe, an item list and one item, are affordable,
        // so each pays at once without a window: wheat 6 to 3, corn 3 to 0, coins 500 to 450, gems
        // 20 to 0.
        Payment.Pay(new[] { new QuestTask { itemID = Wheat, itemCount = 2 } }, StatisticTag.QUEST, On("tasks"), null, null);
        Payment.Pay(new ItemCraftData(null, 1, new[] { new Item(Corn, 3) }), StatisticTag.RECIPE, On("recipe"), null, null);
        Pay(new Item(Wheat, 1), new Item(Coins, 50));
        Payment.Pay(new Item(Gems, 20), StatisticTag.BUY, On("gems"), null, null);

        Assert.Equal(new[] { "tasks", "recipe", "yes", "gems" }, calls);
        Assert.Equal(new[] { 3, 0, 450, 0 }, Held(Wheat, Corn, Coins, Gems));
        Assert.Equal("", Open());
    }

    [Fact]
    public void AShortageIsOfferedForGemsOrOpensTheBank()
    {
        // With 1 bolt held, the 4 asked leave a shortage of 3 offered for 15 gems; accepting pays
        // the whole price and leaves 0 bolts, 5 gems and 5 wheat.
        Pay(new Item(Bolt, 4), new Item(Wheat, 1));
        Pay(new Item(Wheat, 99));
        Assert.True(UIItemPurchase.Active);
        Assert.EndsWith("Bolt x3 15 Gems", Texts<UIItemPurchase>("text", "priceText"));
        Click<UIItemPurchase>("yesButton");
        Assert.Equal(new[] { 0, 5, 5 }, Held(Bolt, Gems, Wheat));

        // Asking 11 wheat with 5 held costs 6 gems; declining calls no and closes everything,
        // while accepting with only 5 gems opens the bank on its gems page.
        Pay(new Item(Wheat, 11));
        Assert.Equal("6 Gems", Texts<UIItemPurchase>("priceText"));
        Click<UIItemPurchase>("noButton");
        Assert.Equal("", Open());
        Pay(new Item(Wheat, 11));
        Click<UIItemPurchase>("yesButton");
        Assert.Equal(new[] { 5, 5, Gems }, Held(Gems, Wheat).Append(Win<UIBank>().Page));

        // A coin shortage opens the bank's coins page and a gem shortage its gems page; neither
        // charges anything.
        Pay(new Item(Wheat, 10), new Item(Coins, 501));
        Assert.Equal(Coins, Win<UIBank>().Page);
        Payment.Pay(new Item(Gems, 6), StatisticTag.BUY, null, On("no"), null);
        Assert.Equal(Gems, Win<UIBank>().Page);
        Assert.Equal(new[] { "yes", "no", "no", "no" }, calls);
        Assert.Equal(new[] { 500, 5 }, Held(Coins, Gems));
    }

    [Fact]
    public void PurchasesBuyForGemsAtHardPrices()
    {
        // 150 coins cost 2 gems and 3 bolts 15, 17 in all; shortage prices count only what is
        // missing, so 1000 coins with 500 held cost 5.
        Assert.Equal(2 + 15, Payment.GetHardPrice(new List<Item> { new Item(Coins, 150), new Item(Bolt, 3) }));
        Assert.Equal(10, Payment.GetShortageHardPrice(new List<Item> { new Item(Bolt, 3), new Item(Wheat, 6) }));
        Assert.Equal(5, Payment.GetShortageHardPrice(new Item(Coins, 1000)));

        // Plain purchases ask first and pay on yes, fast ones pay at once; afterwards 4 bolts, 9
        // wheat and 2 gems are held.
        Payment.PurchaseExact(new Item(Bolt, 2), StatisticTag.BUY, On("exact"), null, null);
        Click<UIItemPurchase>("yesButton");
        Payment.FastPurchaseExact(new Item(Wheat, 2), StatisticTag.BUY, On("fast"), null);
        Payment.PurchaseShortage(new Item(Bolt, 4), StatisticTag.BUY, On("shortage"), null, null);
        Click<UIItemPurchase>("yesButton");
        Payment.FastPurchaseShortage(new Item(Wheat, 9), StatisticTag.BUY, On("fast shortage"), null);
        Assert.Equal(new[] { "exact", "fast", "shortage", "fast shortage" }, calls);
        Assert.Equal(new[] { 4, 9, 2 }, Held(Bolt, Wheat, Gems));

        // Once gems or coins run short, each form opens the bank on the matching page.
        Payment.FastPurchaseExact(new Item(Bolt, 1), StatisticTag.BUY, null, null);
        Assert.Equal(Gems, Win<UIBank>().Page);
        Payment.PurchaseExact(new Item(Coins, 1), StatisticTag.BUY, null, null, null);
        Assert.Equal(Coins, Win<UIBank>().Page);
        Payment.FastPurchaseShortage(new Item(Plank, 9), StatisticTag.BUY, null, null);
        Assert.Equal(Gems, Win<UIBank>().Page);
    }

    [Fact]
    public void AFullStorageOffersItsUpgradeWhoseConfirmBuysTheShortageUpgradesAndAnimates()
    {
        var barn = items.GetStorage(Milk);
        // 48 milk fill the barn to 48 of 50, so one more fits and opens no dialog.
        items.AddItem(Milk, 48, null, StatisticTag.QUEST);
        UIExtendStorageInterface.Show(new List<Item> { new Item(Milk, 1) });
        Assert.Equal("", Open());
        // Buying 2 planks opens the upgrade dialog and charges nothing yet.
        Payment.FastPurchaseShortage(new Item(Plank, 2), StatisticTag.BUY, On("yes"), null);
        Assert.Equal("UIDialog", Open());
        Assert.Equal(new[] { 0, 20 }, Held(Plank, Gems));
        var parts = Win<UIDialog>().Parts;
        var fill = (UIDialog.StorageProgressbar)parts[0];
        var price = (UIDialog.ItemListBuy)parts[1];
        // The parts are the fill at 49 of 50 growing by 25, the upgrade price of a bolt and a
        // plank, and a video button for the plank.
        Assert.Equal(new object[] { "Barn", 49, 50, 25, "Upgrade to 75", "Bolt x1, Plank x1", "Plank x1" }, new object[] { Texts<UIDialog>("title"),
            fill.current, fill.size, fill.delta, price.text, string.Join(", ", price.items), ((UIDialog.VideoButton)parts[2]).item.ToString() });
        // Confirming offers the missing plank for gems; accepting upgrades the barn to level 2
        // with 75 slots for 5 gems.
        Click<UIDialog>("confirmButton");
        Assert.EndsWith("Plank x1", Texts<UIItemPurchase>("text"));
        Click<UIItemPurchase>("yesButton");
        Assert.Equal(new[] { 2, 75, 15, 0, 0 }, new[] { barn.StorageLevel, barn.Size }.Concat(Held(Gems, Bolt, Plank)));
        var bar = Win<UIStorageInterface>().GetComponentInChildren<StorageProgressBar>();
        // The bar starts from the old fill, 48 of 50 less 0.01, and eases to 48 of 75 within 10 s.
        Assert.Equal(48 / 50f - 0.01f, bar.progress, 3);
        EngineHost.Seconds(10);
        Assert.Equal(48 / 75f, bar.progress, 2);
        Assert.Empty(calls);

        // With the whole price held, confirming upgrades to level 3 without spending gems.
        items.AddItems(barn.UpgradePrice(), null, StatisticTag.QUEST, ProcessMethod.NoCheck, DisplayType.Normal);
        UIExtendStorageInterface.Show(barn);
        Assert.Equal(3, Win<UIDialog>().Parts.Length);
        Click<UIDialog>("confirmButton");
        Assert.Equal(new[] { 3, 15 }, new[] { barn.StorageLevel, items.ItemCount(Gems) });
    }

    [Fact]
    public void TappingTheStorehouseOpensIt()
    {
        new GameObject("Storehouse").AddComponent<StorageMapObject>().gameObject.SendMessage("OnTap");

        Assert.Equal("UIStorageInterface Bolt 1, Scarecrow 2, Windmill 1", Open() + " " + Stock());
    }

    [Fact]
    public void StoredItemsShowTheirCountsAndAReleaseOpensTheHintOrSelectsForLoading()
    {
        UIStorageInterface.Show(items.GetStorage(Wheat));
        // The silo counts 9 of 50 from 6 wheat and 3 corn; buildings follow the goods.
        Assert.Equal("Silo 9/50 Wheat 6, Corn 3, Scarecrow 2, Windmill 1", Texts<UIStorageInterface>("title", "count") + " " + Stock());
        Release(1, true);
        Assert.Equal("UIStorageInterface", Open());
        Release(1);
        Assert.Equal("Corn", Texts<UIItemHint>("text"));
        Release(3);
        Assert.Equal("Windmill", Texts<UIItemHint>("text"));

        Win<UIItemHint>().Close();
        // With the load window open a release selects instead of hinting; releasing entry 2 after
        // the wheat leaves wheat selected.
        Win<UILoadGoods>().Open();
        Release(0);
        Release(2);
        Assert.Equal("UIStorageInterface,UILoadGoods", Open());
        Assert.Equal("Wheat", UILoadGoods.Instance.Selected.name);
    }

    [Fact]
    public void TheSaleWindowSellsPartOfAStackOrStoredBuildingsAndReopensTheStorehouse()
    {
        items.AddItem(Milk, 7, null, StatisticTag.QUEST);
        UIStorageInterface.Show();
        Release(0);
        Click<UIItemHint>("sellButton");
        // Selling starts at 3 of 7 milk for 90 coins, 30 each; up stops at 7, and after going down
        // and one step up 2 milk sell for 60, leaving 5 milk and 560 coins.
        Assert.Equal("UISaleItem 3/7 90", Open() + " " + Texts<UISaleItem>("itemForLoadText", "priceText"));
        for (int i = 0; i < 5; i++)
            Click<UISaleItem>("upButton");
        Assert.Equal("7/7 210", Texts<UISaleItem>("itemForLoadText", "priceText"));
        for (int i = 0; i < 7; i++)
            Click<UISaleItem>("downButton");
        Click<UISaleItem>("upButton");
        Click<UISaleItem>("saleButton");
        Assert.Equal(new[] { 5, 560 }, Held(Milk, Coins));
        Assert.Equal("UIStorageInterface Milk 5, Bolt 1, Scarecrow 2, Windmill 1", Open() + " " + Stock());

        // The windmill sells for 300; the scarecrows reach 2 for 66, but closing sells nothing,
        // leaving 860 coins.
        Release(3);
        Click<UIItemHint>("sellButton");
        Assert.Equal("1/1 300", Texts<UISaleItem>("itemForLoadText", "priceText"));
        Click<UISaleItem>("saleButton");
        Release(2);
        Click<UIItemHint>("sellButton");
        Click<UISaleItem>("upButton");
        Assert.Equal("2/2 66", Texts<UISaleItem>("itemForLoadText", "priceText"));
        Click<UISaleItem>("closeButton");
        Assert.Equal("UIStorageInterface Milk 5, Bolt 1, Scarecrow 2 860", Open() + " " + Stock() + " " + items.ItemCount(Coins));
    }

    [Fact]
    public void MenuInitSetsItUpHiddenOpenShowsItWithTheBackgroundCloseHidesBoth()
    {
        var menu = new GameObject("Menu").AddComponent<MenuBase>();
        menu.Init();
        Assert.False(menu.IsOpened);
        menu.Open();
        Assert.True(menu.IsOpened && WindowBackground.Visible);
        Assert.Same(menu, MenuBase.Opened);
        menu.Close();
        Assert.False(menu.IsOpened || WindowBackground.Visible);
        Assert.Null(MenuBase.Opened);
    }

    [Fact]
    public void ATapOpensItsWindowOnlyForTheCurrentPlayerAndAnUnknownTypeOpensNothing()
    {
        var sign = new GameObject("Sign").AddComponent<OnTapWindow>();
        sign.WindowType = new TypeSerialized { typeName = "UIItemHint" };
        // A visitor's tap opens nothing, and neither does an unknown type name.
        Player.Active = new GameObject("Friend").AddComponent<Player>();
        sign.gameObject.SendMessage("OnTap");
        Assert.Equal("", Open());
        Player.Active = player;
        sign.WindowType.typeName = "UILoadGoods";
        sign.gameObject.SendMessage("OnTap");
        Assert.Equal("UILoadGoods", Open());
        sign.WindowType.typeName = "UINone";
        Win<UILoadGoods>().Close();
        sign.gameObject.SendMessage("OnTap");
        Assert.Equal("", Open());
    }
}
