namespace Mimenia.SDK
{
    /// <summary>
    /// The player's experience measured against the levels table (ItemDatabase.Levels).
    /// </summary>
    public static class _PlayerExperience
    {
        /// <summary>
        /// The quarter of the way through the current level: 0 up to 25%, then 1, 2, 3; 0 at the
        /// last level.
        /// </summary>
        public static int LevelQuater(Player player)
        {
            var levels = ItemDatabase.instance.Levels;
            int level = player.level;
            if (level >= levels.Length)
                return 0;
            int from = levels[level - 1];
            return (player.Items.ItemCount(player.Items.Experience.id) - from) * 4 / (levels[level] - from);
        }
    }
}
