/// <summary>
/// Where an item's description is shown from.
/// </summary>
public static class ItemDescription
{
    public enum Type
    {
        /// <summary>
        /// An item held in a storage.
        /// </summary>
        StorageItem
    }
}
