using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The storehouse: a storage's items and the stored buildings, each a StorageItem copied from
/// itemPrefab, and the storage's fill.
/// </summary>
public class UIStorageInterface : WindowBase
{
    [SerializeField]
    private Text title;
    [SerializeField]
    private StorageProgressBar progressBar;
    [SerializeField]
    private StorageItem itemPrefab;

    /// <summary>
    /// The storage shown; the player's first until another is.
    /// </summary>
    public Storage Storage { get; private set; }
    public readonly List<StorageItem> Items = new List<StorageItem>();

    /// <summary>
    /// Opens the storehouse on the storage, or on the one shown before.
    /// </summary>
    public static UIStorageInterface Show(Storage storage = null)
    {
        var ui = GUIManager.Instance.GetWindow<UIStorageInterface>();
        ui.Storage = storage ?? ui.Storage;
        ui.Open();
        return ui;
    }

    public override void OnShow()
    {
        var player = Player.Current;
        Storage = Storage ?? player.Items.Storages[0];
        title.text = Storage.StorageName.Tag.CapitalLocalize();
        foreach (var item in Items)
            Destroy(item.gameObject);
        Items.Clear();
        foreach (var data in ItemDatabase.instance.All)
            if (data.storage == Storage.StorageName.Tag && player.Items.ItemCount(data.id) > 0)
                Add().Init(new Item(data.id, player.Items.ItemCount(data.id)));
        foreach (var data in EntityDatabase.instance.All)
            if (player.Entities.GetEntitiesInStorage(data.id).Count > 0)
                Add().Init(data);
        progressBar.calcProgress(Storage.CurrentAmount, Storage.Size);
    }

    /// <summary>
    /// Moves the fill from its share of the old size to its share of the new one.
    /// </summary>
    public void ShowUpdateAnimation(int oldSize, int newSize)
    {
        progressBar.calcProgress(Storage.CurrentAmount, oldSize);
        StartCoroutine(progressBar.CalcCorotuineProgress(Storage.CurrentAmount, newSize));
    }

    private StorageItem Add()
    {
        var item = Instantiate(itemPrefab, itemPrefab.transform.parent);
        item.gameObject.SetActive(true);
        Items.Add(item);
        return item;
    }
}
