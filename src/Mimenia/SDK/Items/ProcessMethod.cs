namespace Mimenia.SDK.Items
{
    /// <summary>
    /// What an add does with items that do not fit their storage.
    /// </summary>
    public enum ProcessMethod
    {
        /// <summary>
        /// Adds what fits now; the rest waits and is added as soon as its storage has room.
        /// Answers false when something had to wait.
        /// </summary>
        Queue,
        /// <summary>
        /// Adds nothing and answers false when any storage would overflow.
        /// </summary>
        Reject,
        /// <summary>
        /// Adds everything without looking at capacity (items already paid for).
        /// </summary>
        NoCheck,
        /// <summary>
        /// Adds everything, past capacity if needed, as NoCheck does: a reward the player is owed.
        /// </summary>
        Force,
        /// <summary>
        /// Adds up to each storage's capacity; the excess is lost. Answers false when some was
        /// cut.
        /// </summary>
        UP
    }
}
