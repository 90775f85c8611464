/*
 * A present box whose body jumps through AnimJumping while its lid, Top, runs its own smaller jump
 * at 0.3 of the height. SetIdle stops every coroutine and restores the pose recorded in Awake,
 * including a visible lid. OpenUp goes back to that pose, squashes the body, and throws a copy of
 * the lid off as an ObjectParticle under gravity while the real lid is hidden.
 */
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class ChristmasTreePresent : AnimJumping
{
    public Transform Top;

    Vector3 bottomStartPosition;
    Vector3 topStartPosition;
    Vector3 shadowStartPosition;
    Vector3 topStartScale;

    protected override void Awake()
    {
        base.Awake();
        bottomStartPosition = TransformTarget.localPosition;
        topStartPosition = Top.localPosition;
        topStartScale = Top.localScale;
    }

    /// <summary>
    /// The lid is re-enabled here so that a box opened earlier shows its lid again the next time it
    /// is enabled or opened.
    /// </summary>
    public void SetIdle()
    {
        StopAllCoroutines();
        TransformTarget.localPosition = bottomStartPosition;
        TransformTarget.localScale = baseScale;
        Top.localPosition = topStartPosition;
        Top.localScale = topStartScale;
        Top.gameObject.SetActive(true);
    }
    protected override void OnEnable()
    {
        // Restores the pose before the base OnEnable starts the body jump, then the lid jump
        // starts.
        SetIdle();
        base.OnEnable();
        StartCoroutine(JumpAnimation(Top, Vector3.up* JumpHeight *0.3f, true));
    }
    public void SetJumping()
    {
        SetIdle();
        StartCoroutine(JumpAnimation(TransformTarget, (JumpInLocalSpace ? TransformTarget.up : Vector3.up) * JumpHeight, true));
        StartCoroutine(JumpAnimation(Top, Vector3.up* JumpHeight *0.3f, true));
    }

    /// <summary>
    /// Returns the Coroutine so the caller can yield on it; it finishes about 0.4 s later, once the
    /// lid has been thrown.
    /// </summary>
    public Coroutine OpenUp()
    {
        SetIdle();
        return StartCoroutine(ROpenUp());
    }

    protected IEnumerator ROpenUp()
    {
        TweenScaleMulti twn = TweenScaleMulti.Begin(TransformTarget.gameObject, 0.4f, baseScale, Vector3.one, new Vector3(1.1f, 0.75f, 1.1f));
        while (twn.enabled)
        {
            yield return null;
        }
        TweenScaleMulti.Begin(TransformTarget.gameObject, 0.1f, baseScale, new Vector3(1.1f, 0.85f, 1.1f), new Vector3(0.95f, 1.1f, 0.95f), Vector3.one);
        // The copy is placed on the lid with an identity local transform and then detached while
        // keeping its world transform, so it starts exactly where the lid is.
        GameObject topCopy = Instantiate(Top.gameObject);
        Transform topTransform = topCopy.transform;
        topTransform.SetParent(Top, false);
        topTransform.localPosition = Vector3.zero;
        topTransform.localScale = Vector3.one;
        topTransform.localRotation = Quaternion.identity;
        topTransform.SetParent(null, true);
        ObjectParticle prt = topCopy.AddComponent<ObjectParticle>();
        prt.UseBounce = true;
        prt.Life = Random.Range(1.3f, 2f);
        prt.AngleSpeed = new Vector3(0f, 0f, Random.Range(-270f,270f));
        prt.Speed = Vector3.up * 6f + Extensions.RandomXZ(new Vector3(2f, 0f, 2f), -1f, 1f);
        prt.Gravity = Vector3.down* 9.81f;

        // The real lid stays hidden until SetIdle runs again.
        Top.gameObject.SetActive(false);
    }
}
