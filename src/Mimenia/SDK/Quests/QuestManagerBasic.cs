/*
 * Keeps one player's active quests, drawn at random from its own table of Resources/Quests.json.
 * Awake subscribes the table's key to PlayerData and to Player.OnLoaded, so each load restores the
 * saved quests first and then tops them up to "count". A saved quest keeps only its row, state and
 * start time, and its tasks and reward are rebuilt from the table. Completing every quest replaces
 * the set after "delay".
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Tools;
using UnityEngine;

namespace Mimenia.SDK.Quests
{
    /// <summary>
    /// A player's quests from the table "key" of Resources/Quests.json, saved under that key.
    /// </summary>
    public class QuestManagerBasic : MonoBehaviour
    {
        /// <summary>
        /// Parsed once and shared by every manager, and each one reads only the table under its own
        /// key.
        /// </summary>
        private static JsonObject tables;

        public string key;
        public List<QuestInfo> ActiveQuests = new List<QuestInfo>();

        public event Action OnUpdate;

        public Player Player
        {
            get { return GetComponent<Player>(); }
        }

        public int appearLevel
        {
            get { return Table.Get("appearLevel", 0); }
        }

        /// <summary>
        /// Hidden below the appear level.
        /// </summary>
        public bool hideQuests
        {
            // With an appearLevel of 5, a level 4 player has its quests hidden and a level 5
            // player sees them.
            get { return Player.level < appearLevel; }
        }

        protected JsonObject Table
        {
            // A missing key gives an empty table, so count, delay and appearLevel all read as 0
            // and Fill adds nothing.
            get { return (tables ?? (tables = JsonObject.Parse(Resources.Load<TextAsset>("Quests").text))).Get(key, new JsonObject()); }
        }

        private void Awake()
        {
            // Only this manager's own player writes or reads the section, so the save of a visited
            // farm's player leaves it alone.
            PlayerData.SerializationSubscribe<JsonObject>(key, p => p == Player ? Serialize() : null, (p, data) =>
            {
                if (p == Player)
                    Deserialize(data);
            });
            // For a new player no section exists and ActiveQuests stays empty, so this fills the
            // whole set.
            Player.OnLoaded += (p, first) =>
            {
                if (p == Player)
                    Fill(Clocks.time);
            };
        }

        /// <summary>
        /// Completes the quest and gives its reward; the last one brings a new set after "delay".
        /// </summary>
        public virtual void complete(QuestInfo quest)
        {
            quest.state = QuestState.Complete;
            Player.Items.AddItems(quest.reward, gameObject, StatisticTag.QUEST, ProcessMethod.NoCheck, DisplayType.Normal);
            if (ActiveQuests.TrueForAll(q => q.state == QuestState.Complete))
            {
                ActiveQuests.Clear();
                // At Clocks.time 1000 with a delay of 3600, the new quests start at 4600.
                Fill(Clocks.time + Table.Get("delay", 0L));
            }
            else
                Changed();
        }

        /// <summary>
        /// A new quest of the generator's, not added to the active quests.
        /// </summary>
        public QuestInfo GenerateQuest(TaskGenerator generator)
        {
            // Generate draws from all of the generator's rows and may give null when it has none.
            return generator.Generate(null);
        }

        /// <summary>
        /// Adds random rows of "quests", starting at start, up to "count" quests.
        /// </summary>
        protected void Fill(long start)
        {
            // The same row can be drawn more than once. With a count of 3 and one quest kept from
            // the save, two rows are added.
            while (ActiveQuests.Count < Table.Get("count", 0))
                ActiveQuests.Add(Quest(UnityEngine.Random.Range(0, Table.Get("quests", new JsonArray()).Count), start));
            Changed();
        }

        protected void Changed()
        {
            OnUpdate.Execute();
        }

        private QuestInfo Quest(int index, long time)
        {
            var row = (JsonObject)Table.Get("quests", new JsonArray())[index];
            var quest = new QuestInfo { index = index, time = time, reward = Read(row, "reward") };
            foreach (var item in Read(row, "tasks"))
                quest.tasks.Add(new QuestTask { itemID = item.id, itemCount = item.Count });
            return quest;
        }

        protected static List<Item> Read(JsonObject data, string key)
        {
            return new List<Item>(_ISerializeableHelpers.Deserialize<Item>(data.Get(key, new JsonArray())));
        }

        /// <summary>
        /// {"q": [{"i": row, "s": state, "t": start}]}
        /// </summary>
        protected virtual JsonObject Serialize()
        {
            var quests = new JsonArray();
            foreach (var q in ActiveQuests)
                quests.Add(new JsonObject { { "i", q.index }, { "s", (int)q.state }, { "t", q.time } });
            return new JsonObject { { "q", quests } };
        }

        protected virtual void Deserialize(JsonObject data)
        {
            // The saved list replaces the current quests rather than adding to them.
            ActiveQuests.Clear();
            foreach (JsonObject q in data.Get("q", new JsonArray()))
            {
                var quest = Quest(q.Get("i", 0), q.Get("t", 0L));
                // An entry without "s" loads as Active.
                quest.state = q.Get("s", QuestState.Active);
                ActiveQuests.Add(quest);
            }
        }
    }
}
