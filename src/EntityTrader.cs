/*
 * Runs a trader building with three trade flows: stock the player buys, goods the player sends off
 * for sale, and a hired search that offers extra lots for one chosen item. Buying stock comes from
 * GenerateItems, which draws item tasks from a quest generator and prices each lot with a random
 * markup. Selling goes SellingLoad, then Sell, then StartTimer and one of the timer coroutines,
 * then GetReward. Sell timing uses two clocks: NextAvailable is wall-clock DateTime, while each
 * ItemTimed.Time is in Clocks.time seconds. Serialize and Deserialize persist the state, and
 * Deserialize ends with TryCall, which restarts any pending timer or arrival.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Quests;
using Mimenia.SDK.SocialPlatforms;
using Mimenia.SDK.Tools;
using JetBrains.Annotations;
using UnityEngine;

public class EntityTrader : EntityRepairable
{
    /// <summary>
    /// Registry of live traders: Init adds each instance and Destroy removes it.
    /// </summary>
    public static readonly List<EntityTrader> Traders = new List<EntityTrader>();

    [Serializable]
    public class HirePrice
    {
        public ItemLight Price;
        /// <summary>
        /// Contract length in hours. Hire turns it into seconds at 3600 per hour, so the default 24
        /// adds 86400.
        /// </summary>
        public int Hours = 24;
    }

    [SerializeField, Tooltip("Ключ для старой версии торговца. Для совместимости сохранений")]
    string LegacyTragetKey;

    [Tooltip("Транспортная логика торговца")] 
    Vehicle _targetObject;

    #region Player Buying

    /// <summary>
    /// Предмет в слоте продажи с информацией о количестве и курсе
    /// </summary>
    public class ItemFlagged : Item
    {
        /// <summary>
        /// Set by Buy once the lot has been bought. It is written to JSON only when true, and a
        /// missing key reads back as false.
        /// </summary>
        public bool IsBought;
        /// <summary>
        /// Markup multiplier used by PriceItem. Init draws it for stock lots, and Search draws it
        /// from foundItemPrices for hired-search lots.
        /// </summary>
        public float PriceKoef = 1;

        public ItemFlagged()
        {
            
        }
        
        public ItemFlagged(int id, int pCount) : base(id, pCount)
        {
        }

        public ItemFlagged(Item _item) : base(_item)
        {
        }

        public ItemFlagged(ItemData _data, int _count) : base(_data, _count)
        {
        }

        public ItemFlagged(JsonObject jData) : base(jData)
        {
            IsBought = JSONHelper.Get(jData, "b", false);
            PriceKoef = JSONHelper.Get(jData, "k", 1f);
        }

        /// <summary>
        /// Цена предмета
        /// </summary>
        public Item PriceItem()
        {
            // The price is at least Count and at least 1 basic currency. For example, Count 2,
            // basicPrice 10 and PriceKoef 1.1 give round(22) = 22. With a basicPrice of 0 and
            // Count 5, the floor gives 5.
            return new Item(
                ItemDatabase.instance.basicCurrency,
                Mathf.Max(Count, 1, Mathf.RoundToInt(Count * Data.basicPrice * PriceKoef))
            );
        }

        /// <summary>
        /// Применение настроек цены товара
        /// </summary>
        public void Init(EntityTrader _owner)
        {
            // Draws a uniform random markup between buyKoef.Left and buyKoef.Right. With the
            // default pair this is 1 to 1.2. A category listed in overpriceList then multiplies it
            // by overpriceRate, so 1.1 becomes 3.3 with the default rate of 3.
            PriceKoef = Mathf.Lerp(_owner.buyKoef.Left, _owner.buyKoef.Right, UnityEngine.Random.value);
            if (_owner.overpriceList.Contains(Data.category))
                PriceKoef *= _owner.overpriceRate;
        }
        
        public override void Deserialize(JsonObject _data)
        {
            base.Deserialize(_data);
            IsBought = JSONHelper.Get(_data, "b", false);
            PriceKoef = JSONHelper.Get(_data, "k", 1f);
        }

        public override JsonObject Serialize()
        {
            var jsonObject = base.Serialize();
            if (IsBought)
                jsonObject["b"] = true;
            // The markup is always written, so a reload keeps the price the player saw instead of
            // rerolling it.
            jsonObject["k"] = PriceKoef;
            return jsonObject;
        }
    }

    public enum Result
    {
        Success,
        NotInTheList,
        NotEnoughSpace,
        NotEnoughMoney
    }

    /// <param name="Time">Время по Clocks.time завершения выбранного действия</param>
    public class ItemTimed : Item
    {
        /// <summary>
        /// Finish time in Clocks.time units. Zero means the item is only loaded in a slot and has
        /// not been sent yet.
        /// </summary>
        public long Time;
        /// <summary>
        /// Set by SellPromote. CanSellPromote blocks further promotions while a promoted item is
        /// still in transit.
        /// </summary>
        public bool UsedSpeedUp;

        public ItemTimed()
        {
            
        }
        public ItemTimed(int id, int pCount) : base(id, pCount)
        {
        }

        public ItemTimed(Item _item) : base(_item)
        {
        }

        public ItemTimed(ItemData _data, int _count) : base(_data, _count)
        {
        }

        public ItemTimed(JsonObject _data) : base(_data)
        {
            Time = JSONHelper.Get(_data, "t", 0L);
            UsedSpeedUp = JSONHelper.Get<bool>(_data, "v", false);
        }

        public bool TimerStarted
        {
            get { return Time > 0; }
        }

        public bool TimerReached
        {
            // True only for a sent item whose finish time has passed. An item that was loaded but
            // never sent (Time 0) never counts as reached.
            get { return Clocks.time >= Time && TimerStarted; }
        }

        public override void Deserialize(JsonObject _data)
        {
            base.Deserialize(_data);
            Time = JSONHelper.Get(_data, "t", 0L);
            UsedSpeedUp = JSONHelper.Get<bool>(_data, "v", false);
        }

        public override JsonObject Serialize()
        {
            var jsonObject = base.Serialize();
            // Keys are written only for non-default values, matching the 0 and false defaults used
            // when reading.
            if (Time > 0)
                jsonObject["t"] = Time;
            if (UsedSpeedUp)
                jsonObject["v"] = true;
            return jsonObject;
        }
    }

    [Header("Player Buying")]
    [Id(typeof(TaskDatabase)), Tooltip("Генератор товаров у торговца")]
    public int StockGenerator;
    
    [SerializeField, Tooltip("Количество предметов, которые продает торговец.")]
    [ExpressionArgument("L", 1, "Уровень игрока"),
     ExpressionArgument("F", 0, "Количество друзей у игрока")]
    private Expression buyItems = new Expression("2 + L * 0.25");

    /// <summary>
    /// Количество предметов для продажи
    /// </summary>
    public int BuyItems
    {
        // The formula is evaluated with the player level and friend count, rounded, and then the
        // bought stock slots are added. With the default formula at level 12 this is 2 + 3 = 5,
        // plus BuyPaidSlotCount.
        get { return Mathf.RoundToInt((float)buyItems.Evaluate(new Expression.Arg("L", Player.level), new Expression.Arg("F", SocialManager.friends.Count))) + BuyPaidSlotCount; }
    }

    [SerializeField, Tooltip("Пределы, в которых варьируется нацена торговца на продаваемые им товары")]
    private FloatPair buyKoef = new FloatPair(1f, 1.2f);

    [SerializeField, Tooltip("Категории товаров, к которым применяется дополнительное увеличение цены")] 
    private List<ItemCategory> overpriceList = new List<ItemCategory>();
    
    [SerializeField, Tooltip("Пределы, в которых варьируется нацена торговца на продаваемые им товары")]
    private float overpriceRate = 3;

    /// <summary>
    /// Bank-currency price of BuySpeedup, which rerolls the whole stock.
    /// </summary>
    [SerializeField, Tooltip("Стоимость обновления списка товаров")] 
    private int RestockPrice = 5;
    
    /// <summary>
    /// Время обновления товаров у торговца
    /// </summary>
    [Tooltip("Время обновления товаров у торговца")]
    public int[] RestockHours;

    /// <summary>
    /// Количество купленных слотов
    /// </summary>
    [NonSerialized]
    public int BuyPaidSlotCount;

    [SerializeField, Tooltip("Цена покупки слота для покупки товаров")]
    [ExpressionArgument("C", 0, "Количество уже купленных слотов")]
    Expression buyPaidSlotPrice = new Expression("C * 2 + 1");

    /// <summary>
    /// сумма цены покупки слота
    /// </summary>
    public Item BuySlotPrice
    {
        get
        {
            // C is the number of slots already bought. With the default formula the first slot
            // costs 1, and the third costs 2 * 2 + 1 = 5.
            float val = (float) buyPaidSlotPrice.Evaluate(new Expression.Arg("C", BuyPaidSlotCount));
            return new Item(ItemDatabase.instance.bankCurrency, Mathf.RoundToInt(val));
        }
    }

    #endregion

    #region Player Selling
    /// <summary>
    /// Если истина - предметы продаются после ручной отправки пачки. Если ложь - то продажа запускается в момент добавления предмета в список 
    /// </summary>
    [Tooltip("Если истина - предметы продаются после ручной отправки пачки. Если ложь - то продажа запускается в момент добавления предмета в список")]
    public bool SellAsPack = true;

    [Header("Player Selling")]
    [SerializeField, Tooltip("Максимальное количество предметов, которые можно продать торговцу.")] 
    [ExpressionArgument("L", 1, "Уровень игрока")]
    Expression maxSellItems = new Expression("4");

    /// <summary>
    /// Количество слотов под продажу, которые можно выделить
    /// </summary>
    /// <remarks>Обратите внимание: среди них могут быть бесплатные!</remarks>
    public int MaxSellItems
    {
        // Base slot count from the formula at the current level, plus the bought slots.
        // RefreshSellingSlots resizes itemsSelling to this number.
        get { return Mathf.RoundToInt((float)maxSellItems.Evaluate(new Expression.Arg("L", Player.level))) + SellPaidSlotCount; }
    }

    /// <summary>
    /// Wall-clock time when the trader is back. Sell, SellSpeedup and SellPromote set it, and
    /// TimerPack waits on it.
    /// </summary>
    public DateTime NextAvailable = DateTime.Now;

    [SerializeField, Tooltip("Фиксированная скорость ускорения продажи. Если больше 0 - используется формула от времени")]
    [UnityEngine.Serialization.FormerlySerializedAs("SellSpeedUpPrice")]
    int sellSpeedUpPrice = -1;
    [Tooltip("Процент от цены товара, который требуется для ускорения продажи")]
    [SerializeField] float sellPromotePercentage = 0.1f;

    /// <summary>
    /// Share of basicPrice paid to the player in GetSellPrice.
    /// </summary>
    [SerializeField] float sellKoef = 0.9f;

    [SerializeField, Tooltip("Цена покупки слота для продажи товаров")]
    [ExpressionArgument("C", 0, "Количество уже купленных слотов")]
    Expression sellPaidSlotPrice = new Expression("C * 2 + 1");

    [Tooltip("Формула для нахождения времени прибытия торговца после продажи.")]
    [ExpressionArgument("p", 100, "Общая выручка с товаров"),
     ExpressionArgument("l", 1, "Уровень игрока")]
	public Expression WaitTime = new Expression("round(p / (1 + 0.1 * l)) * 30");

    [Tooltip("Формула модификации времени продажи после ускорения.")]
    [ExpressionArgument("p", 100, "Общая выручка с товаров"), ExpressionArgument("l", 1, "Уровень игрока")]
    public Expression SpeedupWaitTime = new Expression("0");

    /// <summary>
    /// Макимальное количество предметов, которое может продавать прибывший торговец
    /// </summary>
    public CountByTag MaxSellCount = new CountByTag();
    
    /// <summary>
    /// Сумма цены ускорения
    /// </summary>
    /// <remarks>Возвращает необходимую сумму для ускорения отправки</remarks>
    public int SellSpeedUpPrice()
    {
        // Fixed mode charges once per item still in transit. For example, 3 items at a price of 5
        // cost 15. Items not yet sent and items already arrived are not charged.
        if(sellSpeedUpPrice > 0)
        {
            int toUpdate = 0;
            foreach(var item in itemsSelling)
                if(item != null && item.TimerStarted && !item.TimerReached)
                    toUpdate++;
            return sellSpeedUpPrice * toUpdate;
        }
        // Time mode prices the seconds left until NextAvailable.
        return GamePricing.SpeedUpPrice(Clocks.ToTime(NextAvailable) - Clocks.time);
    }

    #endregion

    #region Searcher

    [Header("Searcher")]
    public HirePrice[] HirePrices = new HirePrice[0];

    /// <summary>
    /// Таймаут до следующего поиска в секундах
    /// </summary>
    [Tooltip("Таймаут до следующего поиска в секундах")]
    public int SearchTimeout = 3600;

    [SerializeField, Tooltip("Количество предметов, которые находит торговец. От скольки и до скольки. Количество элементов в массиве - количество найденных предметов.")]
    IntPair[] searchItemCount = new IntPair[0];
    
    [SerializeField, Tooltip("Формула коэффициента, изменяющего количество предметов в слоте в зависимости от товара")]
    [ExpressionArgument("P", 15, "Цена одного предмета")]
    Expression searchItemCountKoef = new Expression("clamp(5-(P-11)*0.1,1,5)");

    /// <summary>
    /// Range for the random PriceKoef of lots found by Search, so these lots cost about twice their
    /// basic price.
    /// </summary>
    [SerializeField] FloatPair foundItemPrices = new FloatPair(2f, 2.5f);

    #endregion

    #region Reward

    [HeaderAttribute("Requesting")]
    public ItemLight[] RequestPrices;

    /// <summary>
    /// Цена заказа определённого предмета
    /// </summary>
    public Item GetRequestPrice()
    {
        // Costs nothing extra while a request is already active; Request then only swaps the item.
        // Otherwise the price is the RequestPrices entry picked by the number of requests made
        // today.
        return ItemRequested ? null : RequestPrices.GetClamped(requestsMade, null);
    }

    /// <summary>
    /// Если задано - торговец просит предмет
    /// </summary>
    public ItemData ItemRequested { get; private set; }

    /// <summary>
    /// Макимальное количество предметов, которое может продавт прибывший торговец за запрошенный предмет
    /// </summary>
    public CountByTag RequestGetCount = new CountByTag();

    /// <summary>
    /// Предметы на продажу
    /// </summary>
    protected List<ItemFlagged> items;
    [NonSerialized]
    public int NextAvailableDuration = 0;

    /// <summary>
    /// Товары, размещённые для продажи
    /// </summary>
    ItemTimed[] itemsSelling = new ItemTimed[0];

    /// <summary>
    /// Paid promotions made today. While it is 0 the next promotion is free. Both this counter and
    /// requestsMade reset on a date change in Serialize and Deserialize.
    /// </summary>
    int promoteTimes;
    int requestsMade;

    #endregion

    /// <summary>
    /// Буфер для найденных предметов
    /// </summary>
    [NonSerialized] 
    public ItemFlagged[] FoundItems;
    /// <summary>
    /// Рассчётное время доступности нанятого торговца
    /// </summary>
    [NonSerialized] 
    public long ContractEndTime;
    /// <summary>
    /// Рассчётное время доступности поиска
    /// </summary>
    [NonSerialized] 
    public long NextSearchTime;

    /// <summary>
    /// The single running sell timer. StartTimer will not start a second one, the coroutines clear
    /// it when they finish, and Deserialize stops it before reloading.
    /// </summary>
    Coroutine routine;

    /// <summary>
    /// На сколько слотов под продажу торговец расширен
    /// </summary>
    /// <remarks>Не уменьшайте напрямую - лучше сделайте сброс и восстановите первые несколько!</remarks>
    [NonSerialized]
    public int SellPaidSlotCount;
    
    /// <summary>
    /// Цена покупки слота для продажи товаров
    /// </summary>
    public Item SellSlotPrice
    {
        get
        {
            // Same pricing as BuySlotPrice, but driven by the number of sell slots bought.
            float val = (float)sellPaidSlotPrice.Evaluate(new Expression.Arg("C", SellPaidSlotCount));
            return new Item(ItemDatabase.instance.bankCurrency, Mathf.RoundToInt(val));
        }
    }

    /// <summary>
    /// Нанят ли торговец
    /// </summary>
    public bool IsHired
    {
        // Clocks.time-based. A ContractEndTime of 0 reads as not hired.
        get { return ContractEndTime > Clocks.time; }
    }

    /// <summary>
    /// Прошёл ли таймаут с последнего поиска
    /// </summary>
    public bool IsSearchAvailable
    {
        // Zero means no search has run yet, so a search is available.
        get { return NextSearchTime <= 0 || Clocks.time > NextSearchTime; }
    }

    protected override void Init()
    {
        base.Init();
        // A level-up changes BuyItems and MaxSellItems, so Refresh tops up stock and resizes the
        // sell slots.
        Player.OnLevelUp += Refresh;
        Traders.Add(this);
        if (_targetObject != null)
            _targetObject.onReturn += OnReturn;
        // Repairing fills the stock right away.
        OnRepaired += delegate { GenerateItems(); };
        if (IsRepaired)
        {
            if (Items == null || Items.Count == 0) //В случаи, если отсутствуют предметы товара и он уже восстановлен.
            {
                GenerateItems();
                RefreshSellingSlots();
            }
        }
        // Older saves kept data under LegacyTragetKey. The data is applied once now, and the
        // subscription then keeps feeding later loads through OnDeserialize, while OnSerialize
        // writes nothing back.
        if(!string.IsNullOrEmpty(LegacyTragetKey) && Player.IsCurrent())
        {
            var jsonObject = PlayerData.Get<JsonObject>(LegacyTragetKey);
            if (jsonObject != null)
                OnDeserialize(Player, jsonObject);
            PlayerData.SerializationSubscribe<JsonObject>(LegacyTragetKey, OnSerialize, OnDeserialize);
        }
    }

    void Refresh(Player _player)
    {
        if(_player == Player && IsRepaired)
        {
            // Adds lots only up to the new limit and keeps existing stock.
            GenerateItems(false);
            RefreshSellingSlots();
        }
    }

    public override void Destroy(bool _isClearing = false, bool _removeViewObject = true)
    {
        // Undoes the subscriptions made in Init so a destroyed trader no longer reacts to
        // level-ups or vehicle returns.
        Player.OnLevelUp -= Refresh;
        Traders.Remove(this);
        if (_targetObject != null)
            _targetObject.onReturn -= OnReturn;
        if(!string.IsNullOrEmpty(LegacyTragetKey))
            PlayerData.SerializationUnsubscribe(LegacyTragetKey);
        base.Destroy(_isClearing, _removeViewObject);
    }

    void TryCall()
    {
        // Before repair, only the vehicle is sent out, if it is at home.
        if (!IsRepaired)
        {
            if (_targetObject != null && _targetObject.available)
                _targetObject.Send();
            return;
        }
        // Goods are still travelling, so the timer is resumed and it handles the arrival.
        if (NextAvailable > DateTime.Now)
            StartTimer();
        else
        {
            if (Items == null || Items.Count == 0)
                GenerateItems(true);
            // If the vehicle is away it is summoned, and its onReturn raises OnAvailable through
            // OnReturn. Otherwise OnAvailable is raised at once.
            if (_targetObject != null && !_targetObject.available)
                _targetObject.Summon();
            else
                OnAvailable.Execute();
        }
    }

    void OnReturn()
    {
        OnAvailable.Execute();
    }

    /// <summary>
    /// Получить список товаров на продажу
    /// </summary>
    public List<Item> GetItemsSelling()
    {
        // Returns only loaded items that have not been sent, which are the ones Sell will send
        // next.
        var items = new List<Item>(itemsSelling.Length);
        foreach(var item in itemsSelling)
            if(item != null && !item.TimerStarted)
                items.Add(item);
        return items;
    }

    /// <summary>
    /// Получить список предметов, которые уже в процессе продажи
    /// </summary>
    public List<Item> GetItemsBeeingSold()
    {
        // Returns only items that have been sent and not yet arrived.
        var items = new List<Item>(itemsSelling.Length);
        foreach(var item in itemsSelling)
            if(item != null && item.TimerStarted && !item.TimerReached)
                items.Add(item);
        return items;
    }

    void RefreshSellingSlots()
    {
        var slots = MaxSellItems;
        // Array.Resize keeps the leading slots. Shrinking drops whatever is in the trailing slots,
        // and growing adds null (empty) slots.
        if(itemsSelling.Length != slots)
            Array.Resize(ref itemsSelling, slots);
    }

    /// <summary>
    /// Готовы ли предметы для перечисления в "ожидании"
    /// </summary>
    public bool IsPendingReward
    {
        // True once any sent item has arrived and its payout is waiting for GetReward.
        get
        {
            foreach(var item in itemsSelling)
                if(item != null && item.TimerReached)
                    return true;
            return false;
        }
    }

    public bool IsAvailable
    {
        // Requires both that the sell wait is over and, if there is a vehicle, that it is at home.
        get { return NextAvailable <= DateTime.Now && (_targetObject == null || _targetObject.available); }
    }

    /// <summary>
    /// Произошло прибытие или отправление магазина
    /// </summary>
    public event Action OnAvailable;
    /// <summary>
    /// Произошло изменение продаваемого предмета
    /// </summary>
    public event Action OnItemUpdate;
    /// <summary>
    /// Отправился в путь
    /// </summary>
    public event Action OnSend;
    /// <summary>
    /// Магазин нанят
    /// </summary>
    public event Action OnHired;
    /// <summary>
    /// Куплен предмет
    /// </summary>
    public event Action<ItemFlagged> OnBought;
    public event Action<Item> OnRewardReady, OnGotReward;

    /// <summary>
    /// Индекс слота продажи, в который загружен предмет
    /// </summary>
    /// <param name="_item">Предмет</param>
    public int SellingGetSlot(Item _item)
    {
        // Returns the slot index, or presumably -1 when the item is not in any slot.
        return itemsSelling.IndexOf(_item);
    }

    /// <summary>
    /// Загрузить предмет в продажу
    /// </summary>
    /// <param name="_slot">Индекс слота</param>
    /// <param name="_item">Предмет</param>
    public void SellingLoad(int _slot, Item _item)
    {
        // A slot whose goods are already sent keeps them until their payout is collected.
        if(!itemsSelling.IsInRange(_slot) || !CanSell(_item) || (itemsSelling[_slot] != null && itemsSelling[_slot].TimerStarted))
            return;
        // A null item or a count of 0 empties the slot instead of loading it.
        var copy = _item != null && _item.Count > 0 ? new ItemTimed(_item) : null;
        itemsSelling[_slot] = copy;
        if(copy != null && !SellAsPack)
            Sell();
    }
    
    /// <summary>
    /// Предмет по индексу слота на продажу
    /// </summary>
    /// <remarks>Если предмет ещё не загружен - вернёт null</remarks>
    public ItemTimed SellingGetItem(int _slot)
    {
        return itemsSelling.Get(_slot, null);
    }

    /// <summary>
    /// Посчитать время ожидания
    /// </summary>
    /// <param name="_items">Предметы для учёта в цене пересылки</param>
    public int GetWaitTime(params Item[] _items)
    {
        return GetWaitTime(WaitTime, _items);
    }

    
    /// <summary>
    /// Посчитать время ожидания
    /// </summary>
    /// <param name="_exp">Формула</param>
    /// <param name="_items">Предметы для учёта в цене пересылки</param>
    public int GetWaitTime(Expression _exp, params Item[] _items)
    {
        // Each item adds basicPrice * Count, with Count as the floor. So 5 items with a basicPrice
        // of 0 still add 5, and 3 items at 10 add 30.
        int total = 0, cur;
        foreach(var item in _items)
            if(item != null)
            {
                cur = item.Data.basicPrice * item.Count;
                total += Mathf.Max(cur, item.Count);
            }

        return _exp.EvaluateToInt(new Expression.Arg("p", total), new Expression.Arg("l", Player.level));
    }

    /// <summary>
    /// Выяснить, сколько товара можно продать
    /// </summary>
    /// <param name="_item">Товар</param>
    public int GetMaxSellCount(ItemData _item)
    {
        if (_item == null)
            return 0;
        // Returns 0 for a null item, so it cannot be sold.
        return MaxSellCount.GetByItem(_item, 0);
    }

    /// <summary>
    /// Выяснить, сколько можно получить за предмет
    /// </summary>
    public Item GetSellPrice(Item _item)
    {
        // Pays 90% of the basic value with the default sellKoef, never less than 1 per item. For
        // example, basicPrice 10 and Count 3 give round(27) = 27.
        return new Item(ItemDatabase.instance.basicCurrency,
            Mathf.Max(Mathf.RoundToInt(_item.Data.basicPrice * sellKoef * _item.Count), _item.Count));
    }

    public Item GetBuyPrice(ItemFlagged _item)
    {
        return _item.PriceItem();
    }

    /// <summary>
    /// Можно ли добавить указанный предмет на продажу в торговца
    /// </summary>
    bool CanSell(Item _item)
    {
        // Checks that the player still holds the item, so nothing leaves the inventory that the
        // player does not have.
        return Player.Current.Items.CanRemoveItem(_item);
    }

    /// <summary>
    /// Можно ли продать товаров на достаточную сумму, чтобы транспорт успел доехать
    /// </summary>
    public bool CanSell()
    {
        // Only loaded items that have not been sent are checked; items already in transit left the
        // inventory earlier.
        var itemsSelectedNotEmpty = new List<Item>(itemsSelling.Length);
        
        //Список предметов, которые выбраны для продажи
        foreach(var item in itemsSelling)
             if(item != null && !item.TimerStarted)
                itemsSelectedNotEmpty.Add(new Item(item));
        
        //Если ничего не выделено - то нельзя
        if(itemsSelectedNotEmpty.Count == 0)
            return false;
        
        //Оставляем список предметов без дубликатов
        var itemsFinal = PlayerItems.AddItemsToListWithoutDuplicates(itemsSelectedNotEmpty);
        
        //Если чего-то нельзя продать - значит нельзя
        foreach(var item in itemsFinal)
            if(!CanSell(item))
                return false;
        
        //В ином случае дозволено
        return true;
    }

    /// <summary>
    /// Отсылает выбранные товары
    /// </summary>
    /// <returns>Отправлен на продажу или нет</returns>
    public bool Sell(bool _forced = false)
    {
        // _forced skips this check. Sell is only called from the shortage success callback, which
        // calls it without forcing, so the check runs again.
        if(!_forced && !CanSell())
        {
            // With no goods left to send there is nothing to sell or to buy.
            if(GetItemsSelling().Count == 0)
                return false;
            // Offers to buy the missing goods. On success Sell is retried; on cancel every unsent
            // slot is emptied while sent goods stay put.
            Payment.PurchaseShortage(PlayerItems.AddItemsToListWithoutDuplicates(GetItemsSelling()), StatisticTag.PLAYER_SELLING_OUT, delegate
            {
                Sell();
            }, delegate
            {
                //Изымаем из списка предметы, которые нельзя реализовать.
                for(var i = itemsSelling.Length - 1; i >= 0; i--)
                {
                    var item = itemsSelling[i];
                    if(item != null && !item.TimerStarted)
                        itemsSelling[i] = null;
                }
            }, ViewGameObject);
            return false;
        }

        // The goods leave the inventory here, at sending time, and are held only in itemsSelling
        // until GetReward pays them out.
        foreach(var item in itemsSelling)
            if(item != null && !item.TimerStarted)
                Player.Current.Items.RemoveItem(item, ViewGameObject, StatisticTag.PLAYER_SELLING_OUT, DisplayType.Normal);

        //Рассчитываем время ожидания торговца.
        if(SellAsPack) //Если продажа только пачками - одно число для всех товаров.
            NextAvailableDuration = GetWaitTime(itemsSelling);
        else //Если каждый товар, как отдельная пачка - считаем для каждого товара отдельно.
        {
            NextAvailableDuration = 0;
            // Only the items not yet sent count, so an item added later waits its own time.
            foreach(var item in itemsSelling)
                if(item != null && !item.TimerStarted)
                    NextAvailableDuration = Mathf.Max(NextAvailableDuration, GetWaitTime(item));
        }
        // Stamps only the newly sent items. Items already in transit keep their earlier finish
        // times.
        foreach(var item in itemsSelling)
            if(item != null && !item.TimerStarted)
                item.Time = Clocks.time + NextAvailableDuration;
        NextAvailable = DateTime.Now.AddSeconds(NextAvailableDuration);
        if(_targetObject != null && _targetObject.available)
            _targetObject.Send();
        OnSend.Execute();
        // Raised before StartTimer. If a timer coroutine is already running, StartTimer leaves it
        // alone.
        StartTimer();
        return true;
    }

    /// <summary>
    /// Ускоряет донатно доставку товаров назначенному торговцу
    /// </summary>
    public void SellSpeedup(bool _forceInstant = true)
    {
        // Does nothing when no wait is left.
        if(NextAvailable < DateTime.Now)
            return;
        Payment.Pay(new Item(ItemDatabase.instance.bankCurrency, SellSpeedUpPrice()),
            StatisticTag.PLAYER_SELLING_SPEEDUP,
            delegate
            {
                foreach(var item in itemsSelling)
                    // Math.Min keeps a timer that is already shorter, or already over.
                    if(item != null && item.TimerStarted)
                        item.Time = Math.Min(item.Time, Clocks.time +
                                    (_forceInstant ? 0 : GetWaitTime(SpeedupWaitTime, item)));
                // NextAvailable is recomputed from the new item times, so TimerPack sees the
                // shorter wait on its next check.
                OnItemUpdate.Execute();
                RefreshAvailableTime();
            }, null, ViewGameObject);
    }

    /// <summary>
    /// Можно ли ускорить выбранный торговец по реализации
    /// </summary>
    public bool CanSellPromote()
    {
        foreach(var item in itemsSelling)
            if(item != null && item.UsedSpeedUp && !item.TimerReached)
                return false;
        return true;
    }

    /// <summary>
    /// Цена ускорения одного из товаров, находящихся на реализации
    /// </summary>
    public Item SellPromotePrice(ItemTimed _item)
    {
        // The first promotion each day is free.
        if(promoteTimes == 0)
            return new Item(ItemDatabase.instance.basicCurrency, 0);
        var price = GetSellPrice(_item);
        // With the default 10%, a sell price of 27 gives round(2.7) = 3. Small prices are raised
        // to a floor of 1.
        price.Count = Mathf.Max(1, Mathf.RoundToInt(price.Count * sellPromotePercentage));
        return price;
    }

    /// <summary>
    /// Ускоряет продажу одного из товаров
    /// </summary>
    public void SellPromote(ItemTimed _item)
    {
        // Items not yet sent and items already arrived cannot be promoted.
        if(_item == null || !_item.TimerStarted || _item.TimerReached)
            return;
        Payment.Pay(SellPromotePrice(_item), StatisticTag.PLAYER_SELLING_SPEEDUP,
            delegate
            {
                promoteTimes++;
                _item.Time = Math.Min(_item.Time, Clocks.time + GetWaitTime(SpeedupWaitTime, _item));
                _item.UsedSpeedUp = true;
                OnItemUpdate.Execute();
                RefreshAvailableTime();
            }, null, ViewGameObject);
    }

    /// <summary>
    /// Пересчитать время прибытия торговца
    /// </summary>
    void RefreshAvailableTime()
    {
        long l = 0;
        foreach(var item in itemsSelling)
        {
            if (item == null || !item.TimerStarted)
                continue;
            // Takes the longest remaining time among sent items. An item already past its finish
            // time gives a negative value and l stays at 0, which makes NextAvailable now.
            l = Math.Max(l, item.Time - Clocks.time);
        }
        NextAvailable = DateTime.Now.AddSeconds(l);
    }

    /// <summary>
    /// Купить слот для продажи, который будет всегда активен.
    /// </summary>
    public void BuySellSlot()
    {
        Payment.Pay(SellSlotPrice, StatisticTag.PLAYER_BUYING_WIDEN, delegate
        {
            // The count goes up before the resize so that MaxSellItems already includes the new
            // slot.
            SellPaidSlotCount++;
            RefreshSellingSlots();
        }, null, ViewGameObject);
    }

    /// <summary>
    /// Запустить таймер
    /// </summary>
    private void StartTimer()
    {
        if(routine != null)
            return;
        if(SellAsPack)
        {
            // In pack mode no coroutine starts unless there is still time to wait. In multi mode
            // TimerMulti always starts and ends itself once no item is pending.
            if(NextAvailable > DateTime.Now)
                routine = Player.StartCoroutine(TimerPack());
        }
        else
            routine = Player.StartCoroutine(TimerMulti());
    }

    /// <summary>
    /// Ждать прибытия торговца с проданной пачкой
    /// </summary>
    IEnumerator TimerPack()
    {
        var waiter = new WaitForSeconds(1);
        // Rechecks NextAvailable every second, so a speed-up that moves it earlier ends the wait
        // early.
        while(NextAvailable > DateTime.Now)
            yield return waiter;
        routine = null;
        if(_targetObject != null)
            _targetObject.Summon();
        else
            OnAvailable.Execute();
        OnItemUpdate.Execute();
    }

    IEnumerator TimerMulti()
    {
        var waiter = new WaitForSeconds(1);
        // tickPrevious marks the last checked moment, so OnRewardReady fires once per item, on the
        // tick its time is first crossed. An item that was already due when the coroutine started
        // does not fire.
        long tickPrevious = Clocks.time;
        bool gotTimer;
        do
        {
            gotTimer = false;
            for(var i = itemsSelling.Length - 1; i >= 0; i--)
            {
                var item = itemsSelling[i];
                if(item == null)
                    continue;

                if (Clocks.time >= item.Time && tickPrevious < item.Time)
                    OnRewardReady.Execute(item);
                else if (Clocks.time < item.Time)
                    gotTimer = true;
            }
            tickPrevious = Clocks.time;
            yield return waiter;
        } while(gotTimer);
        routine = null;
        if(_targetObject != null)
            _targetObject.Summon();
        else
            OnAvailable.Execute();
        OnItemUpdate.Execute();
    }

    /// <summary>
    /// Получить товары, прибывшие с торговцем
    /// </summary>
    public bool GetReward()
    {
        // Every slot is attempted even after a failure. The result is false if any due payout
        // could not be added.
        var got = true;
        for(int i = 0; i < itemsSelling.Length; i++)
            if (!GetReward(i))
                got = false;
        return got;
    }

    public bool GetReward(int _slot)
    {
        var item = itemsSelling.Get(_slot, null);

        // Empty slots and slots with nothing due count as success.
        if (item == null || !item.TimerReached)
            return true;

        // The slot is cleared only after the payout is added, so a failed add leaves the item to
        // retry later.
        if (!Player.Current.Items.AddItem(GetSellPrice(item), ViewGameObject, StatisticTag.PLAYER_SELLING_OUT, ProcessMethod.Force, DisplayType.Normal))
            return false;

        itemsSelling[_slot] = null;

        OnGotReward.Execute(item);
        
        return true;
    }

    public List<ItemFlagged> Items
    {
        // Created on first use. The backing field can still be null, which is why Serialize checks
        // it with CountSafe.
        get { return items ?? (items = new List<ItemFlagged>()); }
    }

    public void GenerateItems(bool _clearExisting = true)
    {
        if(_clearExisting)
            Items.Clear();
        var limit = BuyItems;
        
        // How many requested lots this call may add. Each lot uses one; the count is set to 0 if
        // generation fails.
        var requestCount = ItemRequested != null ? RequestGetCount.GetByItem(ItemRequested, 1) : 0;
        
        var stockGen = TaskDatabase.instance[StockGenerator];
        
        while(Items.Count < limit)
        {
            bool generateRequested = requestCount > 0; 
            
            QuestInfo quest;
            if (generateRequested)
            {
                // A null quest switches the rest of this call to normal generation rather than
                // retrying the request.
                quest = stockGen.Generate(ItemRequested);
                if (quest == null)
                {
                    requestCount = 0;
                    Debug.LogError($"Failed to generate request for item: {ItemRequested}");
                    continue;
                }
            }
            else
            {
                // The generated quest is completed at once, so the normal stock comes from its
                // tasks only.
                quest = Player.Current.CitizenQuests.GenerateQuest(stockGen);
                Player.Current.CitizenQuests.complete(quest);
            }
                
            foreach (var task in quest.tasks)
            {
                // The decrement runs only while a requested item is being generated. With
                // requestCount 2, the tasks at counts 2 and 1 pass and the next one breaks, so at
                // most requestCount requested items are added per pass.
                if (Items.Count >= limit || (generateRequested && --requestCount < 0))
                    break;

                var ni = new ItemFlagged(task.itemID, task.itemCount);
                // Draws this lot's markup from the trader's ranges.
                ni.Init(this);

                Items.Add(ni);
            }
        }
    }

    /// <summary>
    /// Проверяет существование, цену и вместимость инвентаря перед покупкой
    /// </summary>
    public Result CanBuy(ItemFlagged _item)
    {
        // The checks run in a fixed order: not listed, then no space, then no money. So a full
        // inventory is reported even when money is also short.
        if(!Items.Contains(_item))
            return Result.NotInTheList;
        var price = GetBuyPrice(_item);
        if(!Player.Current.Items.CanAddItem(_item.id, _item.Count))
            return Result.NotEnoughSpace;
        if(!Player.Current.Items.CanRemoveItem(price))
            return Result.NotEnoughMoney;
        return Result.Success;
    }

    /// <summary>
    /// Покупает предмет из списка товаров, возвращает успешно или нет.
    /// </summary>
    /// <param name="_item">Предмет в списке</param>
    /// <param name="_forced">Игнорирует вместимость инвентаря и нехватку средств</param>
    /// <param name="_object">Отображать и эмитировать из указанного объекта</param>
    public bool Buy(ItemFlagged _item, bool _forced = false, GameObject _object = null)
    {
        var price = GetBuyPrice(_item);
        if(!_forced)
            switch (CanBuy(_item))
            {
                case Result.NotEnoughMoney:
                    // After a successful top-up payment, the buy is retried as forced, which skips
                    // the price removal below.
                    Payment.Pay(price, StatisticTag.PLAYER_SELLING_OUT, delegate
                    {
                        Buy(_item, true, _object);
                    }, null, ViewGameObject);
                    return false;
                case Result.NotEnoughSpace:
                    UIExtendStorageInterface.Show(_item);
                    return false;
                case Result.NotInTheList:
                    return false;
            }

        //С указанием объекта - итемы будут кидаться непосредственно в него
        if(_object == null)
            _object = ViewGameObject;

        //Выдаём предмет, списываем, если не бесплатный
        Player.Current.Items.AddItem(_item, _object, StatisticTag.PURCHASE_AT_SHOP, ProcessMethod.Queue, DisplayType.Normal);
        // A forced buy hands over the item without taking the price. The caller is responsible for
        // having charged it.
        if(!_forced)
            Player.Current.Items.RemoveItem(price, _object, StatisticTag.PURCHASE_AT_SHOP, DisplayType.Normal);
        // The lot stays in Items and is only flagged; CanBuy does not check IsBought.
        _item.IsBought = true;
        OnBought.Execute(_item);
        return true;
    }

    /// <summary>
    /// Увеличить количество имеющихся слотов.
    /// </summary>
    public void BuyStockSlot()
    {
        Payment.Pay(BuySlotPrice, StatisticTag.PLAYER_BUYING_WIDEN, delegate
        {
            BuyPaidSlotCount++;
            // Without clearing, only the slot just added is filled, so the current lots stay.
            GenerateItems(false);
        }, null, ViewGameObject);
    }

    /// <summary>
    /// Ускоряет рандомизацию товаров
    /// </summary>
    public void BuySpeedup()
    {
        Payment.Pay(new Item(ItemDatabase.instance.bankCurrency, BuySpeedupPrice()),
            StatisticTag.PLAYER_BUYING_SPEEDUP,
            delegate { GenerateItems(); }, null, ViewGameObject);
    }

    public int BuySpeedupPrice()
    {
        return RestockPrice;
    }

    /// <summary>
    /// Предлагает доставку, что выбран в дополнительной панели
    /// </summary>
    public void Request(ItemData _item)
    {
        var count = RequestGetCount.GetByItem(_item, 0);
        if(count <= 0)
        {
            // The trader cannot bring items without a RequestGetCount entry, so a message is shown
            // instead.
            SoaringText.instance.Init(Language.Get("cantrequest", _item.name.CapitalLocalize()));
            return;
        }
        // The first request is paid and counted. While one is active, switching to another item is
        // free.
        if(ItemRequested == null)
        {
            var price = GetRequestPrice();
            Payment.Pay(price, StatisticTag.PLAYER_REQUESTING, delegate
            {
                requestsMade++;
                ItemRequested = _item;
            }, null, ViewGameObject);
        }
        else
            ItemRequested = _item;
    }

    /// <summary>
    /// Нанять торговца на время
    /// </summary>
    public void Hire(HirePrice _contract)
    {
        Payment.Pay(_contract.Price, StatisticTag.PLAYER_HIRE, delegate
        {
            // If the contract has lapsed, the new one starts now. Otherwise the hours are added to
            // the current end, so buying 24 hours twice gives 48.
            if(!IsHired)
                ContractEndTime = Clocks.time;
            ContractEndTime += _contract.Hours * 3600;
            OnHired.Execute();
        }, null, ViewGameObject);
    }

    /// <summary>
    /// Строит список выбранных предметов на заданное количество
    /// </summary>
    [CanBeNull]
    public ItemFlagged[] Search(ItemData _item)
    {
        // Returns null when the trader is not hired or the search cooldown is still running.
        if(!IsHired || !IsSearchAvailable)
            return null;
        FoundItems = new ItemFlagged[searchItemCount.Length];
        for(var i = FoundItems.Length - 1; i >= 0; i--)
        {
            // The int overload of Random.Range excludes the upper bound, hence the +1. IntPair(2,
            // 4) yields 2, 3 or 4.
            var count = UnityEngine.Random.Range(searchItemCount[i].Left, searchItemCount[i].Right + 1);
            // With the default formula and a basicPrice of 15, the factor is 5 - 0.4 = 4.6, so a
            // roll of 3 becomes round(13.8) = 14.
            count = Mathf.RoundToInt(count * (float)searchItemCountKoef.Evaluate(new Expression.Arg("P", _item.basicPrice)));
            var item = new ItemFlagged(_item, count);
            item.PriceKoef = UnityEngine.Random.Range(foundItemPrices.Left, foundItemPrices.Right);
            FoundItems[i] = item;
        }
        // Starts the cooldown that IsSearchAvailable checks.
        NextSearchTime = Clocks.time + SearchTimeout;
        return FoundItems;
    }

    /// <summary>
    /// Покупает предложенный торговцем предмет, нанятым
    /// </summary>
    public void BuyHired(ItemFlagged _item)
    {
        if(!Player.Items.CanAddItem(_item.id, _item.Count))
        {
            UIExtendStorageInterface.Show(_item);
            return;
        }
        Payment.Pay(_item.PriceItem(), StatisticTag.PLAYER_SELLING_OUT, delegate
            {
                Player.Items.AddItem(_item, ViewGameObject, 
                    StatisticTag.PLAYER_SELLING_OUT, ProcessMethod.Queue, DisplayType.Normal);
                // Buying any one lot discards the whole offer.
                FoundItems = null;
            }, null, ViewGameObject);
    }

    public override JsonObject Serialize()
    {
        var jsonObject = base.Serialize();

        // An unrepaired trader saves only the base data.
        if (!IsRepaired)
            return jsonObject;

        if (jsonObject == null)
            jsonObject = new JsonObject();

        // Only a future arrival time is written. On load, a missing "t" means available now.
        if(NextAvailable > DateTime.Now)
        {
            jsonObject["t"] = NextAvailable.ToBinary();
            jsonObject["tl"] = NextAvailableDuration;
        }
        // Saving also regenerates the stock when a restock hour has been reached, before the stock
        // is written.
        foreach(var hour in RestockHours)
            if(Player.IsTimeReachedNow(hour))
            {
                GenerateItems(true);
                break;
            }
        if(items.CountSafe() > 0)
            jsonObject["g"] = _ISerializeableHelpers.Serialize(items);

        //Сериализуем только те товары, что уже начали ждать сдачи
        bool goodSelling = false;
        foreach (var item in itemsSelling)
            if (item != null && item.TimerStarted)
            {
                goodSelling = true;
                break;
            }
        // The whole array is written only when some item is in transit. Otherwise items that were
        // only loaded are not kept across a reload.
        if (goodSelling)
            jsonObject["sl"] = _ISerializeableHelpers.Serialize(itemsSelling);
        if(BuyPaidSlotCount > 0)
            jsonObject["p"] = BuyPaidSlotCount;
        if(SellPaidSlotCount > 0)
            jsonObject["sp"] = SellPaidSlotCount;
        if (IsHired)
            jsonObject["c"] = ContractEndTime;
        if (NextSearchTime > 0 && Clocks.time < NextSearchTime)
            jsonObject["s"] = NextSearchTime;
        if(FoundItems.CountSafe() > 0)
            jsonObject["f"] = _ISerializeableHelpers.Serialize(FoundItems);
        if (ItemRequested != null)
            jsonObject["rq"] = ItemRequested.id;
        // The daily counters reset before writing, so a date change stores zeros by leaving the
        // keys out.
        if(Player.IsDateChangedNow)
        {
            requestsMade = 0;
            promoteTimes = 0;
        }
        if(requestsMade > 0)
            jsonObject["rqm"] = requestsMade;
        if(promoteTimes > 0)
            jsonObject["pr"] = promoteTimes;
        return jsonObject;
    }

    public override void Deserialize(JsonObject _jsonObject)
    {
        base.Deserialize(_jsonObject);
        // Stops any running timer so the TryCall at the end can start one from the loaded state.
        if(routine != null)
        {
            Player.StopCoroutine(routine);
            routine = null;
        }
        NextAvailable = _jsonObject != null && _jsonObject.ContainsKey("t") 
            ? DateTime.FromBinary(JSONHelper.Get(_jsonObject, "t", 0L)) 
            : DateTime.Now;
        NextAvailableDuration = JSONHelper.Get(_jsonObject, "tl", 0);

        // Saved stock with no repaired flag means a save from before the repair step. The trader
        // is marked repaired and the player is credited bank currency.
        if (!IsRepaired && _jsonObject != null && _jsonObject.ContainsKey("g"))
        {
            IsRepaired = true;
            _jsonObject["rw"] = _jsonObject["r"];
            Player.Items.AddItem(new Item(ItemDatabase.instance.bankCurrency, 10), null, StatisticTag.RANDOM, ProcessMethod.Queue, DisplayType.Popup);
        }
        
        if(!IsRepaired)
            return;

        bool shouldGenerate = false;
        // A restock hour passed while offline makes the saved stock stale, so it is regenerated
        // below.
        foreach (var hour in RestockHours)
            if (Player.IsTimeReachedOffline(hour))
            {
                shouldGenerate = true;
                break;
            }

        requestsMade = Player.IsDateChanged 
            ? 0
            : JSONHelper.Get(_jsonObject, "rqm", 0);
        promoteTimes = Player.IsDateChanged 
            ? 0
            : JSONHelper.Get(_jsonObject, "pr", 0);
        // A missing "rq" key gives -1 as the lookup index.
        ItemRequested = ItemDatabase.instance[JSONHelper.Get(_jsonObject, "rq", -1)];
        // Both slot counts are restored before GenerateItems and RefreshSellingSlots, which read
        // them.
        BuyPaidSlotCount = JSONHelper.Get(_jsonObject, "p", 0);
        SellPaidSlotCount = JSONHelper.Get(_jsonObject, "sp", 0);
        
        if(!shouldGenerate && _jsonObject != null && _jsonObject.ContainsKey("g"))
        {
            Items.Clear();
            var items = JSONHelper.Get<JsonArray>(_jsonObject, "g");
            if(items != null)
                foreach (JsonObject jo in items)
                    Items.Add(new ItemFlagged(jo));
        }
        else
            GenerateItems();
        
        var itemSelling = JSONHelper.Get<JsonArray>(_jsonObject, "sl");
        // The loaded array can differ in length from the current slot count, so
        // RefreshSellingSlots resizes it next.
        itemsSelling = itemSelling != null ? _ISerializeableHelpers.Deserialize<ItemTimed>(itemSelling) : new ItemTimed[0];
        RefreshSellingSlots();

        ContractEndTime = JSONHelper.Get(_jsonObject, "c", 0L);
        NextSearchTime = JSONHelper.Get(_jsonObject, "s", 0L);
        var foundItems = JSONHelper.Get<JsonArray>(_jsonObject, "f");
        FoundItems = foundItems != null ? _ISerializeableHelpers.Deserialize<ItemFlagged>(foundItems) : null;
        TryCall();
    }

    JsonObject OnSerialize(Player _player)
    {
        return null;
    }
    void OnDeserialize(Player _player, JsonObject _jsonObject)
    {
        // Only the current player's data is used; null data is ignored.
        if(!_player.IsCurrent() || _jsonObject == null)
            return;

        var items = JSONHelper.Get<JsonArray>(_jsonObject, "r");
        if(items != null)
        {
            var res = new List<Item>(items.Count);
            foreach(JsonObject jo in items)
            {
                var item = new Item(jo);
                // Entries whose item data no longer exists are skipped.
                if(item.Data != null)
                    PlayerItems.AddItemsToListWithoutDuplicates(item, res);
            }
            // Each item is spawned as a world object near the trader, randomly spread by up to
            // half a unit on X and Z.
            foreach (var item in res)
                ItemObject.Create(item,
                    ViewObjectWorldPosition + this.Map.MapSize.CeilXZ() + Vector3.one.RandomXZ(-.5f, .5f));
        }

        // Players at or above the unlock level get the trader repaired without repairing it.
        if (Player.level >= GetUnlockLevel())
            IsRepaired = true;
    }
}
