using System;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Builds the farm's entities.
    /// </summary>
    public static class EntityBuilder
    {
        /// <summary>
        /// An entity was built: the entity and whether it was bought.
        /// </summary>
        public static event Action<EntityBase, bool> OnGlobalBuilt;
    }
}
