namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// A component of an entity's object, set up when the entity's view is made.
    /// </summary>
    public interface IEntityView
    {
        void Init(EntityBase _base, EntityData _data);
    }
}
