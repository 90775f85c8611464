/*
 * A component that, each time it is enabled, restores its target's resting position and scale and
 * then starts an endless jump loop. The static JumpAnimation can run any transform. Each cycle
 * waits a random delay, squashes, follows a sine arc up and back, squashes again on landing, and
 * then pauses for a random time; the non-looped form runs a single cycle.
 */
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class AnimJumping : PopOnEnable
{
    public float JumpHeight = 0.8f;
    public bool JumpInLocalSpace = true;

    /// <summary>
    /// Recorded in Awake, before any jump has moved the target, so OnEnable always returns it to
    /// the true rest position.
    /// </summary>
    Vector3 basePosition;

    protected override void Awake()
    {
        base.Awake();
        basePosition = TransformTarget.localPosition;
    }

    protected override void OnEnable()
    {
        // A jump cut short by a disable left the target raised and squashed.
        TransformTarget.localPosition = basePosition;
        TransformTarget.localScale = baseScale;
        base.OnEnable();
        StartCoroutine(JumpAnimation(TransformTarget, (JumpInLocalSpace ? TransformTarget.up : Vector3.up)* JumpHeight, true));
    }
    public static IEnumerator JumpAnimation(Transform _obj, float _height, bool _isLooped = true)
    {
        return JumpAnimation(_obj, Vector3.up*_height, _isLooped);
    }
    public static IEnumerator JumpAnimation(Transform _obj, Vector3 _jumpOffset, bool _isLooped = true)
    {
        yield return new WaitForSeconds(Random.Range(0.1f, 2f));

        // Captured when the coroutine starts; every squash is scaled against this value rather
        // than the scale from the field.
        Vector3 baseScale = _obj.localScale;
        do
        {
            TweenScaleMulti twn = TweenScaleMulti.Begin(_obj.gameObject, 0.15f, baseScale, Vector3.one, new Vector3(1.05f, 0.95f, 1.05f));
            while (twn.enabled)
            {
                yield return null;
            }
            TweenScaleMulti.Begin(_obj.gameObject, 0.3f, baseScale, new Vector3(1.05f, 0.95f, 1.05f), new Vector3(0.9f, 1.15f, 0.9f), new Vector3(0.95f, 1.1f, 0.95f));

            float time = 0;
            Vector3 pos = _obj.localPosition;
            while (time <= 1f)
            {
                _obj.localPosition = pos + _jumpOffset * Mathf.Sin(time * Mathf.PI);
                // Time advances 1.5 per second, so one arc takes about 0.67 s and reaches its full
                // offset at time 0.5, about 0.33 s in.
                time += Time.deltaTime * 1.5f;
                yield return null;
            }
            // Setting the position exactly removes the small error left when the last frame's time
            // runs past 1.
            _obj.localPosition = pos;
            twn = TweenScaleMulti.Begin(_obj.gameObject, 0.6f, baseScale, new Vector3(1.05f, 0.95f, 1.05f), new Vector3(1.09f, 0.88f, 1.09f), new Vector3(0.98f, 1.05f, 0.98f), Vector3.one);
            while (twn.enabled)
            {
                yield return null;
            }

            if (_isLooped)
            {
                yield return new WaitForSeconds(Random.Range(1f, 4f));
            }
        } while (_isLooped);
    }
}
