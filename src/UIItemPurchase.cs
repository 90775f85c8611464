using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A page of UIPageSwitcher that offers items for gems: yes or no closes the switcher, then runs
/// YesCallback or NoCallback.
/// </summary>
public class UIItemPurchase : WindowBase
{
    [SerializeField]
    private Text text;
    [SerializeField]
    private Text priceText;
    [SerializeField]
    private Button yesButton;
    [SerializeField]
    private Button noButton;

    public Payment.EventHandler YesCallback;
    public Payment.EventHandler NoCallback;

    /// <summary>
    /// A purchase offer is open.
    /// </summary>
    public static bool Active
    {
        get
        {
            var ui = UIPageSwitcher.GetPage<UIItemPurchase>();
            return ui && ui.gameObject.activeInHierarchy;
        }
    }

    protected override void Awake()
    {
        yesButton.onClick.AddListener(() => Answer(YesCallback));
        noButton.onClick.AddListener(() => Answer(NoCallback));
    }

    /// <summary>
    /// Shows the text of textKey with the items, and the price in gems.
    /// </summary>
    public void PrepareWindow(string textKey, int gemPrice, ItemData gems, List<Item> items)
    {
        text.text = Language.Get(textKey) + " " + string.Join(", ", items);
        priceText.text = gemPrice + " " + gems.name;
    }

    private void Answer(Payment.EventHandler callback)
    {
        GUIManager.Instance.GetWindow<UIPageSwitcher>().Close();
        callback.Execute();
    }
}
