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
    }
}
