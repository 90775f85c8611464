namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// The farmhouse, where a sapling grows as the day's job.
    /// </summary>
    public class EntityDaily : EntityBase
    {
        /// <summary>
        /// The current player's.
        /// </summary>
        public static EntityDaily Current { get; private set; }

        /// <summary>
        /// The running job, or null.
        /// </summary>
        public EntityJob CurrentJob
        {
            get { return GetData<ComponentJobQueueData>().GetCurrentJob(); }
        }

        protected override void Init()
        {
            if (Player.IsCurrent())
                Current = this;
        }
    }
}
