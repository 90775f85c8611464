/*
 * Pooled prop with a particle effect that stays spawned while its particles live and can be pinned
 * to a target each frame. Despawning clears the particles and target and drops the alive flag,
 * which the follow loop checks.
 */
using System.Collections;
using UnityEngine;

public class SpawnableShuriken : SpawnableProp
{
    #region Members

    public ParticleSystem particleSystem { get; protected set; }

    protected bool alive;

    protected Transform target;

    [SerializeField] protected bool constrainSpecificRotation;
    [SerializeField] protected Vector3 targetRotationEulers;
    protected Quaternion targetRotation;

    #endregion

    protected override void Awake ()
    {
        base.Awake();

        // Prefers a ParticleSystem on this object, otherwise takes the first child's.
        this.particleSystem = GetComponent<ParticleSystem>() ? GetComponent<ParticleSystem>() : this.transform.GetChild(0).GetComponent<ParticleSystem>();

        this.targetRotation = Quaternion.Euler(this.targetRotationEulers);
    }

    protected override void OnSpawned (SpawnPool spawnPool)
    {
        base.OnSpawned(spawnPool);

        this.alive = true;
        StartCoroutine(ExpireRoutine());
    }

    protected override void OnDespawned ()
    {
        base.OnDespawned();

        if (this.particleSystem)
            this.particleSystem.Clear(true);

        this.alive = false;
        this.target = null;
    }

    public void SetTarget (Transform target)
    {
        this.target = target;
            
        StartCoroutine(FollowTarget());
    }

    protected virtual IEnumerator FollowTarget ()
    {
        // Follows until despawned, or until the target is destroyed or inactive, then despawns
        // itself.
        while (this.alive && this.target && this.target.gameObject.activeInHierarchy)
        {
            this.transform.position = this.target.position;
            // A fixed rotation, built once in Awake, can replace the target's.
            this.transform.rotation = this.constrainSpecificRotation ? this.targetRotation : this.target.rotation;

            yield return null;
        }

        Despawn();
    }

    protected override IEnumerator DurationRoutine ()
    {
        // Polls every half second, counting child systems, so it ends only once all particles are
        // gone.
        while (this.particleSystem.IsAlive(true))
            yield return new WaitForSeconds(0.5f);
    }
}
