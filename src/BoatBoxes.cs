using Mimenia.SDK;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Quests;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A cargo box on the port desk for one boat quest: its text asks for the quest's items, its
/// cargo shows once it is loaded.
/// </summary>
public class BoatBoxes : MonoBehaviour
{
    [SerializeField]
    private Text text;
    [SerializeField]
    private GameObject cargo;
    private QuestInfo quest;

    /// <summary>
    /// Shows the box for the quest; none hides it.
    /// </summary>
    public void Init(QuestInfo quest)
    {
        this.quest = quest;
        gameObject.SetActive(quest != null);
        if (quest == null)
            return;
        text.text = string.Join(", ", quest.Items);
        cargo.SetActive(quest.state == QuestState.Complete);
    }

    /// <summary>
    /// Loads the box when the player holds the quest's items: they are paid and the quest is
    /// complete.
    /// </summary>
    public void Load()
    {
        if (quest == null || quest.state == QuestState.Complete || !quest.ready)
            return;
        Payment.Pay(quest.tasks, StatisticTag.QUEST, () =>
        {
            cargo.SetActive(true);
            Player.Current.BoatQuests.complete(quest);
        }, null, gameObject);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void OnTap()
    {
        Load();
    }
}
