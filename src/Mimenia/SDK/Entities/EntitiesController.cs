using System;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// The entities of a player's farm: they are saved with the player under "entities" and
    /// read after the player's other sections.
    /// </summary>
    public class EntitiesController
    {
        /// <summary>
        /// A controller has read its entities.
        /// </summary>
        public static event Action<EntitiesController> OnLoaded;

        public Player Player { get; private set; }

        public EntitiesController(Player player)
        {
            Player = player;
        }

        /// <summary>
        /// The entities' states under "list", one JsonObject each.
        /// </summary>
        public JsonObject Serialize()
        {
            return new JsonObject { { "list", new JsonArray() } };
        }

        /// <summary>
        /// Reads the entities of a save (null for a new player), then raises OnLoaded.
        /// </summary>
        public void Deserialize(JsonObject data)
        {
            if (OnLoaded != null)
                OnLoaded(this);
        }
    }
}
