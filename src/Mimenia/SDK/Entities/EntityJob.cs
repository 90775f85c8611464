using Mimenia.SDK.Items;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// A job of an entity: the items it makes and the Clocks.time it ends at (saved as "e").
    /// </summary>
    public class EntityJob : Item
    {
        public long endingTime;

        public EntityJob()
        {
        }

        public EntityJob(int id, int count, long endingTime) : base(id, count)
        {
            this.endingTime = endingTime;
        }

        public override JsonObject Serialize()
        {
            var data = base.Serialize();
            data["e"] = endingTime;
            return data;
        }

        public override void Deserialize(JsonObject data)
        {
            base.Deserialize(data);
            endingTime = JSONHelper.Get(data, "e", 0L);
        }
    }
}
