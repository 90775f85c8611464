/*
 * Fires the Animator's "switch" trigger at jittered intervals and passes a fresh random value in
 * its "random" float parameter each time.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Animator))]
public class RandomAnimator : MonoBehaviour
{
	Animator animator;

    [SerializeField]
    float triggerInterval = 2.0f;

    /// <summary>
    /// The setter clamps values below 2 seconds up to 2.
    /// </summary>
    public float TriggerInterval
    {
        get
        {
            return triggerInterval;
        }
        set
        {
            triggerInterval = value < 2.0f ? 2.0f : value;
        }
    }

	void Awake ()
	{
		animator = GetComponent<Animator>();
	}

	void OnEnable ()
	{
		StartCoroutine(switcher());
	}

	IEnumerator switcher ()
	{
		// The first wait is 1 to 2 intervals, so instances started together drift apart. Later
		// waits are 0.85 to 1.15 intervals.
		yield return new WaitForSeconds(triggerInterval * (1 + Random.value));
		while (true)
		{
			animator.SetFloat("random", Random.value);
			animator.SetTrigger("switch");
            yield return new WaitForSeconds(triggerInterval * (0.85f + 0.3f * Random.value));
		}
	}
}
