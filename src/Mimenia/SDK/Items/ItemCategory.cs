namespace Mimenia.SDK.Items
{
    /// <summary>
    /// What kind of item it is; an unknown item reads as the first, Crop.
    /// </summary>
    public enum ItemCategory
    {
        Crop,
        Goods,
        Tool,
        Currency,
        Experience
    }
}
