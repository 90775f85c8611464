using UnityEngine;

/// <summary>
/// Pops its target in from nothing to its base scale each time it is enabled.
/// </summary>
public class PopOnEnable : MonoBehaviour
{
    /// <summary>
    /// The transform that pops; this object's own when left empty.
    /// </summary>
    public Transform Target;

    /// <summary>
    /// Short enough to end before any animation that starts after the pop reads the scale.
    /// </summary>
    const float PopDuration = 0.1f;

    protected Transform TransformTarget;
    protected Vector3 baseScale;

    protected virtual void Awake()
    {
        TransformTarget = Target != null ? Target : transform;
        baseScale = TransformTarget.localScale;
    }

    protected virtual void OnEnable()
    {
        TweenScaleMulti.Begin(TransformTarget.gameObject, PopDuration, baseScale, Vector3.zero, new Vector3(1.1f, 1.1f, 1.1f), Vector3.one);
    }
}
