using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A picture shown while active, as a page indicator's dot.
/// </summary>
public class SpriteToggle : MonoBehaviour
{
    [SerializeField]
    private Image sprite;

    public bool active
    {
        get { return sprite.enabled; }
        set { sprite.enabled = value; }
    }
}
