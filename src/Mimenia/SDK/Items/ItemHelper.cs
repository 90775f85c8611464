/*
 * Scales each float-based item by a multiplier and rounds it to a whole Item, keeping the source
 * order.
 */
namespace Mimenia.SDK.Items
{
    public static class ItemHelper
    {
        public static Item[] Convert(this System.Collections.Generic.IList<ItemFloat> _original, float _multiplier = 1)
        {
            // A null list yields an empty array rather than null.
            Item[] result = new Item[_original?.Count ?? 0];
            if (_original == null) return result;
            for (int i = _original.Count - 1; i >= 0; i--)
                result[i] = (_original[i] * _multiplier).Round();
            return result;
        }
    }
}
