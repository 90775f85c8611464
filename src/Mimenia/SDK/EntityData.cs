using Mimenia.SDK.Items;
using UnityEngine;

namespace Mimenia.SDK
{
    /// <summary>
    /// One entry of the entity table (Resources/Entities.json); the name is the Object's name.
    /// </summary>
    public class EntityData : Object
    {
        public int id;
        public Sprite icon;
        /// <summary>
        /// What the building sells for.
        /// </summary>
        public Item sellPrice;
    }
}
