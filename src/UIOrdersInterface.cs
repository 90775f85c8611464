/*
 * A window that lists started board orders from a pool of elements, rebuilt whenever the board
 * quests change while it is shown. Each element's button pays the quest's tasks and completes the
 * quest when the payment succeeds.
 */
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The board orders that have started, each with its items, its reward and a button that pays
/// the items and completes it.
/// </summary>
public class UIOrdersInterface : WindowBase
{
    [SerializeField]
    private GroupLayoutPool orders;
    [SerializeField]
    private Button closeButton;

    public override void OnShow()
    {
        // Listeners added on show are removed on hide; without that pairing, Refresh would keep
        // running on a hidden window.
        closeButton.onClick.AddListener(Close);
        Player.Current.BoardQuests.OnUpdate += Refresh;
        Refresh();
    }

    public override void OnHide()
    {
        closeButton.onClick.RemoveAllListeners();
        Player.Current.BoardQuests.OnUpdate -= Refresh;
    }

    private void Refresh()
    {
        var quests = Player.Current.BoardQuests;
        // Elements are reused by index from the pool after clearing, counting only the orders
        // shown.
        orders.Clear();
        int i = 0;
        foreach (var quest in quests.ActiveQuests)
        {
            // Skips quests not Active and those whose start time is still ahead of the clock.
            if (quest.state != QuestState.Active || quest.time > Clocks.time)
                continue;
            var order = orders.getElement(i++);
            order.GetComponentInChildren<Text>().text = string.Join(", ", quest.Items) + " > " + string.Join(", ", quest.reward);
            var button = order.GetComponentInChildren<Button>();
            // A reused element may still hold an earlier order's handler, which would otherwise
            // run as well.
            button.onClick.RemoveAllListeners();
            // The lambda captures this iteration's quest; completion runs only through the
            // payment's success callback.
            button.onClick.AddListener(() => Payment.Pay(quest.tasks, StatisticTag.QUEST, () => quests.complete(quest), null, null));
        }
    }
}
