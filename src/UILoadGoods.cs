using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;

/// <summary>
/// The window where goods are picked for loading; Selected is the item picked last.
/// </summary>
public class UILoadGoods : WindowBase
{
    public static UILoadGoods Instance { get; private set; }
    public ItemData Selected { get; private set; }

    protected override void Awake()
    {
        Instance = this;
    }

    public void SelectItem(ItemData item)
    {
        Selected = item;
    }
}
