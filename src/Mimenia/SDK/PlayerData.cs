using System;
using System.Collections.Generic;

namespace Mimenia.SDK
{
    /// <summary>
    /// Sections of the player's save, each under its own key, written and read by whoever
    /// subscribed that key.
    /// </summary>
    public static class PlayerData
    {
        private static readonly Dictionary<string, Func<Player, object>> serializers = new Dictionary<string, Func<Player, object>>();
        private static readonly Dictionary<string, Action<Player>> deserializers = new Dictionary<string, Action<Player>>();
        /// <summary>
        /// The sections of the last load or save.
        /// </summary>
        private static JsonObject sections = new JsonObject();

        /// <summary>
        /// From now on each save writes serialize's result under the key (nothing when it is
        /// null), and each load that finds the key gives its section to deserialize. A second
        /// subscription of a key replaces the first.
        /// </summary>
        public static void SerializationSubscribe<T>(string key, Func<Player, T> serialize, Action<Player, T> deserialize)
        {
            serializers[key] = p => serialize(p);
            deserializers[key] = p => deserialize(p, Get<T>(key));
        }

        public static void SerializationUnsubscribe(string key)
        {
            serializers.Remove(key);
            deserializers.Remove(key);
        }

        /// <summary>
        /// The section under the key as last loaded or saved, or default when there is none.
        /// </summary>
        public static T Get<T>(string key)
        {
            return JSONHelper.Get<T>(sections, key);
        }

        /// <summary>
        /// Keeps the sections of a save (null for a new player) and hands each subscriber its own.
        /// </summary>
        public static void Deserialize(Player player, JsonObject data)
        {
            sections = data ?? new JsonObject();
            foreach (var pair in new List<KeyValuePair<string, Action<Player>>>(deserializers))
                if (sections.ContainsKey(pair.Key) && sections[pair.Key] != null)
                    pair.Value(player);
        }

        /// <summary>
        /// The sections to save: every subscriber's, and those loaded that nobody subscribed to.
        /// </summary>
        public static JsonObject Serialize(Player player)
        {
            var result = new JsonObject();
            foreach (var pair in sections)
                if (!serializers.ContainsKey(pair.Key))
                    result[pair.Key] = pair.Value;
            foreach (var pair in serializers)
            {
                var section = pair.Value(player);
                if (section != null)
                    result[pair.Key] = section;
            }
            return sections = result;
        }
    }
}
