using System;
using System.Collections.Generic;
using Mimenia.SDK.Entities;
using UnityEngine;

/// <summary>
/// The camera over the farm.
/// </summary>
public class GameCamera : MonoBehaviour
{
    public static GameCamera instance { get; private set; }
    public Camera camera { get; private set; }

    private void Awake()
    {
        instance = this;
        camera = GetComponent<Camera>();
    }

    /// <summary>
    /// Moves over the position, keeping its height, then calls onDone.
    /// </summary>
    public void Show(Vector3 position, Action onDone)
    {
        transform.position = new Vector3(position.x, transform.position.y, position.z);
        onDone.Execute();
    }

    /// <summary>
    /// Sorts the entities, the nearest to the position first.
    /// </summary>
    public void SortByDistance(List<EntityBase> list, Vector3 position)
    {
        list.Sort((a, b) => Vector3.Distance(a.ViewObjectPosition, position).CompareTo(Vector3.Distance(b.ViewObjectPosition, position)));
    }
}
