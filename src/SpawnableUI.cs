/*
 * UI counterpart of a pooled object: it remembers its SpawnPool and returns itself there.
 */
using UnityEngine;

public class SpawnableUI : MonoBehaviour {

    protected SpawnPool pool;

    protected virtual void OnSpawned(SpawnPool pool)
    {
        this.pool = pool;
    }

    protected virtual void OnDespawned()
    {
    }

    public virtual void Despawn()
    {
        pool.Despawn(transform, pool.transform);
    }
}
