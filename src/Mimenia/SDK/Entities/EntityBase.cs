using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// A building of a player's farm, placed on the map or kept in storage.
    /// </summary>
    public class EntityBase
    {
        public Player Player { get; internal set; }
        public EntityData EntityData { get; internal set; }
        /// <summary>
        /// The object that shows it on the map; null when it has none.
        /// </summary>
        public GameObject ViewGameObject { get; set; }

        /// <summary>
        /// Its state in the save.
        /// </summary>
        public virtual JsonObject Serialize()
        {
            return new JsonObject { { "id", EntityData.id } };
        }
    }
}
