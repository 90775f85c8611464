/*
 * Drives the boat desk's boxes and return countdown from a QuestManagerBoat found on the current
 * player. Refresh rebuilds the boxes; while ReturnTime is set it hides them and shows a countdown
 * updated every second. Load then reveals one box per active quest, 0.5 s apart. OnBoatReturned
 * and OnGotReward call Refresh and then Load in subscription order, so the boxes are initialized
 * before they load.
 */
using System.Collections;
using Mimenia.SDK;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;

public class DeskShipController : MonoBehaviour
{
    [TypeSerialisedFilter(typeof(QuestManagerBasic), false)]
    public TypeSerialized ManagerType;
    public static DeskShipController Instance;

    public Text TimeText;
    QuestManagerBoat QuestManager;
    /// <summary>
    /// Box i shows ActiveQuests[i]; boxes beyond the number of quests get null.
    /// </summary>
    public BoatBoxes[] boatBoxes = new BoatBoxes[3];
    Coroutine timeRoutine;
    Coroutine loadRoutine;

    void Refresh()
    {
        InitBoxes();
        // ReturnTime is compared with Clocks.time, so the countdown runs until the manager sets it
        // back to 0. For example, ReturnTime 1000 at time 940 shows 60 s.
        if (QuestManager.ReturnTime > 0)
        {
            HideBoxes();
            // Stopping the previous coroutine keeps two loops from writing the text at once.
            if (timeRoutine != null) StopCoroutine(timeRoutine);
            timeRoutine = StartCoroutine(SetTime());
        }
        else
        {
            TimeText.text = string.Empty;
        }
    }
    IEnumerator SetTime()
    {
        WaitForSeconds sec = new WaitForSeconds(1f);
        while (QuestManager.ReturnTime > 0)
        {
            TimeText.text = Clocks.SecToTime(QuestManager.ReturnTime - Clocks.time);
            yield return sec;
        }
        TimeText.text = string.Empty;
    }
    private void OnEnable()
    {
        Instance = this;
        QuestManager = (QuestManagerBoat)Player.Current.GetComponent(ManagerType);
        QuestManager.OnBoatReturned += Refresh;
        QuestManager.OnBoatReturned += Load;
        QuestManager.OnBoatSend += Refresh;
        QuestManager.OnGotReward += Refresh;
        QuestManager.OnGotReward += Load;
        QuestManager.onFullLoad += OnFullLoad;
        Refresh();
    }

    void OnFullLoad()
    {
        // The puff is spawned at the desk from the "particles" pool. Every child system, inactive
        // ones included, is played, and the puff is returned to the pool after 4 s.
        var effectsPool = PoolManager.Pools["particles"];
        var effect = effectsPool.Spawn("MegaPuff");
        effect.transform.position = transform.position;
        foreach (var system in effect.GetComponentsInChildren<ParticleSystem>(true))
        {
            system.Play();
        }
        effectsPool.Despawn(effect, 4f);
    }

    /// <summary>
    /// Removes each handler OnEnable added; Instance keeps pointing at this object.
    /// </summary>
    private void OnDisable()
    {
        QuestManager.OnBoatSend -= Refresh;
        QuestManager.OnBoatReturned -= Refresh;
        QuestManager.OnBoatReturned -= Load;
        QuestManager.OnGotReward -= Refresh;
        QuestManager.OnGotReward -= Load;
        QuestManager.onFullLoad -= OnFullLoad;
    }

    public void BoatBoxInit()
    {
        if (!Boat.instance.available)
        {
            // The boat gets its training path before the boxes are built when it is not available.
            Boat.instance.SetTraningPath();
        }
        InitBoxes();
        Load();
    }

    private void Load()
    {
        // Uses the same gates as InitBoxes, the player level and pending bonuses without a
        // complete quest, so hidden boxes are never loaded.
        if (QuestManager.appearLevel > Player.Current.level ||
            (!Player.Current.BoatQuests.HaveCompleteQuest && Player.Current.BoatQuests.BonusList.Count > 0))
        {
            return;
        }
        if (loadRoutine != null) StopCoroutine(loadRoutine);
        loadRoutine = StartCoroutine(LoadBoxes());
    }

    IEnumerator LoadBoxes()
    {
        // max is the smaller of the active quest count and the number of boxes.
        int max = Player.Current.BoatQuests.ActiveQuests.Count > boatBoxes.Length
            ? boatBoxes.Length
            : Player.Current.BoatQuests.ActiveQuests.Count;
        for (int i = 0; i < max; i++)
        {
            boatBoxes[i].Load();
            yield return new WaitForSeconds(0.5f);
        }
    }

    void InitBoxes()
    {
        // Boxes are hidden when the level is too low, or when the desk's current player is not the
        // active one.
        if (QuestManager.appearLevel > Player.Current.level || Player.Current != Player.Active)
        {
            HideBoxes();
            return;
        }
        if (!Player.Current.BoatQuests.HaveCompleteQuest && Player.Current.BoatQuests.BonusList.Count > 0)
        {
            HideBoxes();
            return;
        }

        int quest_count = 0;
        var questListByState = Player.Current.BoatQuests.ActiveQuests;
        foreach (BoatBoxes boatBox in boatBoxes)
        {
            QuestInfo info = quest_count < questListByState.Count ? questListByState[quest_count] : null;
            boatBox.Init(info);
            quest_count++;
        }
    }


    public void HideBoxes()
    {
        foreach (BoatBoxes boatBox in boatBoxes)
        {
            boatBox.Hide();
        }
    }
}
