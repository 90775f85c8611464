using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Tools;

namespace Mimenia.SDK.Quests
{
    /// <summary>
    /// The boat's cargo: loading every quest sends the boat for "voyage" seconds; it brings their
    /// rewards back as its bonus.
    /// </summary>
    public class QuestManagerBoat : QuestManagerBasic
    {
        /// <summary>
        /// The Clocks.time the boat returns; 0 with no voyage.
        /// </summary>
        public long ReturnTime;
        public List<Item> BonusList = new List<Item>();

        public event Action OnBoatReturned;
        public event Action OnBoatSend;
        public event Action OnGotReward;
        public event Action onFullLoad;

        public bool HaveCompleteQuest
        {
            get { return ActiveQuests.Exists(q => q.state == QuestState.Complete); }
        }

        /// <summary>
        /// Some cargo is loaded: the boat may leave without the rest.
        /// </summary>
        public bool CanSkip
        {
            get { return HaveCompleteQuest; }
        }

        private void Update()
        {
            SummonBoat(false);
        }

        public override void complete(QuestInfo quest)
        {
            quest.state = QuestState.Complete;
            Changed();
            if (ActiveQuests.TrueForAll(q => q.state == QuestState.Complete))
            {
                onFullLoad.Execute();
                SendBoat();
            }
        }

        /// <summary>
        /// Sends the boat with the loaded quests' rewards as its bonus.
        /// </summary>
        public void SendBoat()
        {
            var bonus = new List<Item>();
            foreach (var quest in ActiveQuests.FindAll(q => q.state == QuestState.Complete))
                bonus.AddRange(quest.reward);
            BonusList = PlayerItems.AddItemsToListWithoutDuplicates(bonus);
            ReturnTime = Clocks.time + Table.Get("voyage", 0L);
            OnBoatSend.Execute();
            Boat.instance.Send();
        }

        /// <summary>
        /// Ends the voyage when its time has passed, or now when forced: new quests replace the
        /// loaded ones and the boat comes back.
        /// </summary>
        public void SummonBoat(bool force)
        {
            if (ReturnTime <= 0 || !force && ReturnTime > Clocks.time)
                return;
            ReturnTime = 0;
            ActiveQuests.RemoveAll(q => q.state == QuestState.Complete);
            Fill(Clocks.time);
            OnBoatReturned.Execute();
            Boat.instance.Summon();
        }

        /// <summary>
        /// Gives the bonus, if there is one.
        /// </summary>
        public bool GiveBonus()
        {
            if (BonusList.Count == 0)
                return false;
            Player.Items.AddItems(BonusList, gameObject, StatisticTag.QUEST, ProcessMethod.NoCheck, DisplayType.Normal);
            BonusList.Clear();
            OnGotReward.Execute();
            return true;
        }

        /// <summary>
        /// Adds "r": ReturnTime, "b": BonusList.
        /// </summary>
        protected override JsonObject Serialize()
        {
            var data = base.Serialize();
            data["r"] = ReturnTime;
            data["b"] = _ISerializeableHelpers.Serialize(BonusList);
            return data;
        }

        protected override void Deserialize(JsonObject data)
        {
            base.Deserialize(data);
            ReturnTime = data.Get("r", 0L);
            BonusList = Read(data, "b");
        }
    }
}
