using System.Collections.Generic;
using Mimenia.SDK.Items;
using UnityEngine;

namespace Mimenia.SDK
{
    /// <summary>
    /// The entity table, read once from Resources/Entities.json: the entities and a new player's.
    /// </summary>
    public class EntityDatabase
    {
        private static EntityDatabase _instance;
        private readonly Dictionary<int, EntityData> entities = new Dictionary<int, EntityData>();

        public static EntityDatabase instance
        {
            get { return _instance ?? (_instance = new EntityDatabase(JsonObject.Parse(Resources.Load<TextAsset>("Entities").text))); }
        }

        /// <summary>
        /// The entity of that id, or null.
        /// </summary>
        public EntityData this[int id]
        {
            get
            {
                EntityData data;
                return entities.TryGetValue(id, out data) ? data : null;
            }
        }

        public IEnumerable<EntityData> All { get { return entities.Values; } }
        /// <summary>
        /// A new player's entities, in the shape of EntitiesController's save.
        /// </summary>
        public JsonObject Start { get; private set; }

        private EntityDatabase(JsonObject data)
        {
            foreach (JsonObject json in data.Get("entities", new JsonArray()))
            {
                var entity = new EntityData
                {
                    id = json.Get("id", -1),
                    name = json.Get("name", ""),
                    sellPrice = new Item(json.Get("sell", new JsonObject()))
                };
                entity.icon = Resources.Load<Sprite>("Icons/" + entity.name);
                entities[entity.id] = entity;
            }
            Start = data.Get("start", new JsonObject());
        }
    }
}
