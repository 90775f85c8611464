using System.Collections.Generic;
using Mimenia.SDK.Entities;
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
        public EntityCategory Category;
        /// <summary>
        /// The player's level that unlocks it.
        /// </summary>
        public int unlockLevel;
        public EntityMap map;
        /// <summary>
        /// Its place on the map unless saved.
        /// </summary>
        public Vector3 position;
        /// <summary>
        /// Its EntityBase class; null for EntityBase.
        /// </summary>
        public string className;
        /// <summary>
        /// Its inspector settings as JSON, or null.
        /// </summary>
        public string settings;
        private readonly Dictionary<System.Type, object> read = new Dictionary<System.Type, object>();

        /// <summary>
        /// Its settings read as T, once; null when it has none.
        /// </summary>
        public T GetSettings<T>() where T : class, new()
        {
            object value = null;
            if (settings != null && !read.TryGetValue(typeof(T), out value))
                JsonUtility.FromJsonOverwrite(settings, read[typeof(T)] = value = new T());
            return (T)value;
        }
    }
}
