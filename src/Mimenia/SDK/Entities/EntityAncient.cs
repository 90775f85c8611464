using System;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// An ancient of a chain: fed its NeedItems it works a job; each job ended is a reward (its
    /// item) waiting to be collected.
    /// </summary>
    public class EntityAncient : EntityBase
    {
        /// <summary>
        /// An ancient was unlocked: the player reached its level.
        /// </summary>
        public static event Action<EntityBase> NewAncient;
        public static event Action<EntityBase> OnGlobalCollect;
        /// <summary>
        /// An ancient's job ended: a reward is ready.
        /// </summary>
        public static event Action<EntityBase> OnEntityResearched;
        public event Action OnRewardReady;
        public event Action OnBeforeRewardCollected;
        public event Action OnRewardCollected;

        /// <summary>
        /// The entity id of the ancient before it in the chain; -1 for the first.
        /// </summary>
        [SerializeField]
        private int prev = -1;

        public ComponentJobQueueData Job { get { return GetData<ComponentJobQueueData>(); } }
        public EntityJob CurrentJob { get { return Job.GetCurrentJob(); } }
        public int RewardsCount { get { return Job.GetDrops().Count; } }
        public bool HaveRewards { get { return RewardsCount > 0; } }
        /// <summary>
        /// Where its bubbles show: its object.
        /// </summary>
        public Transform BubbleNode { get { return ViewGameObject.transform; } }
        public EntityData PrevEntity { get { return EntityDatabase.instance[prev]; } }

        /// <summary>
        /// Its recipes in turn, by the jobs waiting: a batch of rewards starts with the first's.
        /// </summary>
        public ItemCraftData NeedItems
        {
            get { return Job.Settings.RecipeList[Job.GetJobs().Count % Job.Settings.RecipeList.Count]; }
        }

        protected override void Init()
        {
            base.Init();
            Job.OnProduceEnd += delegate
            {
                OnRewardReady.Execute();
                OnEntityResearched.Execute(this);
            };
            Player.OnLevelUp += Unlock;
        }

        void Unlock(Player _player)
        {
            if (_player == Player && _player.level == GetUnlockLevel())
                NewAncient.Execute(this);
        }

        public override void Destroy(bool _isClearing = false, bool _removeViewObject = true)
        {
            Player.OnLevelUp -= Unlock;
            base.Destroy(_isClearing, _removeViewObject);
        }

        /// <summary>
        /// Pays NeedItems and queues their job.
        /// </summary>
        public void Feed()
        {
            var need = NeedItems;
            Payment.Pay(need, StatisticTag.RECIPE, () => Job.Add(need), null, ViewGameObject);
        }

        /// <summary>
        /// Gives the rewards ready, between OnBeforeRewardCollected and OnRewardCollected.
        /// </summary>
        public void Collect()
        {
            OnBeforeRewardCollected.Execute();
            Job.Collect(ProcessMethod.Force);
            OnRewardCollected.Execute();
            OnGlobalCollect.Execute(this);
        }
    }
}
