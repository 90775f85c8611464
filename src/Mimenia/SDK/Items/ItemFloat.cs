namespace Mimenia.SDK.Items
{
    /// <summary>
    /// An item with a fractional count, such as a reward scaled by a multiplier before rounding.
    /// </summary>
    [System.Serializable]
    public class ItemFloat
    {
        public int id;
        public float Count;

        public ItemFloat()
        {
        }

        public ItemFloat(int id, float count)
        {
            this.id = id;
            Count = count;
        }

        public static ItemFloat operator *(ItemFloat item, float multiplier)
        {
            return new ItemFloat(item.id, item.Count * multiplier);
        }

        /// <summary>
        /// The item with its count rounded to the nearest whole number.
        /// </summary>
        public Item Round()
        {
            return new Item(id, UnityEngine.Mathf.RoundToInt(Count));
        }
    }
}
