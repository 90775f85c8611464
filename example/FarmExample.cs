using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fields in several states, a bakery and a chain of two ancients: the sowing window, drags,
/// harvests, the ancients' rewards and pointer, the swipe distances in the save.
/// </summary>
public static class FarmExample
{
    /// <summary>
    /// The save: field 0 idle, 1 and 2 growing, 3 ripe; the bakery, the ancients; T+n: n s from now.
    /// </summary>
    public const string Farm = "{'items':{'c':[{'i':1,'c':500},{'i':4,'c':10},{'i':5,'c':6},{'i':6,'c':1}]},'entities':{'list':[{'id':6},"
        + "{'id':6,'pos':[9,0,0],'jobs':[{'i':4,'c':2,'e':T+100}]},{'id':6,'pos':[4,0,0],'jobs':[{'i':5,'c':2,'e':T+50}]},{'id':6,'pos':[0,0,4],'jobs':[{'i':4,'c':2,'e':T-1}]},"
        + "{'id':7},{'id':8,'pos':[-8,0,9]},{'id':9,'pos':[-12,0,9]}]}}";
    public static Player player;
    public static UISowingInterface window;
    public static Button next;
    static Transform arrow;
    public static GameCamera cam;

    public static void Run()
    {
        Scene(Path.Combine(Path.GetTempPath(), "farm-example"), Farm);
        var all = player.Entities.GetEntities();
        var v = all.Select(e => e.ViewGameObject.GetComponent<EntityView>()).ToArray();
        var a = (EntityAncient)all[5];
        var log = "";
        Action<PlayerItems.OnItemUpdateStack> effect = e => log += string.Format(" {0} {1:+0;-0} from {2};", ItemDatabase.instance[e.ID].name, e.Count, e.Object.name);
        PlayerItems.OnItemEffect += effect;
        Action<string, Action> step = (what, act) =>
        {
            log = "";
            Console.Write(what + ": ");
            act();
            Console.WriteLine("{0} |{1} {2}", Shown(), log, string.Join(", ", all.OfType<EntityAncient>().Select(x => x.EntityData.name + " " + string.Join("+",
                x.BubbleNode.GetComponentsInChildren<BubbleGroup>().Select(b => b.name)) + " " + x.BubbleNode.GetComponentsInChildren<ChristmasTreePresent>().Length + " presents")));
        };
        Action<int> show = i => { window.Close(); UISowingInterface.Show(all[i]); };
        Action<int> ripen = i => all[i].GetData<ComponentJobQueueData>().GetJobs().ForEach(j => j.endingTime = Clocks.time - 1);
        Action<EntityView, float> drag = (view, x) => { Input.mousePosition = new Vector3(x, 540); window.Drag(view); };
        Action click = () => window.GetComponentInChildren<SowItemPrefab>().GetComponent<Button>().onClick.Invoke();
        foreach (var i in new[] { 0, 2, 3 })
            step("Field " + i, () => show(i));
        step("Drag the sickle over it", () => { window.Drag(v[3]); window.EndDrag(); });
        step("Bakery, 0.5 s", () => { show(4); EngineHost.Seconds(0.5f); });
        step("Next page, 0.5 s", () => { next.onClick.Invoke(); EngineHost.Seconds(0.5f); });
        step("Click its locked screw, page 1, bake bread; made, open it", () => { click(); next.onClick.Invoke(); click(); ripen(4); show(4); });
        step("Idle field: pick wheat, drag on it 10% of the screen, a bit, then over 2 fields", () =>
        {
            show(0);
            click();
            foreach (var x in new[] { 960, 1152, 1153 })
                drag(v[0], x);
            window.Drag(v[1]);
            window.Drag(v[3]);
            window.EndDrag();
            Console.Write("swiped {0:0.00}, ", SwipeDistance.GetDistance(6));
        });
        step("It ripens: open it, drag", () => { ripen(0); show(0); Console.Write(Shown() + ", "); window.Drag(v[0]); window.EndDrag(); });
        step("Feed Ancient1 thrice", () => { a.Feed(); a.Feed(); a.Feed(); });
        step("Its jobs end, 1 s", () => { ripen(5); EngineHost.Seconds(1); });
        step("Collect, 3 s", () => { a.Collect(); EngineHost.Seconds(3); });
        step("Tap the pointer", () => { all[6].ViewGameObject.GetComponentsInChildren<BubbleGroup>()[1].gameObject.SendMessage("OnTap"); Console.Write(cam.transform.position); });
        step("Save, swipe on, load", () =>
        {
            player.Save();
            show(0);
            drag(v[0], 1153);
            drag(v[0], 0);
            Console.Write("swiped {0:0.00}, ", SwipeDistance.GetDistance(6));
            window.EndDrag();
            player.Load();
            Console.Write("loaded {0}, ", SwipeDistance.GetDistance(6));
        });
        PlayerItems.OnItemEffect -= effect;
    }

    /// <summary>
    /// A fresh scene loaded from the save: the camera, a wandering creature, the ancients'
    /// prefabs, the sowing window and the player.
    /// </summary>
    public static void Scene(string dir, string save)
    {
        EngineHost.Start();
        EngineHost.PersistentDataPath = dir;
        File.WriteAllText(Player.SavePath, Regex.Replace(save, @"T([+-]\d+)", m => (Clocks.time + long.Parse(m.Groups[1].Value)).ToString()).Replace('\'', '"'));
        cam = Add<Camera>(null, "Camera").gameObject.AddComponent<GameCamera>();
        cam.transform.position = new Vector3(0, 20, -10);
        var mobs = Add<AncientManager>(null, "Mobs");
        Add<Transform>(mobs, "Mob");
        foreach (var name in new[] { "Ancient1", "Ancient2" })
        {
            var view = Add<AncientView>(null, name);
            view.Presents = Enumerable.Range(0, 3).Select(i => Add<ChristmasTreePresent>(view, "Present" + i)).ToArray();
            Array.ForEach(view.Presents, p => p.Top = Add<Transform>(p, "Top"));
            view.HaveRewardsEffects = Add<ParticleSystem>(view, "Glow");
            view.LevelUpEffects = new[] { Add<ParticleSystem>(view, "Stars") };
            view.AncientAnim = Add<Animator>(view, "Body");
            EngineHost.Prefabs["Entities/" + name] = view.gameObject;
        }
        var gui = Add<GUIManager>(null, "GUI");
        window = Add<UISowingInterface>(gui, "Sowing");
        window.gameObject.SetActive(false);
        var panel = Add<Transform>(window, "panel");
        var pager = Add<Transform>(window, "pager");
        var dot = Pool(pager, "dots", typeof(Image), typeof(SpriteToggle));
        EngineHost.SetField(dot.transform.GetChild(0).GetComponent<SpriteToggle>(), "sprite", dot.transform.GetChild(0).gameObject);
        next = Add<Button>(pager, "next");
        var f = new object[] { "panel", panel.gameObject, "getRecieptItems", Pool(panel, "recipes", typeof(Image), typeof(Button), typeof(SowItemPrefab)),
            "harvestIcon", Add<Image>(panel, "harvest"), "timers", Pool(window, "timers", typeof(Text)), "nextPageButton", next, "nextArrowImage", arrow = Add<Transform>(pager, "arrow"),
            "pagesIndicators", dot, "massSelectCategories", new[] { EntityCategory.Field } };
        for (int i = 0; i < f.Length; i += 2)
            EngineHost.SetField(window, (string)f[i], f[i + 1]);
        player = Add<Player>(null, "Player");
        foreach (var c in new Component[] { cam, mobs, gui, player })
            c.gameObject.SetActive(true);
        EngineHost.Frame();
    }

    /// <summary>
    /// What the window shows: its recipes' components (a column or a row), the page button (its
    /// arrow mirrored: back) and dots, the harvest icon, the timers.
    /// </summary>
    public static string Shown()
    {
        return !window.gameObject.activeSelf ? "closed" : string.Join(" ", window.GetComponentsInChildren<MonoBehaviour>().Select(c => c is SowItemPrefab ? c.GetComponent<Image>().sprite.name
            : c is SpriteToggle ? (((SpriteToggle)c).active ? "(*)" : "( )") : c is Text ? "[" + ((Text)c).text + "]" : c.name == "harvest" && ((Image)c).enabled ? "harvest " + ((Image)c).sprite.name
            : c == next ? (arrow.localScale.x < 0 ? "back" : "next") : null).Where(s => s != null)) + (window.Vertical && window.GetComponentInChildren<SowItemPrefab>() ? " (column)" : "");
    }

    /// <summary>
    /// A child with the component, or an inactive root.
    /// </summary>
    static T Add<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name);
        if (parent)
            go.transform.SetParent(parent.transform, false);
        else
            go.SetActive(false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>
    /// A pool whose template, an inactive child, has these components.
    /// </summary>
    static GroupLayoutPool Pool(Component parent, string name, params Type[] template)
    {
        var pool = Add<GroupLayoutPool>(parent, name);
        var item = Add<Transform>(pool, name + " item").gameObject;
        item.SetActive(false);
        Array.ForEach(template, t => item.AddComponent(t));
        return pool;
    }
}
