using System;

namespace Mimenia.SDK.Tools
{
    /// <summary>
    /// Game time in unix seconds. The game server that would set it is not here, so it is this
    /// machine's clock.
    /// </summary>
    public static class Clocks
    {
        /// <summary>
        /// Now, in unix seconds; timers are Clocks.time + seconds.
        /// </summary>
        public static long time
        {
            get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
        }

        /// <summary>
        /// The device's clock in unix seconds.
        /// </summary>
        public static long UnixTime
        {
            get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
        }

        /// <summary>
        /// A date on the scale of Clocks.time (an unspecified kind counts as local time).
        /// </summary>
        public static long ToTime(DateTime dateTime)
        {
            return new DateTimeOffset(dateTime.ToUniversalTime()).ToUnixTimeSeconds();
        }

        /// <summary>
        /// A countdown: "1:05:09" with hours, "05:09" under an hour, "00:00" when nothing is left.
        /// </summary>
        public static string SecToTime(long seconds)
        {
            if (seconds < 0)
                seconds = 0;
            long hours = seconds / 3600;
            return hours > 0
                ? string.Format("{0}:{1:00}:{2:00}", hours, seconds / 60 % 60, seconds % 60)
                : string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
        }
    }
}
