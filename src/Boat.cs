/*
 * Controls the boat's placement and state for each loaded player, based on the boat-quest appear
 * level and the quest return time. When it starts moving it tilts and plays its particle; when the
 * path ends it becomes available only if it is within half a unit of the last node. The reward box
 * is shown or hidden on path start, on return and when the quests report a reward.
 */
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using UnityEngine;
/// <summary>
/// Контроллер лодки.
/// </summary>
public class Boat : Vehicle
{
    public static Boat instance;

    public BezierPath traningPath;

    private ParticleSystem _particleSystem;
    private bool _isMoving;

    /// <summary>
    /// Находится ли лодка в движении.
    /// </summary>
    public bool IsMoving {
        get { return _isMoving; }
    }

    public GameObject RewardBox;

    public override bool unlocked {
        // Unlocks one level before the appear level: with an appear level of 5, a player at level
        // 4 already has the boat.
        get { return (Player.Current.level >= Player.Current.BoatQuests.appearLevel - 1); }
    }

    protected override void Awake()
    {
        base.Awake();

        instance        = this;
        _particleSystem = GetComponentInChildren<ParticleSystem>();
    }

    protected override void Start()
    {
        Player.OnLoaded += OnLoad;
    }

    private void OnDestroy()
    {
        Player.OnLoaded -= OnLoad;
    }

    protected void OnLoad(Player player, bool first)
    {
        player.BoatQuests.OnGotReward += InitBoxes;
        if (unlocked)
        {
            // When the return time has run out, the boat is placed at the last node and finished
            // at once; otherwise its position is left as it is.
            if (Player.Current.BoatQuests.ReturnTime <= 0)
            {
                transform.position = path[path.nodes.Length - 1];
                transform.rotation = Quaternion.LookRotation(path[path.nodes.Length - 1] - path[path.nodes.Length - 2]);

                PathDone();
            }
        }
        else
        {
            transform.position = path[0];
            transform.rotation = Quaternion.LookRotation(path[0] - path[1]);
            available          = false;
        }
    }

    public void SetTraningPath()
    {
        iTween.Stop(gameObject);
        transform.position = traningPath[0];
        // Faces from the first training node toward the second, the opposite of how the main path
        // start is oriented in the else branch above.
        transform.rotation = Quaternion.LookRotation(traningPath[1] - traningPath[0]);
        Set(traningPath.nodes);
    }

    private void OnEnable()
    {
        ToggleWiggle(true);
    }

    protected override void PathBegin()
    {
        base.PathBegin();

        _isMoving = true;
        ToggleTilt(true);

        _particleSystem.Play();

        InitBoxes();
    }

    protected override void PathDone()
    {
        _isMoving = false;
        ToggleTilt(false);

        _particleSystem.Stop();

        // Distance to the last node decides availability: 0.3 units counts as returned, 0.6 does
        // not.
        available = (path.nodes[path.nodes.Length - 1].transform.position - transform.position).magnitude < 0.5f;

        if (available)
        {
            OnReturn();

            MyCollider.enabled = true;
        }
    }

    public override void OnReturn()
    {
        base.OnReturn();
        InitBoxes();
    }

    private void InitBoxes()
    {
        var quests = Player.Current.BoatQuests;

        // The box shows only when the return time has run out, no quest is complete and at least
        // one bonus is listed.
        RewardBox.SetActive(quests.ReturnTime <= 0 && !quests.HaveCompleteQuest && quests.BonusList.Count > 0);
    }

    private void OnTap()
    {
        if (Player.Current != Player.Active)
        {
            return;
        }

        UISpeedUpPortInterface.Show();
    }
}
