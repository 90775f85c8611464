/*
 * Builds a small GUI tree of windows under an inactive root and fills each window's serialized
 * fields by name. It then adds a player, a storehouse map object and a tap sign, and runs one
 * engine frame. After that it drives a scripted run of payments, purchase answers, storehouse
 * taps, selling, loading and a menu. After each step it prints one line listing the active windows
 * and the counts of five item ids. The persistent folder is emptied first, so every run starts
 * from no saved data.
 */
using System;
using System.IO;
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Payments, the bank, a full storage and its upgrade, selling from the storehouse, a tap that
/// opens a window, a menu.
/// </summary>
public static class StorehouseExample
{
    /// <summary>
    /// Root of every window; Run builds under it and the step printout walks it.
    /// </summary>
    static GameObject gui;

    public static void Run()
    {
        EngineHost.Start();
        EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "storehouse-example");
        // Deleting the whole folder means no save from an earlier run of this example is loaded.
        if (Directory.Exists(EngineHost.PersistentDataPath))
            Directory.Delete(EngineHost.PersistentDataPath, true);
        gui = new GameObject("GUI");
        // The root stays inactive while parts are attached, so no component under it is woken
        // before its fields are set.
        gui.SetActive(false);
        var switcher = Window<UIPageSwitcher>(gui.transform);
        var bank = Window<UIBank>(switcher);
        var purchase = Window<UIItemPurchase>(switcher);
        var offer = Part<Text>(purchase, "text");
        // The returned part is not kept, but creating it still fills the window's priceText field
        // through Part.
        Part<Text>(purchase, "priceText");
        var yes = Part<Button>(purchase, "yesButton");
        var no = Part<Button>(purchase, "noButton");
        var dialog = Window<UIDialog>(gui.transform);
        Part<Text>(dialog, "title");
        var confirm = Part<Button>(dialog, "confirmButton");
        var store = Window<UIStorageInterface>(gui.transform);
        Part<Text>(store, "title");
        var bar = Part<StorageProgressBar>(store, "progressBar");
        var fill = Part<Text>(bar, "count");
        var prefab = Part<StorageItem>(store, "itemPrefab");
        // The item template stays inactive; Describe lists only active components, so its image
        // and count never show in the printout.
        prefab.gameObject.SetActive(false);
        Part<Image>(prefab, "image");
        Part<Text>(prefab, "countText");
        var hint = Window<UIItemHint>(gui.transform);
        Part<Text>(hint, "text");
        var sell = Part<Button>(hint, "sellButton");
        var sale = Window<UISaleItem>(gui.transform);
        Part<Image>(sale, "itemImage");
        var amount = Part<Text>(sale, "itemForLoadText");
        var price = Part<Text>(sale, "priceText");
        // Index 0 is sale, 1 up, 2 down and 3 close; the sale steps below rely on this order.
        var buttons = Array.ConvertAll(new[] { "saleButton", "upButton", "downButton", "closeButton" }, f => Part<Button>(sale, f));
        var load = Window<UILoadGoods>(gui.transform);
        // GUIManager is added before activation, so it first runs with every window already in
        // place.
        gui.AddComponent<GUIManager>();
        gui.SetActive(true);
        // The player's items are used to add goods and to read the counts printed after each step.
        var items = new GameObject("Player").AddComponent<Player>().Items;
        var storehouse = new GameObject("Storehouse");
        storehouse.AddComponent<StorageMapObject>();
        var sign = new GameObject("Sign").AddComponent<OnTapWindow>();
        var menu = Window<MenuBase>(gui.transform);
        EngineHost.Frame();
        // Both handlers write on the current step's line, before its window listing.
        Payment.EventHandler accepted = () => Console.Write("accepted, "), declined = () => Console.Write("declined, ");
        // Pays a list holding the single item of that id and count, tagged as a purchase.
        Action<int, int> pay = (id, count) => Payment.Pay(new[] { new Item(id, count) }, StatisticTag.BUY, accepted, declined, null);
        // Prints the label, runs the action, then lists only windows active under gui (or "no
        // window"), followed by the counts of ids 1, 2, 4, 8 and 10.
        Action<string, Action> step = (what, act) =>
        {
            Console.Write(what + ": ");
            act();
            Console.WriteLine("{0} | {1}", string.Join("; ", gui.GetComponentsInChildren<WindowBase>().Select(Describe).DefaultIfEmpty("no window")),
                string.Join(", ", new[] { 1, 2, 4, 8, 10 }.Select(id => new Item(id, items.ItemCount(id)))));
        };

        // The ids follow the labels: 4 is Wheat, 10 Bolt and 1 Coins; each Yes or No clicks the
        // purchase window's button after the pay before it.
        step("Pay 2 Wheat", () => pay(4, 2));
        step("Pay 4 Bolt", () => pay(10, 4));
        step("Yes", yes.onClick.Invoke);
        step("Pay 10 Wheat", () => pay(4, 10));
        step("No", no.onClick.Invoke);
        step("Pay 10 Wheat", () => pay(4, 10));
        step("Yes", yes.onClick.Invoke);
        step("Pay 9999 Coins", () => pay(1, 9999));
        step("+45 Milk, +100 Gems, fast buy 10 Plank", () =>
        {
            // Adds 45 of id 8 and 100 of id 2 before the fast purchase, so the gem count can cover
            // it.
            items.AddItem(8, 45, null, StatisticTag.QUEST);
            items.AddItem(2, 100, null, StatisticTag.PURCHASE);
            Payment.FastPurchaseShortage(new Item(11, 10), StatisticTag.BUY, accepted, null);
        });
        step("Confirm", confirm.onClick.Invoke);
        // Clicks Yes, advances ten simulated seconds, then prints the storage bar's progress to
        // two decimals.
        step("Yes, 10 s", () => { yes.onClick.Invoke(); EngineHost.Seconds(10); Console.Write("bar {0:0.00}, ", bar.progress); });
        // Closes the storage window first, so the tap's effect on the storehouse object shows
        // alone.
        step("Close, tap the storehouse", () => { store.Close(); storehouse.SendMessage("OnTap"); });
        // A release without a drag acts as a tap on the first storage item.
        step("Release on Milk", () => Release(store.Items[0], false));
        step("Sell", sell.onClick.Invoke);
        // Up twice and down once leaves one step up from where the sale window started.
        step("Up, Up, Down", () => { buttons[1].onClick.Invoke(); buttons[1].onClick.Invoke(); buttons[2].onClick.Invoke(); });
        step("Sale", buttons[0].onClick.Invoke);
        step("Release on Scarecrow, Sell, Up", () => { Release(store.Items[1], false); sell.onClick.Invoke(); buttons[1].onClick.Invoke(); });
        step("Sale", buttons[0].onClick.Invoke);
        step("Open loading, release on Milk, then after a drag", () =>
        {
            load.Open();
            Release(store.Items[0], false);
            // The same item is released twice, once as a tap and once after a drag, while the
            // loading window is open.
            Release(store.Items[0], true);
            Console.Write("selected {0}, ", load.Selected.name);
        });
        // The first name is a window type built above; the second is used as the sign's type name
        // as it stands.
        foreach (var window in new[] { "UIStorageInterface", "UINone" })
            step("Close all, tap a sign for " + window, () =>
            {
                load.Close();
                store.Close();
                sign.WindowType = new TypeSerialized { typeName = window };
                sign.gameObject.SendMessage("OnTap");
            });
        // Method.Name gives Init, Open and Close, since each delegate wraps that method.
        foreach (var act in new Action[] { menu.Init, menu.Open, menu.Close })
        {
            act();
            Console.WriteLine("Menu {0}: shown {1}, background {2}", act.Method.Name, menu.IsOpened, WindowBackground.Visible);
        }
    }

    /// <summary>
    /// The window's name and what it shows: its texts and pictures, the bank's page, the dialog's parts.
    /// </summary>
    static string Describe(WindowBase window)
    {
        // Keeps only components whose nearest WindowBase is this window, so nested windows such as
        // the bank under the switcher are described on their own; a Text gives its text, an Image
        // its sprite's name, anything else is dropped.
        var shown = window.GetComponentsInChildren<MonoBehaviour>().Where(c => c.gameObject.GetComponentInParent<WindowBase>() == window)
            .Select(c => c is Text ? ((Text)c).text : c is Image ? ((Image)c).sprite.name : null).Where(t => t != null).ToList();
        if (window is UIBank)
            shown.Add("page " + ItemDatabase.instance[((UIBank)window).Page].name);
        var dialog = window as UIDialog;
        // Unity's object truthiness: false when the cast gave null.
        if (dialog)
        {
            // Expects the first two parts to be the progress bar and the buy list; any other kinds
            // make these casts throw.
            var fill = (UIDialog.StorageProgressbar)dialog.Parts[0];
            var price = (UIDialog.ItemListBuy)dialog.Parts[1];
            // Prints current/size +delta, then the list's text and items; FirstOrDefault gives the
            // default when there is no video button.
            shown.Add(string.Format("{0}/{1} +{2}, {3}: {4}, video {5}", fill.current, fill.size, fill.delta, price.text, string.Join(", ", price.items),
                dialog.Parts.OfType<UIDialog.VideoButton>().Select(v => v.item).FirstOrDefault()));
        }
        // Trim drops the trailing space when nothing is shown.
        return (window.name + " " + string.Join(" ", shown)).Trim();
    }

    /// <summary>
    /// Creates an inactive object named after the type, under the parent with its local pose kept,
    /// so the component added is not woken yet.
    /// </summary>
    static T Window<T>(Component parent) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The object is named after the field and stored into the owner's field of that name, so field
    /// must match the owner's member exactly.
    /// </summary>
    static T Part<T>(Component owner, string field) where T : Component
    {
        var part = new GameObject(field).AddComponent<T>();
        part.transform.SetParent(owner.transform, false);
        EngineHost.SetField(owner, field, part);
        return part;
    }

    /// <summary>
    /// Down then up on the same item; the dragging flag on the up event tells a tap from the end of
    /// a drag.
    /// </summary>
    static void Release(StorageItem item, bool dragging)
    {
        item.OnPointerDown(new PointerEventData());
        item.OnPointerUp(new PointerEventData { dragging = dragging });
    }
}
