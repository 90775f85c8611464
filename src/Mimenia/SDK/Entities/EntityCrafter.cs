using Mimenia.SDK.Items;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// A building that makes goods from its recipes, one job after another.
    /// </summary>
    public class EntityCrafter : EntityBase
    {
        public ComponentJobQueueData jobs
        {
            get { return GetData<ComponentJobQueueData>(); }
        }

        /// <summary>
        /// Gives the goods made to the player, unless their storage lacks room.
        /// </summary>
        public void TryCollect()
        {
            jobs.Collect(ProcessMethod.Reject);
        }
    }
}
