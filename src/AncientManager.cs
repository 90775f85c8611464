using UnityEngine;

/// <summary>
/// The creatures wandering the farm: its active children.
/// </summary>
public class AncientManager : MonoBehaviour
{
    public static AncientManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// A random wandering creature, or null when none is out.
    /// </summary>
    public GameObject RandomMob()
    {
        var mobs = System.Array.FindAll(GetComponentsInChildren<Transform>(), t => t.parent == transform);
        return this && mobs.Length > 0 ? mobs[Random.Range(0, mobs.Length)].gameObject : null;
    }
}
