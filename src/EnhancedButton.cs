using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A button that pops when released.
/// </summary>
public class EnhancedButton : MonoBehaviour, IPointerUpHandler
{
    public virtual void OnPointerUp(PointerEventData eventData)
    {
        TweenScaleMulti.Begin(gameObject, 0.2f, Vector3.one, Vector3.one * 1.2f, Vector3.one);
    }
}
