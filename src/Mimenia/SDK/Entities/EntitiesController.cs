using System;
using System.Collections.Generic;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// The entities of a player's farm, placed ("list") or kept in storage ("storage"): they are
    /// saved with the player under "entities" and read after the player's other sections.
    /// </summary>
    public class EntitiesController
    {
        /// <summary>
        /// A controller has read its entities.
        /// </summary>
        public static event Action<EntitiesController> OnLoaded;

        public Player Player { get; private set; }

        private readonly List<EntityBase> entities = new List<EntityBase>();
        private readonly List<EntityBase> storage = new List<EntityBase>();

        public EntitiesController(Player player)
        {
            Player = player;
        }

        /// <summary>
        /// The placed entities (the list itself).
        /// </summary>
        public List<EntityBase> GetEntities()
        {
            return entities;
        }

        public List<EntityBase> GetEntities(EntityCategory category)
        {
            return entities.FindAll(e => e.EntityData.Category == category);
        }

        /// <summary>
        /// Its number among the placed entities of its kind, from 1; 0 when it is not placed.
        /// </summary>
        public int GetEntityNo(EntityBase entity)
        {
            return entities.FindAll(e => e.EntityData == entity.EntityData).IndexOf(entity) + 1;
        }

        /// <summary>
        /// The placed entity of that name, or null.
        /// </summary>
        public EntityBase GetEntity(string name)
        {
            return entities.Find(e => e.EntityData.name == name);
        }

        /// <summary>
        /// The stored buildings of that entity id.
        /// </summary>
        public List<EntityBase> GetEntitiesInStorage(int entityId)
        {
            return storage.FindAll(e => e.EntityData.id == entityId);
        }

        /// <summary>
        /// Takes one stored building of that kind away.
        /// </summary>
        public void RemoveEntityFromStorage(EntityData entity)
        {
            storage.Remove(storage.Find(e => e.EntityData.id == entity.id));
        }

        /// <summary>
        /// The entities' states, one JsonObject each.
        /// </summary>
        public JsonObject Serialize()
        {
            return new JsonObject { { "list", Write(entities) }, { "storage", Write(storage) } };
        }

        /// <summary>
        /// Reads the entities of a save (null for a new player: EntityDatabase.Start), each placed
        /// one made anew as its data's class, then raises OnLoaded.
        /// </summary>
        public void Deserialize(JsonObject data)
        {
            data = data ?? EntityDatabase.instance.Start;
            entities.ForEach(e => e.Destroy(true));
            entities.Clear();
            foreach (JsonObject json in data.Get("list", new JsonArray()))
                entities.Add(EntityBase.Create(this, json));
            storage.Clear();
            foreach (JsonObject json in data.Get("storage", new JsonArray()))
                storage.Add(new EntityBase { Player = Player, Controller = this, EntityData = EntityDatabase.instance[json.Get("id", -1)] });
            if (OnLoaded != null)
                OnLoaded(this);
        }

        private static JsonArray Write(List<EntityBase> list)
        {
            var array = new JsonArray(list.Count);
            foreach (var entity in list)
                array.Add(entity.Serialize());
            return array;
        }
    }
}
