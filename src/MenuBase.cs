using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Mimenia.SDK;

/// <summary>
/// Provide base functionality for GUI menu
/// </summary>

public class MenuBase : GUIElement<MenuBase>, IDeselectHandler
{
    public MenuBase ()  {  }

    public override void Init() {
        // Turning it on then off lets Awake run once, so the menu is set up but starts hidden.
        gameObject.SetActive(true);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Base MonoBehaviour method
    /// In child classes use Awake as base
    /// </summary>
    protected virtual void Awake() {

    }

    /// <summary>
    /// Is menu active
    /// </summary>
    public bool IsOpened {
        get {
            // This uses activeSelf, so a menu under an inactive parent still counts as opened.
            return gameObject.activeSelf;
        } }

    /// <summary>
    /// Open menu
    /// </summary>
    public virtual void Open() {
        MarkOpened();
        gameObject.SetActive(true);
        Mimenia.SDK.GUI.WindowBackground.Show(true, this);
    }

    /// <summary>
    /// Close menu
    /// </summary>
    public virtual void Close() {
        gameObject.SetActive(false);
        Mimenia.SDK.GUI.WindowBackground.Show(false, this);
        MarkClosed();
    }
    public void OnDeselect(BaseEventData eventData)
    {
        Debug.Log("Click!!!");
    }
}
