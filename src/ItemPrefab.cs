/*
 * Shows an item's icon: Init looks the id up in ItemDatabase and puts its sprite on the serialized
 * image.
 */
using Mimenia.SDK;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An item's icon.
/// </summary>
public class ItemPrefab : MonoBehaviour
{
    [SerializeField]
    private Image icon;

    public void Init(int itemId)
    {
        icon.sprite = ItemDatabase.instance[itemId].icon;
    }
}
