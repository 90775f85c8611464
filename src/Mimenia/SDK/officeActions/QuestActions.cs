using System;

namespace Mimenia.SDK.officeActions
{
    /// <summary>
    /// The actions that quests run.
    /// </summary>
    public static class QuestActions
    {
        /// <summary>
        /// A quest action ended: the quest's name and its stage (negative for none).
        /// </summary>
        public static event Action<string, int> OnGlobalQuestActionEnd;
    }
}
