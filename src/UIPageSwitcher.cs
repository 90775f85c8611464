using Mimenia.SDK.GUI;

/// <summary>
/// A window that shows one of its pages (child windows: the bank, the purchase offer) at a time.
/// </summary>
public class UIPageSwitcher : WindowBase
{
    /// <summary>
    /// The page of type T, or null when the scene has none.
    /// </summary>
    public static T GetPage<T>() where T : WindowBase
    {
        return GUIManager.Instance.GetWindow<T>();
    }

    /// <summary>
    /// Opens the switcher on the page of type T and closes its other open pages.
    /// </summary>
    public static void ShowPage<T>() where T : WindowBase
    {
        var switcher = GUIManager.Instance.GetWindow<UIPageSwitcher>();
        switcher.Open();
        foreach (var page in switcher.GetComponentsInChildren<WindowBase>(true))
            if (page is T)
                page.Open();
            else if (page != switcher && page.gameObject.activeSelf)
                page.Close();
    }
}
