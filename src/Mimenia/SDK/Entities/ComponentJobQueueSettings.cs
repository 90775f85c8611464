using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// What an entity's jobs make, from its data's settings: the recipes and the collector's image.
    /// </summary>
    [Serializable]
    public class ComponentJobQueueSettings
    {
        /// <summary>
        /// A recipe as the settings hold it: count of item from the components in time seconds,
        /// from level.
        /// </summary>
        [Serializable]
        public class Recipe
        {
            public int item;
            public int count = 1;
            public int level = 1;
            public int time;
            public ItemLight[] components = new ItemLight[0];
        }

        public Recipe[] recipes = new Recipe[0];
        /// <summary>
        /// The icon of what collects the drops (a sickle for fields): entities with the same one are
        /// worked together.
        /// </summary>
        public string collector;
        private List<ItemCraftData> recipeList;
        private Sprite collectorImage;

        public List<ItemCraftData> RecipeList
        {
            get { return recipeList ?? (recipeList = new List<ItemCraftData>(Array.ConvertAll(recipes, r => new ItemCraftData(ItemDatabase.instance[r.item], r.level, ItemLight.AsItems(r.components))))); }
        }

        public Sprite CollectorImage
        {
            get { return collectorImage ?? (collectorImage = Resources.Load<Sprite>("Icons/" + collector)); }
        }

        /// <summary>
        /// The entry of that recipe.
        /// </summary>
        public Recipe Get(ItemCraftData recipe)
        {
            return Array.Find(recipes, r => r.item == recipe.Item.id);
        }
    }
}
