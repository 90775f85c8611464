/*
 * A window that sells part of an item stack, or some stored entities, for coins. Each Init picks
 * the mode by setting one of selectedItem and selectedEntity and nulling the other. Up and Down
 * move the amount between 1 and the count held, and SaleItem removes the goods, adds the coins and
 * closes. Button listeners are added in Open and all removed in BeforeClose, which also reopens
 * the storage window.
 */
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using UnityEngine;
using UnityEngine.UI;

public class UISaleItem : WindowBase {

    [SerializeField]
    private Button saleButton;
    [SerializeField]
    private Image itemImage;
    [SerializeField]
    private Text itemForLoadText;
    [SerializeField]
    private Text priceText;
    [SerializeField]
    private Button upButton;
    [SerializeField]
    private Button downButton;
    [SerializeField]
    private Button closeButton;

    /// <summary>
    /// Set in Awake to the window that ran Awake last.
    /// </summary>
    public static UISaleItem Instance;

    /// <summary>
    /// Whichever of these two is non-null decides the mode for Up, Down and SaleItem.
    /// </summary>
    private Item selectedItem;
    private EntityData selectedEntity;

    /// <summary>
    /// The number of entities to sell; it is used only in entity mode.
    /// </summary>
    private int entityCount;
    /// <summary>
    /// The coin price of one entity, set only by the entity Init.
    /// </summary>
    private Item priceItem;

    protected override void Awake()
    {
        Instance = this;
        base.Awake();
    }

    public override void Open() {
        base.Open();
        // Listeners are added on every Open; BeforeClose removes them all, so repeated opens do
        // not stack handlers.
        saleButton.onClick.AddListener(SaleItem);
        upButton.onClick.AddListener(Up);
        downButton.onClick.AddListener(Down);
        closeButton.onClick.AddListener(()=> Close());
    }

    protected override void BeforeClose() {
        saleButton.onClick.RemoveAllListeners();
        upButton.onClick.RemoveAllListeners();
        downButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();

        // Closing always brings the storage window back.
        GUIManager.Instance.GetWindow<UIStorageInterface>().Open();
    }

	public void Init (Item item) {
        itemImage.sprite = item.Data.icon;
        double itemLeft = Player.Current.Items.ItemCount(item.id);
        // The amount starts at half the stack rounded down, or 1 when one is held: 7 held gives
        // 3/7, 1 held gives 1/1 and 0 held gives 0/0.
        var itemPay = itemLeft == 1 ? 1 : System.Math.Truncate(itemLeft / 2);
        itemForLoadText.text = string.Format("{0}/{1}", itemPay, itemLeft);
        // The label price is the amount times basicPrice, so 3 items at 10 show 30.
        priceText.text = (itemPay * item.Data.basicPrice).ToString();

        selectedEntity = null;
        selectedItem = item;
        // The Count of the Item passed in is overwritten with the amount to sell; Up, Down and
        // SaleItem read and change this same object.
        selectedItem.Count = (int)itemPay;
    }

    public void Init(EntityData entity)
    {
        itemImage.sprite = entity.icon;
        var itemLeft = Player.Current.Entities.GetEntitiesInStorage(entity.id).Count;
        var itemPay = 1;
        itemForLoadText.text = string.Format("{0}/{1}", itemPay, itemLeft);

        // The sell price becomes coins at three quarters, cut to int: a price in another item
        // gives basicPrice × count × 0.75, so 4 gems at basicPrice 50 give 150 coins, and a coin
        // price of 10 gives 7.
        Item sellPrice = EntityHelper.SellPrice(entity);
        int coinId = Player.Current.Items.Coins.id;
        priceItem = sellPrice.id != coinId
            ? new Item(coinId, (int)(sellPrice.Data.basicPrice * sellPrice.Count*0.75f))
            : new Item(coinId, (int)(sellPrice.Count * 0.75f));
        
        priceText.text = (itemPay * priceItem.Count).ToString();

        selectedItem = null;
        selectedEntity = entity;

        // Entity mode starts at one unit, matching the 1 shown in the label.
        entityCount = 1;
    }

    private void Up()
    {
        if(selectedItem != null)
        {
            // The upper limit is the count held now, read again on each press, not the count at
            // Init.
            if (selectedItem.Count < Player.Current.Items.ItemCount(selectedItem.id))
            {
                selectedItem.Count += 1;
                itemForLoadText.text = string.Format("{0}/{1}", selectedItem.Count, Player.Current.Items.ItemCount(selectedItem.id));
                priceText.text = (selectedItem.Count * selectedItem.Data.basicPrice).ToString();
            }
        }
        else if (selectedEntity != null)
        {
            // The stored count is read again on each press, so entityCount stops at the number
            // stored now.
            var itemLeft = Player.Current.Entities.GetEntitiesInStorage(selectedEntity.id).Count;

            if (entityCount < itemLeft)
            {
                entityCount += 1;
                itemForLoadText.text = string.Format("{0}/{1}", entityCount, itemLeft);
                priceText.text = (entityCount * priceItem.Count).ToString();
            }

        }
    }

    private void Down()
    {
        if (selectedItem != null)
        {
            if(selectedItem.Count > 1)
            {
                selectedItem.Count -= 1;
                itemForLoadText.text = string.Format("{0}/{1}", selectedItem.Count, Player.Current.Items.ItemCount(selectedItem.id));
                priceText.text = (selectedItem.Count * selectedItem.Data.basicPrice).ToString();
            }
        }
        else if (selectedEntity != null)
        {
            // Here itemLeft only feeds the label; the lower limit is 1.
            var itemLeft = Player.Current.Entities.GetEntitiesInStorage(selectedEntity.id).Count;

            if (entityCount > 1)
            {
                entityCount -= 1;
                itemForLoadText.text = string.Format("{0}/{1}", entityCount, itemLeft);
                priceText.text = (entityCount * priceItem.Count).ToString();
            }
        }
    }

    private void SaleItem()
    {
        if(selectedItem != null)
        {
            // The coins paid are Count × basicPrice, the same formula as the label, so 3 items at
            // 10 pay 30.
            Player.Current.Items.RemoveItem(selectedItem, gameObject, StatisticTag.SELL_STORAGE_ITEM);

            Player.Current.Items.AddItem(Player.Current.Items.Coins.id, selectedItem.Count * selectedItem.Data.basicPrice,
                gameObject, StatisticTag.SELL_STORAGE_ITEM);
        }
        else if (selectedEntity != null)
        {
            // One stored entity is removed per selected unit, then entityCount × priceItem.Count
            // coins are added in a single call.
            for (int i = 0; i < entityCount; i++)
                Player.Current.Entities.RemoveEntityFromStorage(selectedEntity);

            Player.Current.Items.AddItem(Player.Current.Items.Coins.id, entityCount * priceItem.Count,
                gameObject, StatisticTag.SELL_STORAGE_ITEM);
        }

        // Close runs BeforeClose, which drops the listeners and reopens the storage window.
        Close();
    }
}
