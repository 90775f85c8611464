using Mimenia.SDK;
using Mimenia.SDK.Entities;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A recipe's button in the sowing window: shows a component and, clicked, sows the recipe on
/// the target.
/// </summary>
public class SowItemPrefab : MonoBehaviour
{
    public void Init(int componentId, int itemId, EntityBase target)
    {
        GetComponent<Image>().sprite = ItemDatabase.instance[componentId].icon;
        var button = GetComponent<Button>();
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => gameObject.GetComponentInParent<SowOrHarwestInterface>().Sow(target, ItemDatabase.instance[itemId].GetRecipe(target)));
    }
}
