/*
 * Base class for pooled scene objects. It remembers its SpawnPool when spawned, runs a one-shot
 * onDespawn handler, and returns itself to that pool.
 */
using UnityEngine;
using System.Collections;

public class SpawnableProp : MonoBehaviour
{

    public delegate void EventHandler();

    protected SpawnPool pool;
    protected Transform transform;
    protected GameObject gameObject;

    public EventHandler onDespawn;


    protected virtual void Awake()
    {
        // Caches the base transform and gameObject in fields that hide the inherited members, for
        // use by subclasses.
        transform = base.transform;
        gameObject = base.gameObject;
    }

    protected virtual void OnSpawned(SpawnPool pool)
    {
        this.pool = pool;
    }

    protected virtual void OnDespawned()
    {
    }

    public virtual void Despawn()
    {
        if (onDespawn != null)
        {
            onDespawn();
            // Cleared after firing so that a reused instance does not run a handler attached
            // during an earlier spawn.
            onDespawn = null;
        }
        pool.Despawn(transform, pool.transform);
    }
    protected virtual IEnumerator ExpireRoutine()
    {
        // Waits for DurationRoutine, which lasts one frame unless overridden, then despawns.
        yield return StartCoroutine(DurationRoutine());
        Despawn();
    }

    protected virtual IEnumerator DurationRoutine()
    {
        yield return null;
    }
}
