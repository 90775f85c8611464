using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// Marks an entity's object in the scene; each frame its job queue announces the jobs ended.
    /// </summary>
    public class EntityView : MonoBehaviour
    {
        public EntityBase Entity { get; internal set; }

        private void Update()
        {
            Entity.GetData<ComponentJobQueueData>()?.Update();
        }
    }
}
