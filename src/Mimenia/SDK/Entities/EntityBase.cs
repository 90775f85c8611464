using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// A building of a player's farm, placed on the map or kept in storage.
    /// </summary>
    public class EntityBase
    {
        public Player Player { get; internal set; }
        public EntityData EntityData { get; internal set; }
        public EntitiesController Controller { get; internal set; }
        /// <summary>
        /// The object that shows it on the map; null when it has none.
        /// </summary>
        public GameObject ViewGameObject { get; set; }
        private ComponentJobQueueData jobs;

        public EntityMap Map
        {
            get { return EntityData.map; }
        }

        public Vector3 ViewObjectPosition
        {
            get { return ViewGameObject.transform.localPosition; }
        }

        public Vector3 ViewObjectWorldPosition
        {
            get { return ViewGameObject.transform.position; }
        }

        public int GetUnlockLevel()
        {
            return EntityData.unlockLevel;
        }

        /// <summary>
        /// The player's level reached its unlock level.
        /// </summary>
        public bool IsUnlocked()
        {
            return Player.level >= GetUnlockLevel();
        }

        /// <summary>
        /// Sets up a new entity once its view stands at its data's position, before its view's parts.
        /// </summary>
        protected virtual void Init()
        {
        }

        public T GetSettings<T>() where T : class, new()
        {
            return EntityData.GetSettings<T>();
        }

        /// <summary>
        /// Its state part of type T (its job queue), or null.
        /// </summary>
        public T GetData<T>() where T : class
        {
            return jobs as T;
        }

        /// <summary>
        /// A new entity of its data's class (else EntityBase): settings, job queue, view, Init,
        /// saved state, then its view's parts.
        /// </summary>
        internal static EntityBase Create(EntitiesController controller, JsonObject json)
        {
            var data = EntityDatabase.instance[json.Get("id", -1)];
            var type = Array.Find(typeof(EntityBase).Assembly.GetTypes(), t => t.Name == data.className) ?? typeof(EntityBase);
            var entity = (EntityBase)Activator.CreateInstance(type);
            entity.Player = controller.Player;
            entity.Controller = controller;
            entity.EntityData = data;
            if (data.settings != null)
                JsonUtility.FromJsonOverwrite(data.settings, entity);
            var queue = data.GetSettings<ComponentJobQueueSettings>();
            if (queue != null && queue.recipes.Length > 0)
                entity.jobs = new ComponentJobQueueData(entity, queue);
            var prefab = Resources.Load<GameObject>("Entities/" + data.name);
            var view = entity.ViewGameObject = prefab ? Object.Instantiate(prefab) : new GameObject(data.name);
            view.transform.localPosition = data.position;
            view.AddComponent<EntityView>().Entity = entity;
            entity.Init();
            entity.Deserialize(json);
            foreach (var part in view.GetComponentsInChildren<IEntityView>(true))
                part.Init(entity, data);
            return entity;
        }

        /// <summary>
        /// Takes it off the map, unless all are being cleared.
        /// </summary>
        public virtual void Destroy(bool _isClearing = false, bool _removeViewObject = true)
        {
            if (!_isClearing)
                Controller.GetEntities().Remove(this);
            if (_removeViewObject)
                Object.Destroy(ViewGameObject);
        }

        /// <summary>
        /// Its state in the save.
        /// </summary>
        public virtual JsonObject Serialize()
        {
            var data = new JsonObject { { "id", EntityData.id } };
            if (ViewGameObject)
                data["pos"] = new JsonArray { ViewObjectPosition.x, ViewObjectPosition.y, ViewObjectPosition.z };
            if (jobs != null)
                data["jobs"] = jobs.Serialize();
            return data;
        }

        /// <summary>
        /// Reads its saved state (null for none).
        /// </summary>
        public virtual void Deserialize(JsonObject data)
        {
            if (ViewGameObject)
                ViewGameObject.transform.localPosition = EntityDatabase.Vector(JSONHelper.Get<JsonArray>(data, "pos"), EntityData.position);
            if (jobs != null)
                jobs.Deserialize(JSONHelper.Get<JsonArray>(data, "jobs"));
        }
    }
}
