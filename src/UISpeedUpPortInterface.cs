/*
 * A port window for the boat quests. Open chooses between a level hint, a waiting message, giving
 * out the bonus or offering a skip, and showing the window itself. When shown it lists the bonus
 * items of the next order and turns the timer on, and the extend button pays bank currency to
 * speed the boat up. The quest manager is taken from the current player in Awake.
 */
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;

public class UISpeedUpPortInterface : WindowBase {
    [SerializeField]
    protected Button closeButton;
    [SerializeField]
    protected Button extendButton;

    [SerializeField]
    protected GroupLayoutPool nextOrders;

    [SerializeField]
    protected UIQuestTimer timer;

    Mimenia.SDK.Quests.QuestManagerBoat _questManager;

    string localeKey = "boat_comes";

    protected override void Awake () {
        base.Awake ();
        _questManager = Mimenia.SDK.Player.Current.BoatQuests;
    }

    void CloseWindow () {
        Close ();
    }

    void SpeedUp () {
        // The price comes from the time left until ReturnTime; nothing is paid when it is 0 or
        // less.
        int price = GamePricing.SpeedUpPrice (Player.Current.BoatQuests.ReturnTime - Clocks.time);
        if (price > 0)
            Payment.Pay (new Item (ItemDatabase.instance.bankCurrencyId, price), StatisticTag.SPEED_UP_BOAT, () => {
                _questManager.SummonBoat (true);
            }, null, Player.Current.BoatQuests.gameObject);
        Close ();
    }

    public override void OnShow () {
        // Listeners are added on each show and all removed in OnHide, so reopening does not double
        // them.
        closeButton.onClick.AddListener (CloseWindow);
        extendButton.onClick.AddListener (SpeedUp);
    }

    public override void OnHide () {
        closeButton.onClick.RemoveAllListeners ();
        extendButton.onClick.RemoveAllListeners ();
    }

    void SetNextOrder () {
        nextOrders.Clear ();
        var bonusItems = _questManager.BonusList;
        int i = 0;
        foreach (var item in bonusItems) {
            // After Clear, pool cells are taken by index, one per bonus item, in list order.
            var itemPrefab = nextOrders.getElement (i).GetComponent<ItemPrefab> ();
            itemPrefab.Init (item.id);
            i++;
        }
    }

    public override void Open () {
        int appearLevel = _questManager.appearLevel;
        // The checks run in order: too low a level shows the required level as floating text, no
        // time left without a boat shows the boat_comes text, and a boat present gives the bonus;
        // only in the last case does the window open.
        if (Player.Current.level < appearLevel) {
            SoaringText.instance.Init (appearLevel, 1);
        } else if (_questManager.ReturnTime <= 0 && !Boat.instance.available) {
            SoaringText.instance.Init (Language.Get (localeKey));
        } else if (Boat.instance.available) {
            // UISkipBoat is shown only when GiveBonus returns false and skipping is allowed.
            if (!_questManager.GiveBonus () && _questManager.CanSkip)
                UISkipBoat.Show ();
        } else {
            base.Open ();
            SetNextOrder ();
            timer.Active = true;
        }
    }

    public static void Show () {
        GUIManager.Instance.GetWindow<UISpeedUpPortInterface> ().Open ();
    }
}
