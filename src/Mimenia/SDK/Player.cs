using System;
using System.IO;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tools;
using UnityEngine;

namespace Mimenia.SDK
{
    /// <summary>
    /// A player: level, items and entities, saved as one JSON file in
    /// Application.persistentDataPath. Current is the local player; Active is the player whose
    /// farm is shown, which is Current unless another farm is being visited.
    /// </summary>
    public class Player : MonoBehaviour
    {
        public static Player Current { get; private set; }
        public static Player Active { get; set; }

        /// <summary>
        /// A load begins (the bool is true for this player's first load): reset per-player state.
        /// </summary>
        public static event Action<Player, bool> OnBeforeLoad;
        /// <summary>
        /// The sections and entities are read.
        /// </summary>
        public static event Action<Player, bool> OnLoaded;
        /// <summary>
        /// Raised right after OnLoaded, once everything reacted to it.
        /// </summary>
        public static event Action<Player, bool> OnAfterLoaded;
        public static event Action<Player> OnLevelUp;

        public static string SavePath
        {
            get { return Path.Combine(Application.persistentDataPath, "player.json"); }
        }

        /// <summary>
        /// A save file exists.
        /// </summary>
        public static bool HaveSaves
        {
            get { return File.Exists(SavePath); }
        }

        public int level { get; private set; }
        public bool Loaded { get; private set; }
        public PlayerItems Items { get; private set; }
        public EntitiesController Entities { get; private set; }
        /// <summary>
        /// The quest managers beside the player: the orders of the desk and the airplane, the
        /// boat's cargo, the citizens' (the trader's stock).
        /// </summary>
        public QuestManagerBasic BoardQuests;
        public QuestManagerBoat BoatQuests;
        public QuestManagerBasic CitizenQuests;

        /// <summary>
        /// Clocks.time of the save this player was loaded from (of the load, for a new player).
        /// </summary>
        [NonSerialized]
        public long LastSaveTime;
        /// <summary>
        /// Clocks.time of the load.
        /// </summary>
        [NonSerialized]
        public long LoadTime;
        /// <summary>
        /// Clocks.time of the last check while running: the load, then each save.
        /// </summary>
        [NonSerialized]
        public long CheckTime;
        /// <summary>
        /// Clocks.time now, taken once a frame and at a save.
        /// </summary>
        [NonSerialized]
        public long FrameTime;

        private bool loadedBefore;

        private void Awake()
        {
            if (!Current)
            {
                Current = this;
                Active = this;
            }
            level = 1;
            Items = new PlayerItems(this);
            Entities = new EntitiesController(this);
        }

        /// <summary>
        /// The game's loader is not here: the current player loads itself on its first frame,
        /// after every Start has subscribed to the load events.
        /// </summary>
        private void Update()
        {
            FrameTime = Clocks.time;
            if (!Loaded && IsCurrent())
                Load();
        }

        private void OnApplicationPause(bool paused)
        {
            if (paused)
                Save();
        }

        private void OnDestroy()
        {
            if (Current == this)
                Current = null;
            if (Active == this)
                Active = Current;
        }

        public bool IsCurrent()
        {
            return this == Current;
        }

        /// <summary>
        /// Reads the save file, or starts a new player when there is none: OnBeforeLoad, then the
        /// items, the PlayerData sections and the entities, then OnLoaded and OnAfterLoaded.
        /// </summary>
        public void Load()
        {
            bool first = !loadedBefore;
            Loaded = false;
            if (OnBeforeLoad != null)
                OnBeforeLoad(this, first);
            var data = HaveSaves ? JsonObject.Parse(File.ReadAllText(SavePath)) : null;
            LoadTime = CheckTime = FrameTime = Clocks.time;
            LastSaveTime = JSONHelper.Get(data, "time", LoadTime);
            level = JSONHelper.Get(data, "level", 1);
            Items.Deserialize(JSONHelper.Get<JsonObject>(data, "items"));
            PlayerData.Deserialize(this, JSONHelper.Get<JsonObject>(data, "data"));
            Entities.Deserialize(JSONHelper.Get<JsonObject>(data, "entities"));
            Loaded = loadedBefore = true;
            if (OnLoaded != null)
                OnLoaded(this, first);
            if (OnAfterLoaded != null)
                OnAfterLoaded(this, first);
        }

        /// <summary>
        /// Writes the current player's save; nothing before it is loaded.
        /// </summary>
        public void Save()
        {
            if (!Loaded || !IsCurrent())
                return;
            FrameTime = Clocks.time;
            var data = new JsonObject
            {
                { "time", FrameTime },
                { "level", level },
                { "items", Items.Serialize() },
                { "entities", Entities.Serialize() },
                { "data", PlayerData.Serialize(this) }
            };
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(SavePath, data.ToString());
            CheckTime = FrameTime;
        }

        /// <summary>
        /// Raises the level, once per level, while the experience reaches the next level's
        /// threshold (ItemDatabase.Levels).
        /// </summary>
        internal void CheckLevel()
        {
            var levels = ItemDatabase.instance.Levels;
            int experience = Items.ItemCount(Items.Experience.id);
            while (level < levels.Length && experience >= levels[level])
            {
                level++;
                if (OnLevelUp != null)
                    OnLevelUp(this);
            }
        }

        /// <summary>
        /// The hour of the day (0-23, local time; 0 is midnight) came since the last check while
        /// running.
        /// </summary>
        public bool IsTimeReachedNow(int hour)
        {
            return HourPassed(CheckTime, FrameTime, hour);
        }

        /// <summary>
        /// The hour of the day came between the last save and the load.
        /// </summary>
        public bool IsTimeReachedOffline(int hour)
        {
            return HourPassed(LastSaveTime, LoadTime, hour);
        }

        /// <summary>
        /// Midnight passed since the last check while running.
        /// </summary>
        public bool IsDateChangedNow
        {
            get { return Local(CheckTime).Date != Local(FrameTime).Date; }
        }

        /// <summary>
        /// Midnight passed between the last save and the load.
        /// </summary>
        public bool IsDateChanged
        {
            get { return Local(LastSaveTime).Date != Local(LoadTime).Date; }
        }

        private static DateTime Local(long time)
        {
            return DateTimeOffset.FromUnixTimeSeconds(time).LocalDateTime;
        }

        private static bool HourPassed(long from, long to, int hour)
        {
            var start = Local(from);
            var mark = start.Date.AddHours(hour % 24);
            if (mark <= start)
                mark = mark.AddDays(1);
            return mark <= Local(to);
        }
    }
}
