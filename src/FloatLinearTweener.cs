using System;
using UnityEngine;

/// <summary>
/// Runs a value linearly from <see cref="from"/> to <see cref="to"/> and back, at speeds given in
/// whole runs per second.
/// </summary>
public class FloatLinearTweener : MonoBehaviour
{
    public float from;
    public float to = 1;
    public float forwardSpeed = 1;
    public float reverseSpeed = 1;

    /// <summary>
    /// Called with each new value.
    /// </summary>
    public Action<float> onApplyValue;

    /// <summary>
    /// Called at the end of a run: true after PlayForward, false after PlayReverse.
    /// </summary>
    public Action<bool> onFinished;

    float factor;
    int direction;

    public float value
    {
        get { return Mathf.Lerp(from, to, factor); }
    }

    public void Set(float value, float from, float to, float forwardSpeed, float reverseSpeed, Action<float> onApplyValue, Action<bool> onFinished)
    {
        this.from = from;
        this.to = to;
        this.forwardSpeed = forwardSpeed;
        this.reverseSpeed = reverseSpeed;
        this.onApplyValue = onApplyValue;
        this.onFinished = onFinished;
        factor = from == to ? 0 : Mathf.Clamp01(Mathf.InverseLerp(from, to, value));
    }

    public void ResetToBeginning()
    {
        factor = 0;
    }

    public void PlayForward()
    {
        direction = 1;
    }

    public void PlayReverse()
    {
        direction = -1;
    }

    void Update()
    {
        if (direction == 0)
        {
            return;
        }
        factor = Mathf.Clamp01(factor + direction * (direction > 0 ? forwardSpeed : reverseSpeed) * Time.deltaTime);
        if (onApplyValue != null)
        {
            onApplyValue(value);
        }
        if (factor == (direction > 0 ? 1 : 0))
        {
            bool forward = direction > 0;
            direction = 0;
            if (onFinished != null)
            {
                onFinished(forward);
            }
        }
    }
}
