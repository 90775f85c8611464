using UnityEngine;

namespace Mimenia.SDK.Quests
{
    /// <summary>
    /// The task generators, read once from Resources/Tasks.json: their tasks by generator id.
    /// </summary>
    public class TaskDatabase
    {
        private static TaskDatabase _instance;
        private readonly JsonObject data = JsonObject.Parse(Resources.Load<TextAsset>("Tasks").text);

        public static TaskDatabase instance
        {
            get { return _instance ?? (_instance = new TaskDatabase()); }
        }

        public TaskGenerator this[int id]
        {
            get { return new TaskGenerator(data.Get(id.ToString(), new JsonArray())); }
        }
    }
}
