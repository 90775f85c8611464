using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tools;
using TapjoyUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Note = Mimenia.SDK.Plugins.PushNotifications.EntityCategoryNote;

/// <summary>
/// The plug-ins on Android: the statistics' first session, the offerwall, the reminders.
/// </summary>
public static class PluginsExample
{
    public static Player player;
    public static Text soaring;
    public static TapjoyMimenia tapjoy;

    public static void Run()
    {
        EngineHost.Start();
        EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "plugins-example");
        File.Delete(Player.SavePath);
        Scene();
        Console.WriteLine("Statistics {0}, first session {1}", UnityEngine.Object.FindObjectsOfType<Statistics>().Length, Statistics.FirstSession);
        foreach (var (what, act) in new (string, Action)[] { ("Loaded", EngineHost.Frame), ("Offerwall button", Press), ("Tapjoy connects", Tapjoy.Connect),
            ("An offer pays 25", () => Tapjoy.Credit(25)), ("Another 10 at once", () => Tapjoy.Credit(10)),
            ("Clock 6 s on, 2 s", () => { Set(tapjoy, "lastTimeAdd", Clocks.time - 6); EngineHost.Seconds(2); }), ("Offerwall button", Press),
            ("180 s", () => EngineHost.Seconds(180)), ("+300 xp, connects again, 360 s", () => { player.Items.AddItem(3, 300, null, 0); Tapjoy.Connect(); EngineHost.Seconds(360); }) })
        {
            act();
            Console.WriteLine("{0}: level {1}, gems {2}, Tapjoy level {3}, banners {4}, offerwalls {5} {6}", what, player.level, player.Items.ItemCount(2),
                Tapjoy.UserLevel, Shown("Com video"), Shown("Default"), soaring.text);
            soaring.text = "";
        }
        Load((20, 20), (6, 10), (6, 3), (7, 5));
        EngineHost.Pause(true);
        Console.WriteLine("Farmhouse 20 h, fields 10 and 3 h, bakery 5 h; paused: " + string.Join(", ", LocalNotification.Scheduled.OrderBy(p => p.Key)
            .Select(p => p.Key + " " + Clocks.SecToTime(p.Value.delay) + " " + p.Value.title + ": " + p.Value.message)));
        Set(typeof(Statistics), "pauseTime", Clocks.UnixTime - 200);
        EngineHost.Pause(false);
        Console.WriteLine("Resumed 200 s later: reminders {0}, first session {1}", LocalNotification.Scheduled.Count, Statistics.FirstSession);
    }

    /// <summary>
    /// The player, the floating text, the reminders, two statistics (as a scene loaded again
    /// brings), Tapjoy and its button; on Android.
    /// </summary>
    public static void Scene()
    {
        EngineHost.Platform = RuntimePlatform.Android;
        player = Add<Player>("Player");
        player.CitizenQuests = player.gameObject.AddComponent<QuestManagerBasic>();
        player.CitizenQuests.key = "citizen";
        soaring = Add<Text>("text");
        var notes = new[] { new Note { categoty = EntityCategory.Field, tag = "NOTIF_Field" }, new Note { categoty = EntityCategory.Factory, tag = "NOTIF_Factory" } };
        foreach (var part in new Component[] { player, soaring, Add<SoaringText>("Soaring", "text", soaring), Add<Statistics>("Statistics"), Add<Statistics>("Statistics"),
            Add<PushNotifications>("Reminders", "dayTags", new[] { "NOTIF_Day1", "NOTIF_Day2", "NOTIF_Day3" }, "entityTags", notes),
            tapjoy = Add<TapjoyMimenia>("Tapjoy"), Add<TapJoyButton>("OffersButton") })
            part.gameObject.SetActive(true);
    }

    /// <summary>
    /// Loads a save of these entities, each with a job ending in so many hours.
    /// </summary>
    public static void Load(params (int id, double hours)[] jobs)
    {
        File.WriteAllText(Player.SavePath, "{\"level\":" + player.level + ",\"entities\":{\"list\":[" + string.Join(",", jobs.Select(j => "{\"id\":" + j.id
            + ",\"jobs\":[{\"i\":4,\"c\":1,\"e\":" + (Clocks.time + (long)(j.hours * 3600)) + "}]}")) + "]}}");
        player.Load();
    }

    public static void Press()
    {
        UnityEngine.Object.FindObjectOfType<TapJoyButton>().OnPointerUp(new PointerEventData());
    }

    public static int Shown(string placement)
    {
        return TJPlacement.Shown.Count(p => p == placement);
    }

    /// <summary>
    /// Sets a private field (static when target is a type), as time passing would.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        var type = target as Type ?? target.GetType();
        type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).SetValue(target is Type ? null : target, value);
    }

    static T Add<T>(string name, params object[] fields) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        var c = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
            EngineHost.SetField(c, (string)fields[i], fields[i + 1]);
        return c;
    }
}
