using Mimenia.SDK.Items;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StorageProgressBar : MonoBehaviour {

    [SerializeField]
    private Text count;

    [SerializeField]
    private Transform arrow;

    public float min;
    public float max;

    private float mProgress;
    private float progressWidth;

    private void Awake () {
        progressWidth = max - min;
    }

    public void calcProgress (int current, int capacity) {

        // The ratio here goes through Mathf.Clamp(0, ratio, 1), while the property setter itself
        // clamps to 0..1 as well.
        progress = Mathf.Clamp (0, (float) current / capacity, 1);

        if (count != null) {
            count.text = string.Concat (current, '/', capacity);
        }
    }

    public IEnumerator CalcCorotuineProgress (int current, int capacity) {
        if (count != null) {
            count.text = string.Concat (current, '/', capacity);
        }

        // Each step is a tenth of one unit of capacity but at least a hundredth of the bar, so a
        // full bar takes at most 100 steps of 0.01 seconds each. This local max hides the field
        // of the same name.
        float max = Mathf.Clamp ((float) current / capacity, 0, 1), step = 1f / Mathf.Min (10 * capacity, 100);
        if (progress > max) {
            while (progress > max) {
                progress -= step;
                yield return new WaitForSeconds (0.01f);
            }
            yield return null;
        } else {
            while (progress < max) {
                progress += step;
                yield return new WaitForSeconds (0.01f);
            }
            yield return null;
        }
        // The last step may pass the value; the bar ends on it.
        progress = max;
    }

    public float progress {
        get {
            return mProgress;
        }
        set {
            // Lets the setter work before Awake has run. A min equal to max leaves the width at 0.
            if (progressWidth == 0) {
                Awake ();
            }
            mProgress = value > 1 ? 1 : value < 0 ? 0 : value;
            if (arrow != null)
                arrow.localPosition = new Vector3 (mProgress * progressWidth + min, arrow.localPosition.y);
        }
    }
}
