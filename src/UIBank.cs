using Mimenia.SDK;
using Mimenia.SDK.GUI;

/// <summary>
/// The bank, a page of UIPageSwitcher: Page is the id of the currency whose offers it shows.
/// </summary>
public class UIBank : WindowBase
{
    public int Page { get; private set; }

    public static void ShowPage(int itemId)
    {
        UIPageSwitcher.ShowPage<UIBank>();
        UIPageSwitcher.GetPage<UIBank>().Page = itemId;
    }

    public static void ShowCoins()
    {
        ShowPage(ItemDatabase.instance.basicCurrencyId);
    }

    public static void ShowGem()
    {
        ShowPage(ItemDatabase.instance.bankCurrencyId);
    }
}
