namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// What kind of building an entity is (Resources/Entities.json "category").
    /// </summary>
    public enum EntityCategory
    {
        HOUSE,
        OrderQueue,
        Storage,
        Decor,
        Trader,
        Field,
        Factory
    }
}
