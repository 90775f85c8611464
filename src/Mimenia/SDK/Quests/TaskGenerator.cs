using System.Collections.Generic;
using Mimenia.SDK.Items;
using UnityEngine;

namespace Mimenia.SDK.Quests
{
    /// <summary>
    /// Makes one-task quests from its rows of Resources/Tasks.json (an item and its count each).
    /// </summary>
    public class TaskGenerator
    {
        private readonly List<Item> rows;

        public TaskGenerator(JsonArray data)
        {
            rows = new List<Item>(_ISerializeableHelpers.Deserialize<Item>(data));
        }

        /// <summary>
        /// A quest of a random row, of the requested item's rows if one is given; null when it has none.
        /// </summary>
        public QuestInfo Generate(ItemData requested)
        {
            var fit = rows.FindAll(r => requested == null || r.id == requested.id);
            if (fit.Count == 0)
                return null;
            var row = fit[Random.Range(0, fit.Count)];
            var quest = new QuestInfo();
            quest.tasks.Add(new QuestTask { itemID = row.id, itemCount = row.Count });
            return quest;
        }
    }
}
