using Mimenia.SDK.Items;

namespace Mimenia.SDK.Entities
{
    public static class EntityHelper
    {
        /// <summary>
        /// What a building sells for, from its data.
        /// </summary>
        public static Item SellPrice(EntityData entity)
        {
            return entity.sellPrice;
        }
    }
}
