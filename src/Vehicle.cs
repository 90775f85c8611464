using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Travels its path from node to node; it is available at the path's last node.
/// </summary>
public class Vehicle : MonoBehaviour
{
    /// <summary>
    /// Units per second; degrees it leans while tilted and rocks by while wiggling.
    /// </summary>
    public float speed = 5f, tiltAngle = 10f, wiggleAngle = 2f;
    [SerializeField]
    protected BezierPath path;
    protected Collider MyCollider;

    public event Action onReturn;

    public bool available { get; set; }

    public virtual bool unlocked
    {
        get { return true; }
    }

    private Transform[] route;
    private bool tilt, wiggle;

    protected virtual void Awake()
    {
        MyCollider = GetComponent<Collider>();
    }

    /// <summary>
    /// Starts the route.
    /// </summary>
    protected virtual void Start()
    {
        Summon();
    }

    protected virtual void OnDisable()
    {
    }

    private void Update()
    {
        if (wiggle)
            transform.Rotate(0, 0, wiggleAngle * Mathf.Sin(Time.time * 2f) * Time.deltaTime);
    }

    /// <summary>
    /// Travels the nodes after the first, from where it is.
    /// </summary>
    protected void Set(Transform[] nodes)
    {
        route = nodes;
        StopCoroutine("StartPathRoutine");
        StartCoroutine("StartPathRoutine");
    }

    private IEnumerator StartPathRoutine()
    {
        PathBegin();
        for (int i = 1; i < route.Length; i++)
            while (transform.position != route[i].position)
            {
                transform.rotation = Quaternion.LookRotation(route[i].position - transform.position) * Quaternion.Euler(0, 0, tilt ? tiltAngle : 0);
                transform.position = Vector3.MoveTowards(transform.position, route[i].position, speed * Time.deltaTime);
                yield return null;
            }
        transform.rotation = Quaternion.LookRotation(route[route.Length - 1].position - route[route.Length - 2].position);
        PathDone();
    }

    /// <summary>
    /// Off along the path, back to its first node.
    /// </summary>
    public void Send()
    {
        Set(path.reverseNodes);
    }

    /// <summary>
    /// Back along the path to its end.
    /// </summary>
    public void Summon()
    {
        Set(path.nodes);
    }

    protected virtual void PathBegin()
    {
        available = false;
    }

    /// <summary>
    /// It stopped: available and returned only within 0.5 of the path's last node.
    /// </summary>
    protected virtual void PathDone()
    {
        available = (path[path.count - 1] - transform.position).magnitude < 0.5f;
        if (available)
            OnReturn();
    }

    public virtual void OnReturn()
    {
        onReturn.Execute();
    }

    protected void ToggleTilt(bool on)
    {
        tilt = on;
    }

    protected void ToggleWiggle(bool on)
    {
        wiggle = on;
    }
}
