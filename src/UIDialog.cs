using System;
using System.Collections.Generic;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A dialog with a title and parts; its confirm button closes it and runs the ButtonConfirm's
/// action.
/// </summary>
public class UIDialog : WindowBase
{
    [SerializeField]
    private Text title;
    [SerializeField]
    private Button confirmButton;

    public object[] Parts { get; private set; }

    public static void Show(string title, params object[] parts)
    {
        var dialog = GUIManager.Instance.GetWindow<UIDialog>();
        dialog.title.text = title;
        dialog.Parts = parts;
        dialog.Open();
    }

    protected override void Awake()
    {
        confirmButton.onClick.AddListener(Confirm);
    }

    private void Confirm()
    {
        Close();
        foreach (var part in Parts)
            if (part is ButtonConfirm)
                ((ButtonConfirm)part).onConfirm();
    }

    /// <summary>
    /// A storage's fill: current of size, and the room an upgrade adds.
    /// </summary>
    public class StorageProgressbar
    {
        public readonly int current, size, delta;
        public readonly Sprite icon;

        public StorageProgressbar(int current, int size, int delta, Sprite icon)
        {
            this.current = current;
            this.size = size;
            this.delta = delta;
            this.icon = icon;
        }
    }

    /// <summary>
    /// A price to pay, with its text.
    /// </summary>
    public class ItemListBuy
    {
        public readonly List<Item> items;
        public readonly string text;

        public ItemListBuy(List<Item> items, string text)
        {
            this.items = items;
            this.text = text;
        }
    }

    /// <summary>
    /// An offer of the item for watching a video.
    /// </summary>
    public class VideoButton
    {
        public readonly Item item;

        public VideoButton(Item item)
        {
            this.item = item;
        }
    }

    public class ButtonConfirm
    {
        public readonly Action onConfirm;

        public ButtonConfirm(Action onConfirm)
        {
            this.onConfirm = onConfirm;
        }
    }
}
