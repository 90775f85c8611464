using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Quests;
using UnityEngine;

/// <summary>
/// The player and its items: a new player (or the save found), adds and removes, a storage too
/// small and its upgrade, a level-up, the save.
/// </summary>
public static class PlayerExample
{
    /// <summary>
    /// A fresh scene with a player on it, loaded by its first frame.
    /// </summary>
    public static Player Scene()
    {
        EngineHost.Start();
        var go = new GameObject("Player");
        go.SetActive(false);
        var player = go.AddComponent<Player>();
        player.CitizenQuests = go.AddComponent<QuestManagerBasic>();
        player.CitizenQuests.key = "citizen";
        go.SetActive(true);
        EngineHost.Frame();
        return player;
    }

    public static void Run()
    {
        bool saved = Player.HaveSaves;
        var player = Scene();
        Player.OnLevelUp += LevelUp;
        var items = player.Items;
        var silo = items.GetStorage(4);
        Console.WriteLine(saved ? "Loaded the save in " + Player.SavePath : "New player");
        Print(player);

        const int wheat = 4, bread = 7, nail = 12, screw = 13;
        items.AddItem(bread, 2, null, StatisticTag.QUEST);
        items.RemoveItem(new Item(items.Coins.id, 50), null, StatisticTag.BUY);
        Console.WriteLine("+2 Bread, -50 Coins: Bread {0}, Coins {1}", items.ItemCount(bread), items.ItemCount(items.Coins.id));

        int tooMany = silo.Size - silo.CurrentAmount + 10;
        bool added = items.AddItem(wheat, tooMany, null, StatisticTag.QUEST, ProcessMethod.Reject);
        Console.WriteLine("+{0} Wheat (Reject): {1}, too small: {2} {3}/{4}", tooMany, added ? "added" : "refused",
            items.GetStorageTight(wheat, tooMany).StorageName, silo.CurrentAmount, silo.Size);
        items.AddItem(wheat, tooMany, null, StatisticTag.QUEST, ProcessMethod.Queue);
        Console.WriteLine("+{0} Wheat (Queue): Silo {1}/{2}, waiting {3}", tooMany, silo.CurrentAmount, silo.Size, Waiting(items));

        Console.WriteLine("Upgrade Silo for {0}: {1}", string.Join(", ", silo.UpgradePrice()), silo.TryUpgrade() ? "done" : "cannot pay");
        items.AddItems(new List<Item> { new Item(nail, 4), new Item(screw, 4) }, null, StatisticTag.QUEST, ProcessMethod.NoCheck, DisplayType.Normal);
        Console.WriteLine("Upgrade Silo after +4 Nail, +4 Screw: {0}, level {1}, Silo {2}/{3}, waiting {4}",
            silo.TryUpgrade() ? "done" : "cannot pay", silo.StorageLevel, silo.CurrentAmount, silo.Size, Waiting(items));

        items.AddItem(items.Experience.id, 40, null, StatisticTag.QUEST);
        Console.WriteLine("Storage upgrade text: {0}", Language.Get("storage_upgrade", silo.NextSize));

        EngineHost.Pause(true);
        Console.WriteLine("Saved: {0}", Player.HaveSaves);
        Player.OnLevelUp -= LevelUp;
    }

    static void LevelUp(Player player)
    {
        Console.WriteLine("Level up: {0}", player.level);
    }

    static string Waiting(PlayerItems items)
    {
        return items.Queued.Count == 0 ? "nothing" : string.Join(", ", items.Queued);
    }

    static void Print(Player player)
    {
        var items = player.Items;
        var counts = new List<string>();
        foreach (var data in ItemDatabase.instance.All)
            if (items.ItemCount(data.id) != 0)
                counts.Add(data.name + " " + items.ItemCount(data.id));
        Console.WriteLine("Level {0}; {1}", player.level, string.Join(", ", counts));
        foreach (var storage in items.Storages)
            Console.WriteLine("{0} level {1}: {2}/{3}", storage.StorageName, storage.StorageLevel, storage.CurrentAmount, storage.Size);
    }
}
