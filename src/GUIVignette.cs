/*
 * Fades a UI image in and out by tweening its alpha, and keeps a static instance so other code can
 * call Show and Hide. Awake stores the image's starting alpha as the visible level and hooks the
 * tweener's output into the image color. Each show or hide restarts the tween from its current
 * value toward that level or zero. A hide disables the image once the tween finishes.
 */
using UnityEngine;

// This class manages screen vignette visibility  using tweening animation
public class GUIVignette : MonoBehaviour
{
    public UnityEngine.UI.Image Image;
    public FloatLinearTweener Alpha;

    public static GUIVignette Main = null;

    private float visibleAlpha = 0;

    void Awake() {
        // Only the first instance to wake becomes Main, so the static calls ignore any later ones.
        if (Main == null)
            Main = this;
        // This is read before the alpha may be zeroed, so a disabled image still fades in to its
        // authored alpha.
        visibleAlpha = Image.color.a;
        if (!Image.enabled) {
            Color hideColor = Image.color;
            hideColor.a = 0;
            Image.color = hideColor;
        }
        Alpha.from = Image.color.a;
        Alpha.onApplyValue += (float _value) => {
            Color c = Image.color;
            c.a = _value;
            Image.color = c;
        };
    }

    public static void Show(float _speed = 1) {

        if (Main != null) {
            Main.DoShow(_speed);
        }
    }
    public static void Hide(float _speed = 1) {
        if (Main != null) {
            Main.DoHide(_speed);
        }
    }

    public void DoShow(float _speed = 1) {
        Image.enabled = true;

        Alpha.from = Alpha.value;
        Alpha.to = visibleAlpha;
        // Clearing the handler stops an unfinished hide from disabling the image after this show
        // starts.
        Alpha.onFinished = null;
        Alpha.forwardSpeed = _speed;
        Alpha.reverseSpeed = _speed;
        Alpha.ResetToBeginning();
        Alpha.PlayForward();
    }

    public void DoHide(float _speed = 1) {
        // An image that is already disabled is treated as hidden, so there is nothing to fade.
        if (!Image.enabled) {
            return;
        }
        Image.enabled = true;

        Alpha.from = Alpha.value;
        Alpha.to = 0;
        Alpha.forwardSpeed = _speed;
        Alpha.reverseSpeed = _speed;
        Alpha.onFinished += (bool _direction) => { Image.enabled = false; };
        Alpha.ResetToBeginning();
        Alpha.PlayForward();
    }

    void Reset() {
        Image = GetComponent<UnityEngine.UI.Image>() ?? gameObject.AddComponent<UnityEngine.UI.Image>();
        Alpha = GetComponent<FloatLinearTweener>() ?? gameObject.AddComponent<FloatLinearTweener>();
    }
    
}
