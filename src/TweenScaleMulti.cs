using UnityEngine;

/// <summary>
/// Scales its object through a chain of keys over a duration, each key relative to a base scale.
/// It stays enabled while it runs and disables itself at the end, so callers can poll it.
/// </summary>
public class TweenScaleMulti : MonoBehaviour
{
    public float duration;
    public Vector3 baseScale = Vector3.one;
    public Vector3[] keys;

    float elapsed;

    /// <summary>
    /// Starts (or restarts) the tween on the object, reusing its tween component if it has one.
    /// </summary>
    public static TweenScaleMulti Begin(GameObject go, float duration, Vector3 baseScale, params Vector3[] keys)
    {
        TweenScaleMulti tween = go.GetComponent<TweenScaleMulti>();
        if (tween == null)
        {
            tween = go.AddComponent<TweenScaleMulti>();
        }
        tween.duration = duration;
        tween.baseScale = baseScale;
        tween.keys = keys;
        tween.elapsed = 0;
        tween.enabled = true;
        tween.Apply(0);
        return tween;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float factor = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
        Apply(factor);
        if (factor >= 1)
        {
            enabled = false;
        }
    }

    void Apply(float factor)
    {
        if (keys == null || keys.Length == 0)
        {
            return;
        }
        float position = factor * (keys.Length - 1);
        int index = Mathf.Min(Mathf.FloorToInt(position), keys.Length - 1);
        Vector3 key = index + 1 < keys.Length ? Vector3.Lerp(keys[index], keys[index + 1], position - index) : keys[index];
        transform.localScale = Vector3.Scale(baseScale, key);
    }
}
