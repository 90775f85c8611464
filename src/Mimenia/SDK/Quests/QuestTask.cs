namespace Mimenia.SDK.Quests
{
    /// <summary>
    /// One task of a quest: itemCount of the item itemID.
    /// </summary>
    public class QuestTask
    {
        public int itemID;
        public int itemCount;
    }
}
