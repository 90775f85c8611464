using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Tools;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// An entity's jobs in order, each beginning when the one before ends; the ended ones are its
    /// drops, waiting to be collected. Saved with its entity.
    /// </summary>
    public class ComponentJobQueueData
    {
        public event Action<ComponentJobQueueData, EntityJob> OnProduceBegin;
        public event Action<ComponentJobQueueData, EntityJob> OnProduceEnd;

        private readonly EntityBase owner;
        private readonly List<EntityJob> jobs = new List<EntityJob>();
        /// <summary>
        /// How many jobs were announced ended.
        /// </summary>
        private int ended;

        public ComponentJobQueueSettings Settings { get; private set; }

        public ComponentJobQueueData(EntityBase owner, ComponentJobQueueSettings settings)
        {
            this.owner = owner;
            Settings = settings;
        }

        /// <summary>
        /// Every job, the ended ones first.
        /// </summary>
        public List<EntityJob> GetJobs()
        {
            return jobs;
        }

        public List<EntityJob> GetDrops()
        {
            return jobs.FindAll(j => j.endingTime <= Clocks.time);
        }

        public bool GotDrop()
        {
            return GetDrops().Count > 0;
        }

        /// <summary>
        /// A job is running.
        /// </summary>
        public bool GotJob()
        {
            return GetCurrentJob() != null;
        }

        public EntityJob GetCurrentJob()
        {
            return jobs.Find(j => j.endingTime > Clocks.time);
        }

        /// <summary>
        /// Queues a job of the recipe after the others.
        /// </summary>
        public void Add(ItemCraftData recipe)
        {
            var r = Settings.Get(recipe);
            var job = new EntityJob(r.item, r.count, Math.Max(Clocks.time, jobs.Count > 0 ? jobs[jobs.Count - 1].endingTime : 0) + r.time);
            jobs.Add(job);
            if (GetCurrentJob() == job && OnProduceBegin != null)
                OnProduceBegin(this, job);
        }

        /// <summary>
        /// Announces the jobs ended since the last call, then the job running after them.
        /// </summary>
        public void Update()
        {
            int from = ended;
            for (; ended < jobs.Count && jobs[ended].endingTime <= Clocks.time; ended++)
                if (OnProduceEnd != null)
                    OnProduceEnd(this, jobs[ended]);
            if (ended > from && ended < jobs.Count && OnProduceBegin != null)
                OnProduceBegin(this, jobs[ended]);
        }

        /// <summary>
        /// Gives the drops to the owner's player as method says about room; false when they stay.
        /// </summary>
        public bool Collect(ProcessMethod method)
        {
            Update();
            var drops = GetDrops();
            if (!owner.Player.Items.AddItems(drops.ConvertAll<Item>(j => j), owner.ViewGameObject, StatisticTag.DROP, method, DisplayType.Drop))
                return false;
            jobs.RemoveAll(drops.Contains);
            ended -= drops.Count;
            return true;
        }

        public JsonArray Serialize()
        {
            return _ISerializeableHelpers.Serialize(jobs);
        }

        public void Deserialize(JsonArray data)
        {
            if (data != null)
                jobs.AddRange(_ISerializeableHelpers.Deserialize<EntityJob>(data));
        }
    }
}
