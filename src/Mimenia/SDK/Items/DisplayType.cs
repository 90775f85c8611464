namespace Mimenia.SDK.Items
{
    /// <summary>
    /// How a change of items is shown: flying items, a drop on the ground, or a popup.
    /// </summary>
    public enum DisplayType
    {
        Normal,
        Drop,
        Popup
    }
}
