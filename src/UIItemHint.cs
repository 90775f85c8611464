using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A hint naming a stored item or building; its sell button puts it up for sale in UISaleItem.
/// </summary>
public class UIItemHint : WindowBase
{
    [SerializeField]
    private Text text;
    [SerializeField]
    private Button sellButton;

    private Item item;
    private EntityData entity;

    protected override void Awake()
    {
        sellButton.onClick.AddListener(Sell);
    }

    public void Init(Item item, ItemDescription.Type type)
    {
        Init(item, null, item.Data.name);
    }

    public void Init(EntityData entity)
    {
        Init(null, entity, entity.name);
    }

    private void Init(Item item, EntityData entity, string name)
    {
        this.item = item;
        this.entity = entity;
        text.text = name;
        Open();
    }

    /// <summary>
    /// Closes the hint and the storehouse and opens the sale window with what the hint names.
    /// </summary>
    private void Sell()
    {
        Close();
        var gui = GUIManager.Instance;
        gui.GetWindow<UIStorageInterface>().Close();
        var sale = gui.GetWindow<UISaleItem>();
        if (item != null)
            sale.Init(item);
        else
            sale.Init(entity);
        sale.Open();
    }
}
