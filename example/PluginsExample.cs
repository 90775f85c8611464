using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Mimenia.SDK;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tools;
using TapjoyUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The plug-ins on Android: the statistics' first session, reminders while paused, the offerwall
/// with its currency, banner and button.
/// </summary>
public static class PluginsExample
{
    public static Player player;
    public static Text soaring;
    public static TapjoyMimenia tapjoy;
    public static TapJoyButton button;

    public static void Run()
    {
        EngineHost.Start();
        EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "plugins-example");
        if (Directory.Exists(EngineHost.PersistentDataPath))
            Directory.Delete(EngineHost.PersistentDataPath, true);
        Scene();
        Action<string, Action> step = (what, act) =>
        {
            act();
            Console.WriteLine("{0}: level {1}, gems {2} | Tapjoy level {3}, banners {4}, offerwalls {5} | {6}", what, player.level, player.Items.ItemCount(2),
                Tapjoy.UserLevel, Shown("Com video"), Shown("Default"), soaring.text);
            soaring.text = "";
        };
        step("Loaded", () =>
        {
            EngineHost.Frame();
            Console.Write("statistics {0}, first session {1}; ", UnityEngine.Object.FindObjectsOfType<Statistics>().Length, Statistics.FirstSession);
        });
        step("Offerwall button", Press);
        step("Tapjoy connects", Tapjoy.Connect);
        step("An offer pays 25", () => Tapjoy.Credit(25));
        step("Another pays 10 at once", () => Tapjoy.Credit(10));
        step("6 s on the clock, 2 s", () =>
        {
            Set(tapjoy, "lastTimeAdd", Clocks.time - 6);
            EngineHost.Seconds(2);
        });
        step("Offerwall button", Press);
        step("180 s", () => EngineHost.Seconds(180));
        step("+300 xp, connects again", () =>
        {
            player.Items.AddItem(player.Items.Experience.id, 300, null, 0);
            Tapjoy.Connect();
        });
        step("360 s", () => EngineHost.Seconds(360));
        EngineHost.Pause(true);
        Console.WriteLine("Paused: saved {0}", Player.HaveSaves);
        Set(typeof(Statistics), "pauseTime", Clocks.UnixTime - 200);
        EngineHost.Pause(false);
        Console.WriteLine("Resumed 200 s later: first session {0}", Statistics.FirstSession);
    }

    /// <summary>
    /// The scene as a scene file holds it: the player with its citizens' quests, the floating text, two statistics objects
    /// (the second as a scene loaded again brings it), Tapjoy and its button; on Android.
    /// </summary>
    public static void Scene()
    {
        EngineHost.Platform = RuntimePlatform.Android;
        player = Add<Player>("Player");
        player.CitizenQuests = player.gameObject.AddComponent<QuestManagerBasic>();
        player.CitizenQuests.key = "citizen";
        soaring = Add<Text>("text");
        var parts = new Component[] { player, soaring, Add<SoaringText>("Soaring", "text", soaring), Add<Statistics>("Statistics"), Add<Statistics>("Statistics"),
            tapjoy = Add<TapjoyMimenia>("Tapjoy"), button = Add<TapJoyButton>("OffersButton") };
        foreach (var part in parts)
            part.gameObject.SetActive(true);
    }

    public static void Press()
    {
        button.OnPointerUp(new PointerEventData());
    }

    public static int Shown(string placement)
    {
        return TJPlacement.Shown.Count(p => p == placement);
    }

    /// <summary>
    /// Sets a private field of the game's (static when target is a type), as time passing would.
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
