/*
 * Checks the plugin example's reminders, statistics sessions and Tapjoy currency, banners and
 * offerwall against the simulated engine host. Each test starts from the constructor's scene on
 * its own temporary data path, which Dispose deletes. The balances list gathers every balance
 * Tapjoy reports, in order. Resume fakes a pause of a chosen length, Preloaded reads a private
 * field of Statistics, and Reminders renders the scheduled notifications as one sorted line.
 * Scene, Load, Set, Shown, Press, player, tapjoy and soaring come from PluginsExample through the
 * static using.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Mimenia.SDK;
using Mimenia.SDK.BannerRouter;
using Mimenia.SDK.IAP;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Tools;
using TapjoyUnity;
using UnityEngine;
using Xunit;
using static PluginsExample;

public class PluginsTests : IDisposable
{
    /// <summary>
    /// A new 32-digit hex name per instance keeps one test's save files apart from every other's.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "plugins-tests-" + Guid.NewGuid().ToString("N"));
    readonly List<int> balances = new List<int>();

    /// <summary>
    /// The example's scene on Android with a new player loaded; the balances Tapjoy answers are kept.
    /// </summary>
    public PluginsTests()
    {
        EngineHost.Start();
        EngineHost.PersistentDataPath = dir;
        Scene();
        EngineHost.Frame();
        // Subscribed after the first frame, so only balances reported from then on are kept.
        Tapjoy.OnGetCurrencyBalanceResponse += (c, b) => balances.Add(b);
    }

    public void Dispose()
    {
        Directory.Delete(dir, true);
    }

    static int Gems
    {
        get { return player.Items.ItemCount(2); }
    }

    /// <summary>
    /// Statistics records its pause time on pausing; overwriting it with now minus pausedFor makes
    /// the unpause measure exactly that pause, e.g. 181 s ends the first session while 170 s does
    /// not.
    /// </summary>
    static void Resume(long pausedFor)
    {
        EngineHost.Pause(true);
        Set(typeof(Statistics), "pauseTime", Clocks.UnixTime - pausedFor);
        EngineHost.Pause(false);
    }

    static object Preloaded()
    {
        return typeof(Statistics).GetField("exLoadEvent", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    }

    static string Reminders()
    {
        // Each entry reads as its key, its delay in whole minutes and the second word of its
        // message; 30 s is added before the integer division, so a delay of 17990 s gives 300.
        return string.Join(", ", LocalNotification.Scheduled.OrderBy(p => p.Key).Select(p => p.Key + " " + (p.Value.delay + 30) / 60 + " " + p.Value.message.Split(' ')[1]));
    }

    [Fact]
    public void OnPauseEachCategoryGetsOneReminderMoreThan4hAfterTheLastWithTheDaysAndTheSaplingAndResumeCancelsThem()
    {
        Load((20, 20), (6, 10), (6, 3), (7, 5));
        EngineHost.Pause(true);
        Assert.Equal("1 300 goods, 2 600 crops, 6 1440 farm, 8 4320 animals, 19 1200 sapling", Reminders());
        Assert.Equal("Farm", LocalNotification.Scheduled[1].title);
        // Resuming cancels every reminder scheduled on pause.
        EngineHost.Pause(false);
        Assert.Empty(LocalNotification.Scheduled);
    }

    [Fact]
    public void WithinFourHoursOnlyTheLatestCategoryButHousesIsRemindedAndOffAndroidNothingHappens()
    {
        Load((20, 3.5), (6, 1), (7, 3));
        EngineHost.Pause(true);
        Assert.Equal("1 180 goods, 6 1440 farm, 8 4320 animals, 19 210 sapling", Reminders());
        EngineHost.Pause(false);
        // Off Android a pause schedules nothing and only cancels, 60 times here.
        EngineHost.Platform = RuntimePlatform.LinuxPlayer;
        EngineHost.Pause(true);
        Assert.Empty(LocalNotification.Scheduled);
        Assert.Equal(60, LocalNotification.Cancelled.Count);
    }

    [Fact]
    public void StatisticsStaysOneAndItsFirstSessionWithoutSavesEndsAfterAPauseOfMoreThan180s()
    {
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Statistics>());
        Assert.True(Statistics.FirstSession);
        Statistics.PreloaderPhase(3, 2);
        Assert.Equal("loading_3_s1_2", Preloaded());
        Resume(181);
        Assert.False(Statistics.FirstSession);
    }

    [Fact]
    public void TheFirstSessionGoesOnAfterAShortPauseOrWithoutAPlayerAndIsNotOneWithASaveAndUnlicensedLevelUpsSendNothing()
    {
        player.Items.AddItem(3, 300, null, 0);
        Assert.Empty(BannerRouter.Events);
        Resume(170);
        Assert.True(Statistics.FirstSession);
        // Without a player even a pause over 180 s keeps the first session going.
        UnityEngine.Object.Destroy(player.gameObject);
        Resume(181);
        Assert.True(Statistics.FirstSession);
        Statistics.PreloaderPhase(4);
        Assert.Equal("loading_4_s1", Preloaded());

        // A second scene on the same data path is not a first session, and a later preloader phase
        // leaves the recorded event unchanged.
        EngineHost.Start();
        Scene();
        EngineHost.Frame();
        Assert.False(Statistics.FirstSession);
        Statistics.PreloaderPhase(5);
        Assert.Equal("loading_4_s1", Preloaded());
    }

    [Fact]
    public void TapjoyAsksTheBalanceOnConnectAndACreditWithin5sIsAskedForAgainEvery2sAndAddedOnceTheTimeIsPast()
    {
        Tapjoy.Connect();
        Assert.Equal(1, Shown("Com video"));
        int gems = Gems;
        Tapjoy.Credit(25);
        Tapjoy.Credit(10);
        EngineHost.Seconds(2);
        Assert.Equal(gems + 25, Gems);
        // Backdating the last credit by 5 s lets the next balance check add the waiting 10.
        Set(tapjoy, "lastTimeAdd", Clocks.time - 5);
        EngineHost.Seconds(2);
        Tapjoy.GetCurrencyBalance();
        Assert.Equal(gems + 35, Gems);
        Assert.Equal(new[] { 0, 10, 10, 0 }, balances);
    }

    [Fact]
    public void ABannerComesEvery180sFromLevel8BoughtOrNotAndTheUserLevelFollowsLoadsAndLevelUps()
    {
        Assert.Equal(1, Tapjoy.UserLevel);
        Tapjoy.Connect();
        EngineHost.Seconds(360);
        Assert.Equal(1, Shown("Com video"));
        // A bought bundle does not stop banners; 300 experience lifts the user level to 8, from
        // which a banner comes every 180 s.
        BankBundles.Bought = "pack";
        player.Items.AddItem(3, 300, null, 0);
        Assert.Equal(8, Tapjoy.UserLevel);
        Tapjoy.Connect();
        EngineHost.Seconds(360);
        Assert.Equal(3, Shown("Com video"));
    }

    [Fact]
    public void OffersShowTheOfferwallReadyAgainEachTimeOrNoInternetWithoutAPlacement()
    {
        // With no placement the offerwall cannot open and only a no-internet message shows.
        Set(typeof(TapjoyMimenia), "place", null);
        TapjoyMimenia.ShowOffers();
        Assert.Equal("No internet connection", soaring.text);
        Tapjoy.Connect();
        TapjoyMimenia.ShowOffers();
        TapjoyMimenia.ShowOffers();
        Assert.Equal(2, Shown("Default"));
    }

    [Fact]
    public void TheOffersButtonOpensTheOfferwallOnRelease()
    {
        Tapjoy.Connect();
        Press();
        Assert.Equal(1, Shown("Default"));
    }
}
