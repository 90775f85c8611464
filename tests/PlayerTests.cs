/*
 * Tests for item lists, item conversion, saving and loading, storage capacity, levels, play-time
 * checks and language texts, mostly on the player that PlayerExample.Scene builds. Each test
 * points EngineHost.PersistentDataPath at its own temporary directory. There, Scene starts a new
 * game until a save exists and loads that save afterwards. Dispose deletes the directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tools;
using UnityEngine;
using Xunit;

public class PlayerTests : IDisposable
{
    const int Wheat = 4, Corn = 5, Bread = 7, Nail = 12, Screw = 13;
    readonly string dir = Path.Combine(Path.GetTempPath(), "player-tests-" + Guid.NewGuid().ToString("N"));

    public PlayerTests()
    {
        EngineHost.Start();
        EngineHost.PersistentDataPath = dir;
    }

    public void Dispose()
    {
        if (Directory.Exists(dir))
            Directory.Delete(dir, true);
    }

    /// <summary>
    /// Gives the game time for the given day and whole hour of a fixed month in local time, so the
    /// time tests can name days and hours.
    /// </summary>
    static long At(int day, int hour)
    {
        return Clocks.ToTime(new DateTime(2024, 5, day, hour, 0, 0, DateTimeKind.Local));
    }

    [Fact]
    public void ConvertMultipliesRoundsAndTurnsNullIntoEmpty()
    {
        // 2.4 × 1.5 = 3.6 rounds to 4, and 2 × 1.5 = 3 stays 3. Ids and order are kept.
        var items = new[] { new ItemFloat(Wheat, 2.4f), new ItemFloat(Corn, 2f) }.Convert(1.5f);

        Assert.Equal(new[] { Wheat, Corn }, Array.ConvertAll(items, i => i.id));
        Assert.Equal(new[] { 4, 3 }, Array.ConvertAll(items, i => i.Count));
        // A null list gives an empty result rather than throwing.
        Assert.Empty(((IList<ItemFloat>)null).Convert());
    }

    [Fact]
    public void ItemLightBuildsItsItemOnceAndConverts()
    {
        var light = new ItemLight { id = Wheat, Count = 2 };
        // The conversion builds the Item once and keeps it. The later count of 9 therefore does
        // not reach AsItem, which stays the same object with count 2.
        Item first = light;
        light.Count = 9;

        Assert.Same(first, light.AsItem);
        Assert.Equal(2, light.AsItem.Count);
        Assert.Equal("Wheat", light.Data.name);
        // A null ItemLight converts to a null Item.
        Assert.Null((Item)(ItemLight)null);
        var all = ItemLight.AsItems(new[] { light, new ItemLight { id = Corn, Count = 1 } });
        Assert.Equal(new[] { Wheat, Corn }, Array.ConvertAll(all, i => i.id));
    }

    [Fact]
    public void SaveWritesItemsLevelAndSectionsAndLoadReadsThemBackInOrder()
    {
        var events = new List<string>();
        Action<Player, bool> before = (p, first) => events.Add("before " + first);
        Action<Player, bool> loaded = (p, first) => events.Add("loaded " + first);
        Action<Player, bool> after = (p, first) => events.Add("after " + first);
        Action<EntitiesController> entities = c => events.Add("entities");
        int read = 0;
        Player.OnBeforeLoad += before;
        Player.OnLoaded += loaded;
        Player.OnAfterLoaded += after;
        EntitiesController.OnLoaded += entities;
        // A custom save section named "test" writes level × 10 and, on load, stores the value back
        // into read.
        PlayerData.SerializationSubscribe<JsonObject>("test", p => new JsonObject { { "n", p.level * 10 } }, (p, j) => read = j.Get("n", 0));
        try
        {
            // Without a save, the first Scene starts a new game with 500 coins.
            Assert.False(Player.HaveSaves);
            var player = PlayerExample.Scene();
            Assert.Equal(500, player.Items.ItemCount(player.Items.Coins.id));
            player.Items.AddItem(Bread, 3, null, StatisticTag.NONE);
            // Ten experience points take the player to level 2, and pausing writes the save.
            player.Items.AddItem(player.Items.Experience.id, 10, null, StatisticTag.NONE);
            EngineHost.Pause(true);
            Assert.True(Player.HaveSaves);

            events.Clear();
            var again = PlayerExample.Scene();
            Assert.NotSame(player, again);
            // Loading the save raises the events in this order, with true on the load Scene makes
            // and false on a later Load.
            Assert.Equal(new[] { "before True", "entities", "loaded True", "after True" }, events);
            Assert.Equal(2, again.level);
            Assert.Equal(3, again.Items.ItemCount(Bread));
            Assert.Equal(500, again.Items.ItemCount(again.Items.Coins.id));
            // The section reads back 2 × 10 = 20.
            Assert.Equal(20, read);
            again.Load();
            Assert.Equal("before False", events[4]);
        }
        finally
        {
            // The events are static, so the handlers and the section are removed here even if an
            // assertion fails.
            Player.OnBeforeLoad -= before;
            Player.OnLoaded -= loaded;
            Player.OnAfterLoaded -= after;
            EntitiesController.OnLoaded -= entities;
            PlayerData.SerializationUnsubscribe("test");
        }
    }

    [Fact]
    public void AddPastCapacityIsRefusedOrNotByProcessMethod()
    {
        var items = PlayerExample.Scene().Items;
        var silo = items.GetStorage(Wheat);
        int room = silo.Size - silo.CurrentAmount;

        // Reject refuses the whole amount when it does not fit, leaving wheat at 6.
        Assert.False(items.AddItem(Wheat, room + 1, null, StatisticTag.NONE, ProcessMethod.Reject));
        Assert.Equal(6, items.ItemCount(Wheat));
        // GetStorageTight gives the storage an item list would overflow. Overflowing corn returns
        // the wheat silo, so the two share it.
        Assert.Same(silo, items.GetStorageTight(new List<Item> { new Item(Bread, 1), new Item(Corn, room + 1) }));
        Assert.Equal("Silo", items.GetStorageTight(Wheat, room + 1).StorageName.Tag);
        // An amount that exactly fills the room overflows nothing, giving null.
        Assert.Null(items.GetStorageTight(Wheat, room));

        // UP fills the storage to its size, drops the rest and queues nothing.
        Assert.False(items.AddItem(Wheat, room + 5, null, StatisticTag.NONE, ProcessMethod.UP));
        Assert.Equal(silo.Size, silo.CurrentAmount);
        Assert.Empty(items.Queued);

        // NoCheck adds past the size, here 5 over it.
        Assert.True(items.AddItems(new List<Item> { new Item(Corn, 5) }, null, StatisticTag.NONE, ProcessMethod.NoCheck, DisplayType.Normal));
        Assert.Equal(silo.Size + 5, silo.CurrentAmount);
    }

    [Fact]
    public void QueuedItemsWaitForRoomThatAnUpgradeMakes()
    {
        var items = PlayerExample.Scene().Items;
        var silo = items.GetStorage(Corn);
        int room = silo.Size - silo.CurrentAmount;

        // With the default method the room is filled and the 4 extra corn wait in Queued.
        Assert.False(items.AddItem(Corn, room + 4, null, StatisticTag.NONE));
        Assert.Equal(silo.Size, silo.CurrentAmount);
        Assert.Equal(4, items.Queued[0].Count);

        int oldSize = silo.Size;
        // The upgrade fails and the level stays 1 until one nail and one screw are owned.
        Assert.False(silo.TryUpgrade());
        Assert.Equal(1, silo.StorageLevel);

        items.AddItems(new List<Item> { new Item(Nail, 1), new Item(Screw, 1) }, null, StatisticTag.NONE, ProcessMethod.NoCheck, DisplayType.Normal);
        // A successful upgrade spends the nail and screw, raises the size to 75 and lets the 4
        // queued corn in.
        Assert.True(silo.TryUpgrade());
        Assert.Equal(2, silo.StorageLevel);
        Assert.Equal(75, silo.Size);
        Assert.Equal(0, items.ItemCount(Nail) + items.ItemCount(Screw));
        Assert.Empty(items.Queued);
        Assert.Equal(oldSize + 4, silo.CurrentAmount);
    }

    [Fact]
    public void RemovalsAndChecksCountDuplicatesTogetherAndNeverGoBelowZero()
    {
        var items = PlayerExample.Scene().Items;
        var twice = new List<Item> { new Item(Wheat, 4), new Item(Wheat, 4) };
        var changes = new List<int>();
        items.ItemsUpdatedEvent += (id, count, tag) => changes.Add(count);

        // The two entries of 4 wheat merge into one, while the input's first entry still holds 4,
        // so the merge leaves it unchanged.
        Assert.Single(PlayerItems.AddItemsToListWithoutDuplicates(twice));
        Assert.Equal(4, twice[0].Count);
        // Together the entries ask for 8 while only 6 are owned, so the check fails. RemoveItems
        // still removes, stops at 0, and reports a single change of -6.
        Assert.False(items.CanRemoveItems(twice));
        items.RemoveItems(twice, null, StatisticTag.NONE, DisplayType.Normal);
        Assert.Equal(0, items.ItemCount(Wheat));
        Assert.Equal(new[] { -6 }, changes);
    }

    [Fact]
    public void ExperienceRaisesTheLevelOncePerThresholdReached()
    {
        var player = PlayerExample.Scene();
        var levels = new List<int>();
        Action<Player> up = p => levels.Add(p.level);
        Player.OnLevelUp += up;
        try
        {
            // 35 experience passes two level thresholds at once, and OnLevelUp fires for each,
            // seeing levels 2 and 3.
            player.Items.AddItem(player.Items.Experience.id, 35, null, StatisticTag.NONE);
        }
        finally
        {
            Player.OnLevelUp -= up;
        }
        Assert.Equal(new[] { 2, 3 }, levels);
    }

    [Fact]
    public void HoursAndDatesPassedOfflineAndWhileRunning()
    {
        var player = PlayerExample.Scene();
        // The offline span runs from the last save at 05:00 to the load at 07:00 on day 1. The
        // running span runs from the check at 23:00 to the frame at 01:00 on day 2.
        player.LastSaveTime = At(1, 5);
        player.LoadTime = At(1, 7);
        player.CheckTime = At(1, 23);
        player.FrameTime = At(2, 1);

        // Hour 6 falls inside the offline span and hour 8 does not, and that span stays on one
        // date.
        Assert.True(player.IsTimeReachedOffline(6));
        Assert.False(player.IsTimeReachedOffline(8));
        Assert.False(player.IsDateChanged);
        // Midnight is passed while running but 05:00 is not, and the date changes.
        Assert.True(player.IsTimeReachedNow(0));
        Assert.False(player.IsTimeReachedNow(5));
        Assert.True(player.IsDateChangedNow);
    }

    [Fact]
    public void LanguageFormatsAndMarksMissingKeys()
    {
        // The argument fills the text's slot, and a key with no text comes back marked with #!#.
        Assert.Equal("Upgrade to 75", Language.Get("storage_upgrade", "75"));
        Assert.Contains("#!#", Language.Get("no_such_key"));
    }
}
