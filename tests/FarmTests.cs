/*
 * Tests for the sowing window, field and crafter job queues, ancients and shop data, run on
 * FarmExample's scene loaded from the Farm save text. Many tests edit that text with Replace
 * before loading, to add jobs or change amounts. Show opens the window for one entity of all,
 * Click presses a recipe button, and window.Drag and EndDrag play a drag across entity views.
 * Results are read back as item counts, job lists and Shown()'s text. Item effects are recorded
 * through the static PlayerItems.OnItemEffect event, which the constructor subscribes and Dispose
 * removes along with the test's temporary directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static FarmExample;

public class FarmTests : IDisposable
{
    /// <summary>
    /// A new directory for each test instance keeps saves from different tests apart.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "farm-tests-" + Guid.NewGuid().ToString("N"));
    readonly List<string> effects = new List<string>();
    List<EntityBase> all;

    public FarmTests()
    {
        PlayerItems.OnItemEffect += Effect;
    }

    public void Dispose()
    {
        // The event is static, so without this each finished test would keep recording the effects
        // of later tests into its own list.
        PlayerItems.OnItemEffect -= Effect;
        if (Directory.Exists(dir))
            Directory.Delete(dir, true);
    }

    void Effect(PlayerItems.OnItemUpdateStack e)
    {
        // Each effect reads as id, count and object name, or "-" when there is no object, for
        // example "4 2 Field".
        effects.Add(e.ID + " " + e.Count + " " + (e.Object ? e.Object.name : "-"));
    }

    /// <summary>
    /// The example's scene loaded from the save; the entities' jobs given end at now + seconds.
    /// </summary>
    void Scene(string save = Farm)
    {
        FarmExample.Scene(dir, save);
        // Loading builds new entities, so all is refreshed here. Tests index it by the entities'
        // order, with index 4 being the crafter.
        all = player.Entities.GetEntities();
    }

    void Show(int entity)
    {
        // Closing first makes every Show open the window fresh for the given entity.
        window.Close();
        UISowingInterface.Show(all[entity]);
    }

    EntityView View(int entity)
    {
        return all[entity].ViewGameObject.GetComponent<EntityView>();
    }

    void Click(int recipe)
    {
        // Presses the Button of the recipe at that position among the window's SowItemPrefab
        // children.
        window.GetComponentsInChildren<SowItemPrefab>()[recipe].GetComponent<Button>().onClick.Invoke();
    }

    static List<EntityJob> Jobs(EntityBase e)
    {
        return e.GetData<ComponentJobQueueData>().GetJobs();
    }

    static IEnumerable<bool> Presents(EntityAncient a)
    {
        return a.ViewGameObject.GetComponent<AncientView>().Presents.Select(p => p.gameObject.activeSelf);
    }

    /// <summary>
    /// The animator's state, with the glow while it is on.
    /// </summary>
    static string Look(EntityAncient a)
    {
        var view = a.ViewGameObject.GetComponent<AncientView>();
        return view.AncientAnim.State + (view.HaveRewardsEffects.gameObject.activeSelf ? " glow" : "");
    }

    static string Bubbles(EntityAncient a)
    {
        return string.Join("+", a.BubbleNode.GetComponentsInChildren<BubbleGroup>().Select(b => b.name));
    }

    [Fact]
    public void ShowGivesTheTimersTheHarvestOrTheRecipesAndCollectsACrafterAtOnce()
    {
        // 'e':T-1 sets the job to end a second before now, so the entity with id 7 gets a finished
        // job for item 7.
        Scene(Farm.Replace("{'id':7}", "{'id':7,'jobs':[{'i':7,'c':1,'e':T-1}]}"));
        Show(2);
        // Growing fields show one mm:ss timer each, here corn under a minute and wheat over a
        // minute.
        Assert.Matches(@"^\[Corn 00:[45]\d\] \[Wheat 01:[34]\d\]$", Shown());
        // With no mass-select categories left, Show(1) lists a single timer.
        EngineHost.SetField(window, "massSelectCategories", new EntityCategory[0]);
        Show(1);
        Assert.Matches(@"^\[Wheat 01:[34]\d\]$", Shown());
        Show(3);
        Assert.Equal("harvest sickle", Shown());
        Show(0);
        Assert.Equal("Wheat Corn Carrot (column)", Shown());
        Assert.True(window.GetComponentsInChildren<SowItemPrefab>(true)[1].gameObject.activeSelf);
        // The crafter with the finished job is collected as soon as it is shown: the window stays
        // closed and one item 7 is added.
        Show(4);
        Assert.Equal("closed", Shown());
        Assert.Equal(1, player.Items.ItemCount(7));
        // Two settings with the same collector name share the very same image object.
        Assert.Same(all[0].GetSettings<ComponentJobQueueSettings>().CollectorImage, new ComponentJobQueueSettings { collector = "sickle" }.CollectorImage);
    }

    [Fact]
    public void ElevenRecipesMakePagesOf5And5And1WhoseButtonGoesBackOnTheLast()
    {
        Scene();
        var recipes = all[4].GetSettings<ComponentJobQueueSettings>().RecipeList;
        // Five more recipes, for items 1 to 5, make eleven in all. The finally block removes them
        // again even when an assertion fails, because the list belongs to the entity's settings.
        recipes.AddRange(Enumerable.Range(1, 5).Select(i => new ItemCraftData(ItemDatabase.instance[i], 1, new[] { new Item(6, 1) })));
        try
        {
            Show(4);
            // Pages hold five recipes and show one dot per page, with (*) on the current one. The
            // last page's button reads back and returns to the first page, so the fourth and fifth
            // reads repeat the first two.
            foreach (var page in new[] { "Wheat Corn Corn Wheat Wheat (*) ( ) ( ) next (column)", "Carrot Carrot Carrot Carrot Carrot ( ) (*) ( ) next (column)",
                "Carrot ( ) ( ) (*) back", "Wheat Corn Corn Wheat Wheat (*) ( ) ( ) next (column)", "Carrot Carrot Carrot Carrot Carrot ( ) (*) ( ) next (column)" })
            {
                EngineHost.Seconds(0.5f);
                Assert.Equal(page, Shown());
                next.onClick.Invoke();
            }
            // Back at six recipes, only two dots remain.
            recipes.RemoveAll(r => r.Item.id < 6);
            Show(4);
            EngineHost.Seconds(0.5f);
            Assert.StartsWith("Wheat Corn Corn Wheat Wheat (*) ( ) next", Shown());
        }
        finally
        {
            recipes.RemoveAll(r => r.Item.id < 6);
        }
    }

    [Fact]
    public void SowingPaysTheRecipeOnIdleTargetsOnlyAndNotALockedOne()
    {
        Scene();
        Show(0);
        // Recipe 2 is locked, so pressing it queues nothing.
        Click(2);
        Assert.Empty(Jobs(all[0]));
        // Recipe 0 is then dragged over entities 1, 3, 4 and 0. Only idle fields get a job, so
        // entity 4 gets none, and wheat drops to 9 as each sowing is paid for.
        Click(0);
        foreach (var i in new[] { 1, 3, 4, 0 })
            window.Drag(View(i));
        Assert.Equal(9, player.Items.ItemCount(4));
        Assert.Equal(new[] { 4, 2 }, new[] { Jobs(all[0])[0].id, Jobs(all[0])[0].Count });
        // The sown job ends about 120 s after now.
        Assert.InRange(Jobs(all[0])[0].endingTime - Clocks.time, 119, 120);
        Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { 1, 2, 3, 4 }.Select(i => Jobs(all[i]).Count));
    }

    [Fact]
    public void AHarvestDragTakesTheRipeTargetsAndClosesAtTheEnd()
    {
        // Every job written with T+100 now ends 5 s ago, so those fields are ripe.
        Scene(Farm.Replace("T+100", "T-5"));
        Show(3);
        foreach (var i in new[] { 0, 1, 2, 3 })
            window.Drag(View(i));
        window.EndDrag();
        // Two ripe fields give two effects of 2 wheat each. Entity 2's job stays, and the window
        // closes on EndDrag.
        Assert.Equal(14, player.Items.ItemCount(4));
        Assert.Equal(new[] { "4 2 Field", "4 2 Field" }, effects);
        Assert.Equal(new[] { 0, 0, 1, 0 }, all.Take(4).Select(e => Jobs(e).Count));
        Assert.Equal("closed", Shown());
    }

    [Fact]
    public void CrafterJobsRunOneAfterAnotherStayWhileTheStorageIsFullAndAreSaved()
    {
        Scene();
        var begun = new List<EntityJob>();
        all[4].GetData<ComponentJobQueueData>().OnProduceBegin += (q, j) => begun.Add(j);
        Show(4);
        Click(0);
        Click(0);
        var jobs = Jobs(all[4]);
        // A second order queues behind the first and ends 60 s after it.
        Assert.Equal(jobs[0].endingTime + 60, jobs[1].endingTime);
        // OnProduceBegin fires for the first job at once. It fires for the second only after the
        // first job's ending time has passed and a frame has run.
        Assert.Equal(new[] { jobs[0] }, begun);
        jobs[0].endingTime = Clocks.time - 1;
        EngineHost.Frame();
        Assert.Equal(new[] { jobs[0], jobs[1] }, begun);
        // Fifty of item 8 fill the storage, so showing the crafter collects nothing and both jobs
        // stay. Freeing one unit lets TryCollect take one item 7.
        player.Items.AddItem(8, 50, null, 0);
        Show(4);
        Assert.Equal(new[] { 0, 2 }, new[] { player.Items.ItemCount(7), jobs.Count });
        player.Items.RemoveItem(new Item(8, 1), null, 0);
        ((EntityCrafter)all[4]).TryCollect();
        Assert.Equal(new[] { 1, 1 }, new[] { player.Items.ItemCount(7), jobs.Count });
        player.Save();
        player.Load();
        // The first job's ending time must survive Save and Load unchanged.
        Assert.Equal(jobs[0].endingTime, Jobs(player.Entities.GetEntities()[4])[0].endingTime);
    }

    [Fact]
    public void SwipeDistanceAddsViewportMovesOnAnEntityAndTheSaveReplacesIt()
    {
        Scene();
        float before = SwipeDistance.GetDistance(6);
        Show(0);
        // Mouse moves of 192, 1 and 1 pixels while dragging over the entity add 10.104 in all to
        // distance 6.
        foreach (var x in new[] { 960, 1152, 1153, 1154 })
        {
            Input.mousePosition = new Vector3(x, 540, 0);
            window.Drag(View(0));
        }
        window.EndDrag();
        Assert.Equal(before + 10.104f, SwipeDistance.GetDistance(6), 3);
        // After saving, a drag at the same mouse position adds nothing.
        player.Save();
        Show(0);
        window.Drag(View(0));
        Assert.Equal(before + 10.104f, SwipeDistance.GetDistance(6), 3);
        // A move to the origin still counts in memory. Load then replaces the value with the saved
        // one, which comes back floored to a whole number.
        Input.mousePosition = Vector3.zero;
        window.Drag(View(0));
        player.Load();
        Assert.Equal(Mathf.FloorToInt(before + 10.104f), SwipeDistance.GetDistance(6));
    }

    [Fact]
    public void AncientsShowAPresentPerRewardOpenThemOnCollectAndPointTheLastThatCanBeFed()
    {
        Scene();
        var a = all.OfType<EntityAncient>().ToArray();
        // Bubbles are the names of the BubbleGroups under an ancient's bubble node, joined by +.
        Assert.Equal(new[] { "Zzz", "Zzz+Ancient2" }, a.Select(Bubbles));
        a[0].Feed();
        a[0].Feed();
        a[0].Feed();
        // Three feeds queue three jobs and pay wheat and corn, leaving 7 and 5.
        Assert.Equal(new[] { 7, 5, 3 }, new[] { player.Items.ItemCount(4), player.Items.ItemCount(5), Jobs(a[0]).Count });
        Assert.Equal("Coins", Bubbles(a[0]));
        Jobs(a[0])[0].endingTime = Clocks.time - 1;
        EngineHost.Seconds(1);
        // Each finished job shows one present, in order.
        Assert.Equal(new[] { true, false, false }, Presents(a[0]));
        Assert.Equal("coin+Bolt ready glow", Bubbles(a[0]) + " " + Look(a[0]));
        // Jobs 1 and 2 are set to have ended 2 s and 1 s ago.
        for (int i = 1; i < 3; i++)
            Jobs(a[0])[i].endingTime = Clocks.time - 3 + i;
        EngineHost.Seconds(1);
        Assert.Equal(new[] { true, true, true }, Presents(a[0]));
        effects.Clear();
        a[0].Collect();
        EngineHost.Seconds(3);
        // Collecting pays 50 of item 1 on the ancient's object, then one item per present on that
        // present's object.
        Assert.Equal(new[] { "1 50 Ancient1(Clone)", "10 1 Present0", "11 1 Present1" }, effects);
        Assert.Equal(new[] { false, false, false }, Presents(a[0]));
        Assert.Equal("Zzz empty", Bubbles(a[0]) + " " + Look(a[0]));
        // Tapping the second ancient's bubble that has an OnTap moves the camera to (-12, 20, 9)
        // and leaves only Zzz on that ancient.
        a[1].BubbleNode.GetComponentsInChildren<BubbleGroup>().Single(b => b.Content.OnTap != null).gameObject.SendMessage("OnTap");
        Assert.Equal(new Vector3(-12, 20, 9), cam.transform.position);
        Assert.Equal("Zzz", Bubbles(a[1]));
    }

    [Fact]
    public void ThePointerSkipsALaterAncientWithRewardsWhoseNeedsCannotBePaidAndStaysOnItsCollect()
    {
        // Ancient 9 starts with a finished job worth 80 of item 1, and every need of 6 corn in the
        // save becomes a need of 1.
        Scene(Farm.Replace("{'id':9,", "{'id':9,'jobs':[{'i':1,'c':80,'e':T-1}],").Replace("{'i':5,'c':6}", "{'i':5,'c':1}"));
        var a = all.OfType<EntityAncient>().ToArray();
        Assert.Equal(new[] { "Zzz+Ancient1", "coin" }, a.Select(Bubbles));
        // Once one more corn is owned, the pointer shows on the second ancient instead of the
        // first.
        player.Items.AddItem(5, 1, null, 0);
        Assert.Equal(new[] { "Zzz", "coin+Ancient2" }, a.Select(Bubbles));
        a[1].Collect();
        EngineHost.Seconds(3);
        // After collecting, that ancient keeps the pointer, now listed before Zzz.
        Assert.Equal("Ancient2+Zzz", Bubbles(a[1]));
    }

    [Fact]
    public void AShopCategoryReadsAsItsData()
    {
        Scene();
        var shop = new ShopCategory();
        // Numbers in the JSON Category arrays read as EntityCategory values, 5 as Field and 6 as
        // Factory.
        JsonUtility.FromJsonOverwrite("{\"name\":\"shop_farm\",\"Category\":[5,6],\"CategoryNumber\":2,\"SubCategories\":[{\"name\":\"fields\",\"Category\":[5]}]}", shop);
        Assert.Equal("shop_farm 2 fields", shop.name + " " + shop.CategoryNumber + " " + shop.SubCategories[0].name);
        Assert.Equal(new[] { EntityCategory.Field, EntityCategory.Factory }, shop.Category);
        Assert.Equal(new[] { EntityCategory.Field }, shop.SubCategories[0].Category);
    }
}
