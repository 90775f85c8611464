using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;

namespace Mimenia.SDK
{
    /// <summary>
    /// A field where crops are sown.
    /// </summary>
    public class EntityFarm : EntityBase
    {
        /// <summary>
        /// The item is a seed (a crop) and paying it takes every one the current player holds.
        /// </summary>
        public static bool IsLastSeed(Item item, object farm)
        {
            return item.Category == ItemCategory.Crop && Player.Current.Items.ItemCount(item.id) <= item.Count;
        }

        /// <summary>
        /// A crop grows on it.
        /// </summary>
        public bool IsWorking()
        {
            return GetData<ComponentJobQueueData>().GotJob();
        }

        /// <summary>
        /// Its crop is ripe, waiting to be harvested.
        /// </summary>
        public bool IsReady()
        {
            return GetData<ComponentJobQueueData>().GotDrop();
        }
    }
}
