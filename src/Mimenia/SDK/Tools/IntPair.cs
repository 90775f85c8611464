using System;

namespace Mimenia.SDK.Tools
{
    /// <summary>
    /// Two int bounds set in the inspector, such as a range to pick a random count from.
    /// </summary>
    [Serializable]
    public class IntPair
    {
        public int Left;
        public int Right;
    }
}
