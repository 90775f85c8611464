using System.Collections.Generic;
using UnityEngine;

namespace Mimenia.SDK
{
    /// <summary>
    /// Localized texts by key, read once from Resources/Strings.json ({"key": "text"}).
    /// </summary>
    public static class Language
    {
        private static Dictionary<string, string> strings;

        /// <summary>
        /// The text of the key, formatted with args as string.Format does; a missing key gives
        /// "#!#" followed by the key.
        /// </summary>
        public static string Get(string key, params object[] args)
        {
            if (strings == null)
            {
                strings = new Dictionary<string, string>();
                foreach (var pair in JsonObject.Parse(Resources.Load<TextAsset>("Strings").text))
                    strings[pair.Key] = pair.Value as string;
            }
            string text;
            if (key == null || !strings.TryGetValue(key, out text) || text == null)
                return "#!#" + key;
            return args != null && args.Length > 0 ? string.Format(text, args) : text;
        }
    }
}
