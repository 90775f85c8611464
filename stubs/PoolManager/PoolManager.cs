// Stand-in for the PoolManager pooling plug-in (outside code): a small working replacement. A pool
// spawns copies of its prefabs, reuses despawned copies, and sends OnSpawned(pool) and
// OnDespawned() to the copy, as the plug-in does.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class PoolManager
{
    /// <summary>A SpawnPool adds itself in Awake; EngineHost.Start empties it.</summary>
    public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
}

public class SpawnPoolsDict : Dictionary<string, SpawnPool>
{
    /// <summary>A new pool named poolName, on a new GameObject "&lt;poolName&gt;Pool".</summary>
    public SpawnPool Create(string poolName)
    {
        var go = new GameObject(poolName + "Pool");
        go.SetActive(false);
        var pool = go.AddComponent<SpawnPool>();
        pool.poolName = poolName;
        go.SetActive(true);
        return pool;
    }
}

/// <summary>Copies of prefabs: spawned ones live under the pool, despawned ones wait inactive for reuse.</summary>
public class SpawnPool : MonoBehaviour
{
    /// <summary>The name in PoolManager.Pools.</summary>
    public string poolName;

    /// <summary>Prefabs that Spawn(string) finds by name (template objects, usually inactive).</summary>
    public readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();

    private readonly Dictionary<Transform, Transform> m_PrefabOf = new Dictionary<Transform, Transform>();
    private readonly HashSet<Transform> m_Spawned = new HashSet<Transform>();
    private readonly List<Transform> m_Despawned = new List<Transform>();

    private void Awake()
    {
        PoolManager.Pools[poolName] = this;
    }

    /// <summary>Reuses or makes a copy under the pool at the prefab's pose, activates it, sends OnSpawned(this).</summary>
    public Transform Spawn(string prefabName)
    {
        Transform prefab = prefabs[prefabName];
        Transform instance = m_Despawned.Find(t => t && ReferenceEquals(m_PrefabOf[t], prefab));
        if (instance is null)
        {
            instance = Instantiate(prefab, prefab.position, prefab.rotation, transform);
            m_PrefabOf[instance] = prefab;
        }
        else
        {
            m_Despawned.Remove(instance);
            instance.SetParent(transform, true);
            instance.position = prefab.position;
            instance.rotation = prefab.rotation;
        }
        m_Spawned.Add(instance);
        instance.gameObject.SetActive(true);
        instance.gameObject.SendToAll("OnSpawned", this);
        return instance;
    }

    /// <summary>Sends OnDespawned(), deactivates instance and moves it under parent for reuse.</summary>
    public void Despawn(Transform instance, Transform parent)
    {
        if (!m_Spawned.Remove(instance))
        {
            Debug.LogWarning(poolName + ": " + (instance ? instance.name : "null") + " is not spawned by this pool");
            return;
        }
        instance.gameObject.SendToAll("OnDespawned", null);
        instance.gameObject.SetActive(false);
        instance.SetParent(parent, true);
        m_Despawned.Add(instance);
    }

    /// <summary>Despawns instance after that many seconds of game time, if still spawned.</summary>
    public void Despawn(Transform instance, float seconds) => StartCoroutine(DespawnLater(instance, seconds));

    private IEnumerator DespawnLater(Transform instance, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        if (IsSpawned(instance))
        {
            Despawn(instance, transform);
        }
    }

    public bool IsSpawned(Transform instance) => m_Spawned.Contains(instance);
}
