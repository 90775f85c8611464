// Stand-in for the SDK's ad banner router (the ad server is not here): it keeps the events it is
// given for a run to read. EngineHost.Start empties them.
using System.Collections.Generic;

namespace Mimenia.SDK.BannerRouter
{
    public enum RouterEvent
    {
        LEVELUP
    }

    public static class BannerRouter
    {
        /// <summary>Every SetEvent call, in order.</summary>
        public static readonly List<(RouterEvent routerEvent, string value)> Events = new List<(RouterEvent, string)>();

        public static void SetEvent(RouterEvent routerEvent, string value) => Events.Add((routerEvent, value));
    }
}
