using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// An item's icon and count that react to a press and a release.
/// </summary>
public class ClickableItemPrefab : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    protected Image image;
    [SerializeField]
    protected Text countText;

    /// <summary>
    /// Shows what the icon stands for.
    /// </summary>
    protected virtual void ShowHint()
    {
    }

    /// <summary>
    /// Pops the icon up and back, to show the press.
    /// </summary>
    protected void MaximazeIcon()
    {
        TweenScaleMulti.Begin(image.gameObject, 0.2f, Vector3.one, Vector3.one * 1.2f, Vector3.one);
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        MaximazeIcon();
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
    }
}
