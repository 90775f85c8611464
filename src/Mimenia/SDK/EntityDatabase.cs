/*
 * Reads the entity table from the Entities JSON resource on first use and keeps it in one shared
 * instance. Each entry becomes an EntityData keyed by id, with defaults for missing keys and an
 * icon loaded by name. The "start" object is kept as the new player's entity save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mimenia.SDK.Entities;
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
            // Parsed once on first access; later reads reuse the same instance.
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
                // An unknown id gives null rather than throwing.
                return entities.TryGetValue(id, out data) ? data : null;
            }
        }

        public IEnumerable<EntityData> All { get { return entities.Values; } }

        public IEnumerable<EntityData> GetByCategory(EntityCategory category)
        {
            // Filtered lazily, so each enumeration walks all entities again.
            return entities.Values.Where(e => e.Category == category);
        }

        /// <summary>
        /// A new player's entities, in the shape of EntitiesController's save.
        /// </summary>
        public JsonObject Start { get; private set; }

        private EntityDatabase(JsonObject data)
        {
            foreach (JsonObject json in data.Get("entities", new JsonArray()))
            {
                // Missing keys give id -1, empty name, category HOUSE, level 1, size (1,1,1) and
                // position zero; class and settings stay null.
                var entity = new EntityData
                {
                    id = json.Get("id", -1),
                    name = json.Get("name", ""),
                    sellPrice = new Item(json.Get("sell", new JsonObject())),
                    Category = json.Get("category", EntityCategory.HOUSE),
                    unlockLevel = json.Get("level", 1),
                    map = new EntityMap { MapSize = Vector(json.Get<JsonArray>("size", null), Vector3.one) },
                    position = Vector(json.Get<JsonArray>("pos", null), Vector3.zero),
                    className = json.Get<string>("class", null),
                    settings = json.Get<JsonObject>("settings", null)?.ToString()
                };
                entity.icon = Resources.Load<Sprite>("Icons/" + entity.name);
                // A repeated id replaces the earlier entry, so the last one in the file wins;
                // entries without an id all share -1.
                entities[entity.id] = entity;
            }
            // Defaults to an empty object when the file has no "start".
            Start = data.Get("start", new JsonObject());
        }

        /// <summary>
        /// [x, y, z] as a Vector3, or def.
        /// </summary>
        internal static Vector3 Vector(JsonArray xyz, Vector3 def)
        {
            // Reads elements 0 to 2 through Convert.ToSingle, so [1, 2, 3] gives (1, 2, 3); null
            // gives def.
            return xyz == null ? def : new Vector3(Convert.ToSingle(xyz[0]), Convert.ToSingle(xyz[1]), Convert.ToSingle(xyz[2]));
        }
    }
}
