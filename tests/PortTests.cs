/*
 * Exercises the port example's airplane, boat, orders board, cargo desk, speed-up window and quest
 * saving. Scene writes a JSON save for the wanted level and optional voyage return time, builds
 * the example's scene on a private data path and refreshes board and voyage to the new player's
 * quest managers, so it must run before a test reads them. Give and Held change or read the
 * player's items, and Visit makes a second player active so that taps on the port count as a
 * visit. Dispose calls Unsubscribe and removes the data directory.
 */
using System;
using System.IO;
using System.Linq;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PortExample;

public class PortTests : IDisposable
{
    /// <summary>
    /// Item ids as these tests count them.
    /// </summary>
    const int Coins = 1, Gems = 2, Xp = 3, Wheat = 4, Carrot = 6, Eggs = 9;
    readonly string dir = Path.Combine(Path.GetTempPath(), "port-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Reassigned by every Scene call, since each scene loads a new player.
    /// </summary>
    QuestManagerBasic board;
    QuestManagerBoat voyage;

    public void Dispose()
    {
        Unsubscribe();
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// The example's scene, its player loaded from a save at that level with 20 gems and board
    /// and boat quests of rows 0, 1, 2; a voyage returning at ret carries them all and 100 coins.
    /// </summary>
    void Scene(int level, long ret = 0)
    {
        Unsubscribe();
        EngineHost.Start();
        EngineHost.PersistentDataPath = dir;
        // Written with single quotes and turned into JSON afterwards; S becomes each boat quest's
        // state. For Scene(4) the save holds "r":0, an empty "b" list and state 0; any nonzero ret
        // gives state 1, that return time and a bonus of 100 of item 1.
        File.WriteAllText(Player.SavePath, ("{'level':" + level + ",'items':{'c':[{'i':2,'c':20}]},'data':{'board':{'q':[{'i':0},{'i':1},{'i':2}]},'boat':{'q':[{'i':0,'s':S},{'i':1,'s':S},{'i':2,'s':S}],'r':"
            + ret + ",'b':[" + (ret != 0 ? "{'i':1,'c':100}" : "") + "]}}}").Replace("S", ret != 0 ? "1" : "0").Replace('\'', '"'));
        PortExample.Scene();
        EngineHost.Frame();
        ship.gameObject.SetActive(true);
        board = player.BoardQuests;
        voyage = player.BoatQuests;
    }

    static int[] Held(params int[] ids)
    {
        return Array.ConvertAll(ids, player.Items.ItemCount);
    }

    static void Give(params int[] ids)
    {
        // Nine of each id covers every order and box these tests fill.
        foreach (var id in ids)
            player.Items.AddItem(id, 9, null, 0);
    }

    static void Visit()
    {
        Player.Active = new GameObject("Friend").AddComponent<Player>();
    }

    [Fact]
    public void TheAirplaneFliesInFromTheAppearLevelLandsAndOpensTheOrdersForATapOfTheCurrentPlayer()
    {
        Scene(2);
        EngineHost.Seconds(1);
        // Below the appear level the plane is still at its start point after a second.
        Assert.Equal(new Vector3(0, 6, 10), plane.transform.position);
        Scene(3);
        var trail = plane.transform.GetChild(0).gameObject;
        EngineHost.Seconds(0.5f);
        Assert.True(trail.activeSelf && plane.GetComponentsInChildren<ParticleSystem>().Count(p => p.isPlaying) >= 2 && !plane.available);
        // Half a second into the flight the tween reads 0.5; the landing particle appears only 4 s
        // later.
        Assert.Equal(0.5f, plane.GetComponent<FloatLinearTweener>().value, 1);
        Assert.False(plane.particle.gameObject.activeSelf);
        EngineHost.Seconds(4);
        Assert.True(plane.particle.gameObject.activeSelf);
        EngineHost.Seconds(1);
        Assert.True(plane.transform.position == new Vector3(0, 0, 34) && plane.available && !trail.activeSelf && !plane.particle.gameObject.activeSelf);

        // A tap opens the orders only for the player whose port it is; a visitor's tap opens
        // nothing.
        Tap(plane);
        Assert.StartsWith("Orders", Windows());
        Win<UIOrdersInterface>().Close();
        Visit();
        Tap(plane);
        Assert.Equal("", Windows());

        // MoveToStartPosition and MoveToEndPosition are immediate, while TryCall starts a new
        // flight that reaches z 15 after 1 s.
        plane.MoveToStartPosition();
        EngineHost.Seconds(1);
        Assert.True(plane.transform.position == new Vector3(0, 6, 10) && !plane.available && trail.activeSelf);
        plane.TryCall();
        EngineHost.Seconds(1);
        Assert.Equal(15, plane.transform.position.z, 0);
        plane.MoveToEndPosition();
        Assert.True(plane.transform.position == new Vector3(0, 0, 34) && plane.available && !trail.activeSelf);
    }

    [Fact]
    public void TheBoatDocksUnlessLockedSailsTiltedWithItsWakeAndIsBackOnlyNearItsLastNode()
    {
        Scene(2);
        // Below level 4 the boat waits away at x 40 and cannot be used.
        Assert.True(boat.transform.position == new Vector3(40, 0, 0) && !boat.available);
        Scene(4);
        var wake = boat.GetComponentInChildren<ParticleSystem>();
        Assert.True(boat.transform.position == new Vector3(20, 0, 0) && boat.available && !wake.isPlaying && !boat.RewardBox.activeSelf);
        boat.Send();
        EngineHost.Seconds(0.5f);
        Assert.True(boat.IsMoving && wake.isPlaying && boat.transform.up.y < 0.99f && !boat.available);
        EngineHost.Seconds(4.5f);
        Assert.True(boat.transform.position == new Vector3(40, 0, 0) && !boat.available && !boat.IsMoving && !wake.isPlaying);

        // A path ending at x 20.6 leaves the boat short of its last node and 20.4 brings it back,
        // so the nearness limit lies between them; afterwards it sails upright again.
        foreach (var x in new[] { 20.6f, 20.4f })
        {
            boat.traningPath = Route(25, 0, -10, x, 0, 0);
            boat.SetTraningPath();
            EngineHost.Seconds(3);
            Assert.Equal(x < 20.5f, boat.available);
        }
        Assert.True(boat.transform.up.y > 0.99f);

        var gone = new Vehicle[] { plane, boat };
        // After Unsubscribe, loading the player no longer places the vehicles, so both stay where
        // they were put.
        Unsubscribe();
        Array.ForEach(gone, v => v.transform.position = Vector3.one);
        player.Load();
        Assert.All(gone, v => Assert.Equal(Vector3.one, v.transform.position));
    }

    [Fact]
    public void TappingTheOrdersDeskOpensTheOrdersWhereAnOrderPaysItsItemsForItsReward()
    {
        Scene(3);
        Give(Wheat);
        Tap(desk);
        Win<UIOrdersInterface>().GetComponentInChildren<Button>().onClick.Invoke();
        // The order took 3 of the 9 wheat and paid 40 coins and 5 experience; the window then
        // lists the orders left.
        Assert.Equal(new[] { 6, 40, 5 }, Held(Wheat, Coins, Xp));
        Assert.Equal("Orders Corn x2, Bread x1 > Coins x70, Experience x8; Milk x2 > Coins x90, Experience x10", Windows());
    }

    [Fact]
    public void TheOrderIconsFollowTheQuestsStatesAndHeldItemsAndHideBelowTheLevelOrBeforeTheStart()
    {
        Scene(2);
        Assert.Equal("- - - -", Icons());
        Scene(3);
        Assert.Equal("active active active -", Icons());
        Give(Wheat);
        Assert.Equal("ready active active -", Icons());
        board.complete(board.ActiveQuests[0]);
        Assert.Equal("complete active active -", Icons());
        board.complete(board.ActiveQuests[1]);
        board.complete(board.ActiveQuests[2]);
        // Completing all three orders pays 200 coins and 23 experience in all; the new quests
        // start at least 599 s away, so every icon hides.
        Assert.Equal(new[] { 200, 23 }, Held(Coins, Xp));
        Assert.True(board.ActiveQuests.Count == 3 && board.ActiveQuests.All(q => q.state == QuestState.Active && q.time >= Clocks.time + 599));
        Assert.Equal("- - - -", Icons());
    }

    [Fact]
    public void TheCargoDeskShowsABoxPerQuestLoadsThemHalfASecondApartAndCountsDownTheVoyage()
    {
        Scene(4);
        Assert.Equal("Wheat x4, Carrot x3, Eggs x2", Boxes());
        Give(Wheat, Carrot, Eggs);
        // Loading starts with the first box and each later box follows 0.5 s after; once all are
        // loaded the desk empties, particles play, 4 wheat, 3 carrots and 2 eggs are paid and the
        // boat sails with at least 3599 s to go.
        ship.BoatBoxInit();
        Assert.Equal("Wheat x4 loaded, Carrot x3, Eggs x2", Boxes());
        EngineHost.Seconds(0.5f);
        Assert.Equal("Wheat x4 loaded, Carrot x3 loaded, Eggs x2", Boxes());
        EngineHost.Seconds(0.5f);
        Assert.Equal("", Boxes());
        Assert.True(PoolManager.Pools["particles"].GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.Equal(new[] { 5, 6, 7 }, Held(Wheat, Carrot, Eggs));
        Assert.Equal("Coins x250, Gems x1, Experience x5", string.Join(", ", voyage.BonusList));
        Assert.True(boat.IsMoving && voyage.ReturnTime >= Clocks.time + 3599);
        // A return 150 s ahead shows a countdown starting at 02:.
        voyage.ReturnTime = Clocks.time + 150;
        EngineHost.Seconds(1);
        Assert.StartsWith("02:", ship.TimeText.text);

        ship.BoatBoxInit();
        Assert.Equal(-10, boat.transform.position.z, 0);
    }

    [Fact]
    public void AVoyageEndedOfflineBringsTheBoatWhoseTapGivesTheBonusOrOffersToSkipButNeverWhileVisiting()
    {
        Scene(3);
        Tap(boat);
        Assert.Equal("Reach level 4", soaring.text);
        // A return time already past brings the voyage home on load: the return time is cleared,
        // the quests are active again and the boat is moving in.
        Scene(4, Clocks.time - 1);
        Assert.True(voyage.ReturnTime == 0 && voyage.ActiveQuests.All(q => q.state == QuestState.Active) && boat.IsMoving);
        Tap(boat);
        Assert.Equal("The boat is coming", soaring.text);
        EngineHost.Seconds(5);
        Assert.True(boat.available && boat.RewardBox.activeSelf);
        // A visitor's tap gives no coins; the owner's tap takes the 100 coins and hides the box,
        // and a further tap opens nothing.
        Visit();
        Tap(boat);
        Assert.Equal(0, Held(Coins)[0]);
        Player.Active = player;
        Tap(boat);
        Assert.True(Held(Coins)[0] == 100 && !boat.RewardBox.activeSelf);
        Tap(boat);
        Assert.Equal("", Windows());

        // With one box loaded, a tap offers to send the boat and the dialog's first button sends
        // it.
        Give(voyage.ActiveQuests[0].tasks[0].itemID);
        Tap(ship.boatBoxes[0]);
        Tap(boat);
        Win<UIDialog>().GetComponentInChildren<Button>().onClick.Invoke();
        Assert.True(voyage.ReturnTime > 0 && voyage.BonusList.Count > 0 && boat.IsMoving);
    }

    [Fact]
    public void ThePortWindowShowsTheBonusAndTheTimeLeftAndSpeedingUpPaysGemsForItAndBringsTheBoatBack()
    {
        // 0 s costs nothing, 1 and 600 s cost 1 gem, 601 s costs 2.
        Assert.Equal(new[] { 0, 1, 1, 2 }, new long[] { 0, 1, 600, 601 }.Select(GamePricing.SpeedUpPrice));
        // 1790 s ahead shows 29 minutes; speeding up pays 3 of the 20 gems, clears the return
        // time, brings the boat and closes the window.
        Scene(4, Clocks.time + 1790);
        Tap(boat);
        EngineHost.Frame();
        Assert.Matches("^Port 29:..; Coins$", Windows());
        Win<UISpeedUpPortInterface>().GetComponentsInChildren<Button>()[1].onClick.Invoke();
        Assert.True(Held(Gems)[0] == 17 && voyage.ReturnTime == 0 && boat.IsMoving);
        Assert.Equal("", Windows());
    }

    [Fact]
    public void QuestsAndTheVoyageAreSavedWithThePlayer()
    {
        Scene(4);
        board.complete(board.ActiveQuests[1]);
        voyage.complete(voyage.ActiveQuests[2]);
        voyage.SendBoat();
        long ret = voyage.ReturnTime;
        player.Save();
        player.Load();
        // Completed quests keep their places and state through a save and load, and the voyage
        // keeps its return time and bonus.
        Assert.Equal("0 1 2 0 1 2", string.Join(" ", board.ActiveQuests.Concat(voyage.ActiveQuests).Select(q => q.index)));
        Assert.Equal(new[] { false, true, false, false, false, true }, board.ActiveQuests.Concat(voyage.ActiveQuests).Select(q => q.state == QuestState.Complete));
        Assert.Equal(ret + " Coins x150", voyage.ReturnTime + " " + string.Join(", ", voyage.BonusList));
    }
}
