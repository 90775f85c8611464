/*
 * Shows the dialog for enlarging a storage and runs the upgrade when it is confirmed. The Item and
 * item-list overloads find a storage with GetStorageTight and pass it to the Storage overload,
 * which returns on null. The dialog shows a progress bar of current amount against size, with
 * NextSize minus Size as the gain, then the upgrade price, and a video button when a non-currency
 * part of the price exceeds what the player holds. Confirming calls ExtendStorage.
 */
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class UIExtendStorageInterface {

	public static void Show (Storage _storage) {
        if (_storage == null)
            return;

        GameObject targetStorageObject = null;

        // The view object is found by the storage's name tag; when no entity matches, the object
        // passed on to ExtendStorage stays null.
        EntityBase targetStorage = _storage.Owner.Player.Entities.GetEntity (_storage.StorageName.Tag);


        if (targetStorage != null) {
            targetStorageObject = targetStorage.ViewGameObject;
		}

        List<Item> upgradePrice = _storage.UpgradePrice ();
        // rareRes is the first non-currency price entry the player holds fewer of than needed: a
        // price of 5 planks with 3 held picks planks, and the video button then offers one plank.
        Item rareRes = upgradePrice.Find (it => 
        it.Category != ItemCategory.Currency && it.Count > Player.Current.Items.ItemCount(it.id));

        if(rareRes != null)
            UIDialog.Show(_storage.StorageName.Tag.CapitalLocalize(),
                          new UIDialog.StorageProgressbar(_storage.CurrentAmount, _storage.Size, (_storage.NextSize - _storage.Size), _storage.StorageIcon),
                          new UIDialog.ItemListBuy(upgradePrice, Language.Get("storage_upgrade", _storage.NextSize.ToString())),
                          new UIDialog.VideoButton(new Item(rareRes.id, 1)),
                          new UIDialog.ButtonConfirm(() => ExtendStorage(_storage, targetStorageObject)));
        else
            UIDialog.Show(_storage.StorageName.Tag.CapitalLocalize(),
                          new UIDialog.StorageProgressbar(_storage.CurrentAmount, _storage.Size, (_storage.NextSize - _storage.Size), _storage.StorageIcon),
                          new UIDialog.ItemListBuy(upgradePrice, Language.Get("storage_upgrade", _storage.NextSize.ToString())),
                          new UIDialog.ButtonConfirm(() => ExtendStorage(_storage, targetStorageObject)));
    }					 

	public static void Show(Item _itemAdding){
		Show(Player.Current.Items.GetStorageTight(_itemAdding.id, _itemAdding.Count));
	}	

	public static void Show(IList<Item> _itemsAdding){
		Show(Player.Current.Items.GetStorageTight(_itemsAdding));
	}

	static void ExtendStorage (Storage _storage, GameObject _viewObject) {
        // The old size is kept so the storage window can animate from it to the new size.
        int oldSize = _storage.Size;
        if (!_storage.TryUpgrade()) {
            // On failure this method is passed to PurchaseShortage as its success callback, so
            // after the missing goods are bought the upgrade is tried again.
            Payment.PurchaseShortage(_storage.UpgradePrice(), StatisticTag.STORAGE_UPGRADE,
                () => ExtendStorage(_storage, _viewObject),
                null, _viewObject);
        } else {
            UIStorageInterface.Show(_storage).ShowUpdateAnimation(oldSize, _storage.Size);
        }
    }
}
