using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Marks an entity's object in the scene.
    /// </summary>
    public class EntityView : MonoBehaviour
    {
        public EntityBase Entity { get; internal set; }
    }
}
