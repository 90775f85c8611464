using System.Collections.Generic;
using Mimenia.SDK.Items;

namespace Mimenia.SDK.Quests
{
    /// <summary>
    /// A quest of a quest table: its tasks, its reward, its state and the time it starts showing.
    /// </summary>
    public class QuestInfo
    {
        /// <summary>
        /// Its row in the table.
        /// </summary>
        public int index;
        public QuestState state;
        public List<QuestTask> tasks = new List<QuestTask>();
        public List<Item> reward = new List<Item>();
        /// <summary>
        /// The Clocks.time it starts.
        /// </summary>
        public long time;

        /// <summary>
        /// The tasks as items.
        /// </summary>
        public List<Item> Items
        {
            get { return tasks.ConvertAll(t => new Item(t.itemID, t.itemCount)); }
        }

        /// <summary>
        /// The current player holds every task's items.
        /// </summary>
        public bool ready
        {
            get { return Player.Current.Items.CanRemoveItems(Items); }
        }
    }
}
