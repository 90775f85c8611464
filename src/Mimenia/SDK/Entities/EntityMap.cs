using UnityEngine;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// An entity's place on the map: its footprint in cells (x, height, z).
    /// </summary>
    public class EntityMap
    {
        public Vector3 MapSize;
    }
}
