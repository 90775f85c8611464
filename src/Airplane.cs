/*
 * Moves the plane along its path and switches its effects on and off as the trip starts and ends:
 * trail, tilt, wiggle, propellers and a water particle. It starts moving only from TryCall or on
 * player load, and only once the current player's level reaches the board-quest appear level.
 * Propeller spin is eased by a float tweener that is created on first use: a looping coroutine
 * rotates each propeller by the speed lerped from zero by the tweener value. While the plane
 * moves, a second coroutine shows the particle only inside a fixed position band, and PathDone
 * stops that coroutine.
 */
using UnityEngine;
using System.Collections;

using Mimenia.SDK;
using Mimenia.SDK.GUI;

public class Airplane : Vehicle
{
    /// <summary>
    /// Assigned in Awake, so it holds whichever Airplane awoke last.
    /// </summary>
    public static Airplane instance;

    [SerializeField]
    protected GameObject trail;
    public ParticleSystem particle;

    [Header("Propeller")]
    [SerializeField]
    private Transform[] propellers;
    [SerializeField]
    private ParticleSystem[] propellersParticles;
    public float propellerSpeed = 900f;
    private FloatLinearTweener propellerSpeedTweener;
    private bool propellerRoutineDone = true;
    /// <summary>
    /// Kept so PathDone can stop the particle check loop it started in PathBegin.
    /// </summary>
    private Coroutine checkParticleRoutine;

    private IEnumerator CheckParticleActive()
    {
        // Skips one frame before the first check, so the particle PathBegin just turned on stays
        // visible for that frame.
        yield return null;
        while (true)
        {
            // The band is z strictly between 28 and 37 with y below 2.5: for example z 30, y 1
            // shows the particle, while z 40 or y 3 hides it.
            var b = transform.position.z > 28 && transform.position.z < 37 && transform.position.y < 2.5f;
            // Calls SetActive only when the state changes, not on every frame.
            if (particle.gameObject.activeSelf != b)
                particle.gameObject.SetActive(b);
            yield return null;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        instance = this;
    }

    protected override void Start()
    {
        // Does not call base.Start, so the path begins only from TryCall or OnLoad once the level
        // check passes.
        Player.OnLoaded += OnLoad;
    }

    private void OnDestroy()
    {
        Player.OnLoaded -= OnLoad;
    }

    private void OnLoad(Player _player)
    {
        // Uses an equality test, so with an appear level of 5 only a player at exactly level 5
        // restarts the plane from this handler.
        if (_player.level == Player.Current.BoardQuests.appearLevel)
        {
            OnLoad(_player, false);
        }
    }

    public void MoveToStartPosition()
    {
        // Stops the string-started path coroutine, then puts the plane on the first node facing
        // from the second node toward the first.
        base.StopCoroutine("StartPathRoutine");

        transform.position = path[0];
        transform.rotation = Quaternion.LookRotation(path[0] - path[1]);
        available          = false;

        // Calls the base PathBegin directly, so tilt and the particle check loop are not started
        // here, unlike the override.
        base.PathBegin();
        trail.SetActive(true);
        TogglePropeller(true);
        ToggleWiggle(false);
    }

    public void MoveToEndPosition()
    {
        base.StopCoroutine("StartPathRoutine");

        // Needs at least two nodes; the plane faces along the last segment, from the
        // second-to-last node to the last.
        transform.position = path[path.nodes.Length - 1];
        transform.rotation = Quaternion.LookRotation(path[path.nodes.Length - 1] - path[path.nodes.Length - 2]);
        available          = true;
        // The plane is marked available before PathDone runs, so it can be tapped as soon as it
        // reaches the end.
        PathDone();
    }

    public void TryCall()
    {
        transform.position = path[0];
        transform.rotation = Quaternion.LookRotation(path[0] - path[1]);
        available          = false;
        if (Player.Current.level >= Player.Current.BoardQuests.appearLevel)
        {
            base.Start();
        }
    }

    /// <summary>
    /// The player argument is ignored; the level check reads Player.Current.
    /// </summary>
    protected void OnLoad(Player player, bool first)
    {
        transform.position = path[0];
        transform.rotation = Quaternion.LookRotation(path[0] - path[1]);
        available          = false;

        if (Player.Current.level >= Player.Current.BoardQuests.appearLevel)
        {
            base.Start();
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        propellerRoutineDone = true;
    }

    protected override void PathBegin()
    {
        base.PathBegin();
        ToggleTilt(true);
        trail.SetActive(true);
        TogglePropeller(true);
        ToggleWiggle(false);
        particle.gameObject.SetActive(true);
        checkParticleRoutine = StartCoroutine(this.CheckParticleActive());
    }

    protected override void PathDone()
    {
        ToggleTilt(false);
        trail.SetActive(false);
        TogglePropeller(false);
        ToggleWiggle(true);
        // The handle can be null when PathDone is reached through MoveToEndPosition without a
        // prior PathBegin.
        if (checkParticleRoutine != null)
        {
            StopCoroutine(checkParticleRoutine);
            checkParticleRoutine = null;
        }
        particle.gameObject.SetActive(false);

        base.PathDone();
    }

    private void OnTap()
    {
        // A tap is ignored while the plane is away or when the active player is not the current
        // one.
        if (!available || !Player.Active.IsCurrent())
        {
            return;
        }

        GUIManager.Instance.OpenWindow<UIOrdersInterface>();
    }

    private void SetupTweener()
    {
        propellerSpeedTweener = base.gameObject.AddComponent<FloatLinearTweener>();
        propellerSpeedTweener.Set(0, 0, 1f, 1f, 1f, null,
                                  delegate(bool direction)
                                  {
                                      // The spin coroutine stops only when the tweener callback
                                      // reports a false direction, so after PlayReverse the
                                      // propellers can slow down before they stop.
                                      if (!direction)
                                      {
                                          base.StopCoroutine("PropellerRoutine");
                                      }
                                  });
    }

    private void TogglePropeller(bool active)
    {
        if (propellerSpeedTweener == null)
        {
            SetupTweener();
        }

        // Only the first two entries are used, so the array must hold at least two particle
        // systems.
        propellersParticles[0].gameObject.SetActive(active);
        propellersParticles[1].gameObject.SetActive(active);
        if (active)
        {
            propellersParticles[0].Play();
            propellersParticles[1].Play();
            // Stopping before starting keeps a single spin loop running when the propellers are
            // switched on twice.
            StopCoroutine("PropellerRoutine");
            StartCoroutine("PropellerRoutine");
            propellerSpeedTweener.PlayForward();
        }
        else
        {
            propellersParticles[0].Stop();
            propellersParticles[1].Stop();
            propellerSpeedTweener.PlayReverse();
            propellerRoutineDone = true;
        }
    }

    private IEnumerator PropellerRoutine()
    {
        propellerRoutineDone = false;
        // A single non-generic enumerator is reused and rewound with Reset at the end of each
        // frame.
        var enumerator = propellers.GetEnumerator();

        while (true)
        {
            // Each frame rotates every propeller about local z by deltaTime times the lerped
            // speed: tween value 0.5, speed 900 and deltaTime 0.02 give 9 degrees.
            while (enumerator.MoveNext())
            {
                (enumerator.Current as Transform).Rotate(0, 0,
                                                         Time.deltaTime *
                                                         Mathf.Lerp(0, propellerSpeed, propellerSpeedTweener.value));
            }

            enumerator.Reset();
            yield return null;
        }
    }
}
