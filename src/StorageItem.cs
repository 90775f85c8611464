/*
 * A clickable storage cell that shows either an item or a stored entity, with its icon and a
 * count. Each Init sets one of _myItem and entityData and clears the other, and ShowHint and
 * OnPointerDown then branch on whether _myItem is null. A press enlarges the icon and, while the
 * load-goods window is active, selects the item there. A release that is not a drag goes to the
 * base handler while that window is active and shows a hint otherwise.
 */
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StorageItem : ClickableItemPrefab {

    private Item _myItem;

    private EntityData entityData;

    public void Init (Item item) {
        ItemData itemData = ItemDatabase.instance[item.id];
        entityData = null;
        _myItem = item;
        image.sprite = itemData.icon;
        countText.text = item.Count.ToString ();
    }

    /// <summary>
    /// The count shown is the number of entities of this id that the player holds in storage, not a
    /// value taken from the argument.
    /// </summary>
    public void Init (EntityData entity) {
        _myItem = null;
        entityData = EntityDatabase.instance[entity.id];
        image.sprite = entityData.icon;
        int entityCount = Player.Current.Entities.GetEntitiesInStorage (entityData.id).Count;
        countText.text = entityCount.ToString ();
    }

    /// <summary>
    /// The item hint is opened in the storage-item description mode, while an entity gets the
    /// hint's entity overload.
    /// </summary>
    protected override void ShowHint () {
        if (_myItem != null) {
            GUIManager.Instance.GetWindow<UIItemHint> ().Init (_myItem, ItemDescription.Type.StorageItem);
        } else {
            GUIManager.Instance.GetWindow<UIItemHint> ().Init (entityData);
        }
    }

    public override void OnPointerDown (PointerEventData eventData) {
        MaximazeIcon ();

        // A stored building is not goods, so only an item is selected for loading.
        if ((_myItem != null) && (UILoadGoods.Instance != null) && UILoadGoods.Instance.isActiveAndEnabled) {
            UILoadGoods.Instance.SelectItem (_myItem.Data);
        }

    }

    public override void OnPointerUp (PointerEventData eventData) {
        // A release that ends a drag returns early, so scrolling the list opens no hint.
        if (eventData.dragging)
            return;

        if ((UILoadGoods.Instance != null) && UILoadGoods.Instance.isActiveAndEnabled) {
            base.OnPointerUp (eventData);
        } else {
            ShowHint ();
        }
    }
}
