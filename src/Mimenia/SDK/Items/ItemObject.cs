using Mimenia.SDK.Plugins;
using UnityEngine;

namespace Mimenia.SDK.Items
{
    /// <summary>
    /// Items dropped in the world; a tap collects them into the current player's items.
    /// </summary>
    public class ItemObject : MonoBehaviour
    {
        private Item item;

        /// <summary>
        /// Drops the item at that position, as an object named after it.
        /// </summary>
        public static void Create(Item item, Vector3 position)
        {
            var go = new GameObject(item.Data.name);
            go.transform.position = position;
            go.AddComponent<ItemObject>().item = item;
        }

        private void OnTap()
        {
            Player.Current.Items.AddItem(item, gameObject, StatisticTag.DROP, ProcessMethod.Queue, DisplayType.Normal);
            Destroy(gameObject);
        }
    }
}
