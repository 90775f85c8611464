using UnityEngine;

/// <summary>
/// This class open window if player tap on widget with it
/// </summary>
public class OnTapWindow : MonoBehaviour {
    [TypeSerialisedFilter(typeof(Mimenia.SDK.GUI.WindowBase), false)]
    public TypeSerialized WindowType;

    //Say if player tap on gameobject, who has this script
    //We should show window
    void OnTap() {
        // Taps are ignored unless the active player is the current one.
        if (!Mimenia.SDK.Player.Active.IsCurrent()) return;
        Mimenia.SDK.GUI.WindowBase win = Mimenia.SDK.GUI.GUIManager.Instance.GetWindow(WindowType);
        // A window type with no window makes the tap do nothing.
        if (win != null) win.Open();
    }
}
