using Mimenia.SDK.Entities;
using UnityEngine;

namespace Mimenia.SDK.Items
{
    /// <summary>
    /// One entry of the item table (Resources/Items.json); the name is the Object's name.
    /// </summary>
    public class ItemData : Object
    {
        public int id;
        public Sprite icon;
        public ItemCategory category;
        /// <summary>
        /// Coins per unit.
        /// </summary>
        public int basicPrice;
        /// <summary>
        /// Gems per unit.
        /// </summary>
        public int hardPrice;
        /// <summary>
        /// The tag of the storage that holds this item; null when it takes no room.
        /// </summary>
        public string storage;

        /// <summary>
        /// The recipe of the target's jobs that makes this item, or null.
        /// </summary>
        public ItemCraftData GetRecipe(EntityBase target)
        {
            return target.GetSettings<ComponentJobQueueSettings>().RecipeList.Find(r => r.Item == this);
        }
    }
}
