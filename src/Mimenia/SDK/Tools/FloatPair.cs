using System;

namespace Mimenia.SDK.Tools
{
    /// <summary>
    /// Two bounds set in the inspector, such as a range to pick a random value from.
    /// </summary>
    [Serializable]
    public class FloatPair
    {
        public float Left;
        public float Right;

        public FloatPair(float left, float right)
        {
            Left = left;
            Right = right;
        }
    }
}
