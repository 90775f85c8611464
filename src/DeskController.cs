/*
 * Shows one icon per renderer slot for the quests of a QuestManagerBasic, found on the current
 * player by the serialized component type. It subscribes on enable, unsubscribes on disable, and
 * redraws whenever the manager updates or any item changes.
 */
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tools;
using UnityEngine;

public class DeskController : MonoBehaviour
{
    [TypeSerialisedFilter(typeof(QuestManagerBasic), false)]
    public TypeSerialized ManagerType;

    public Sprite IconActive;
    public Sprite IconReady;
    public Sprite IconComplete;

    public SpriteRenderer[] Icons;

    QuestManagerBasic QuestManager;

    private void Refresh()
    {
        for (int i = 0; i < Icons.Length; i++)
        {
            QuestInfo q = QuestManager.ActiveQuests.Get(i);
            // Slot i gets a sprite only when quests are not hidden and the quest exists, is Active
            // or Complete, has tasks, and has reached its start time. Otherwise the slot is
            // cleared.
            if (!QuestManager.hideQuests && q != null && (q.state == QuestState.Active || q.state == QuestState.Complete) && q.tasks.Count > 0 && q.time <= Clocks.time)
            {
                if (q.state == QuestState.Complete)
                    Icons[i].sprite = IconComplete;
                else
                    Icons[i].sprite = q.ready ? IconReady : IconActive;
            }
            else
            {
                Icons[i].sprite = null;
            }
        }
    }

    private void OnEnable()
    {
        // The manager is looked up again on each enable, so the desk follows whichever player is
        // current at that moment.
        QuestManager = (QuestManagerBasic)Player.Current.GetComponent(ManagerType);
        QuestManager.OnUpdate += Refresh;
        QuestManager.Player.Items.ItemsUpdatedEvent += OnItems;
        Refresh();
    }

    private void OnDisable()
    {
        QuestManager.OnUpdate -= Refresh;
        QuestManager.Player.Items.ItemsUpdatedEvent -= OnItems;
    }
    /// <summary>
    /// Any item change triggers a redraw, because the `ready` flag is read again in Refresh.
    /// </summary>
    private void OnItems(int _pId, int _pCount, StatisticTag pStatisticTag)
    {
        Refresh();
    }
}
