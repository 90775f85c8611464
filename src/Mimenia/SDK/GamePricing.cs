namespace Mimenia.SDK
{
    public static class GamePricing
    {
        /// <summary>
        /// Gems to skip the seconds left: one per started ten minutes, 0 when nothing is left.
        /// </summary>
        public static int SpeedUpPrice(long seconds)
        {
            return seconds > 0 ? (int)((seconds + 599) / 600) : 0;
        }
    }
}
