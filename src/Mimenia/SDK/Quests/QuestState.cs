/*
 * Quest states; the orders window lists only Active ones.
 */
namespace Mimenia.SDK.Quests
{
    public enum QuestState
    {
        Active,
        Complete
    }
}
