using System;
using Mimenia.SDK.Entities;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Bubbles over objects, each a child of its node named after what it shows. Their timings only
/// animate them: nothing is drawn here.
/// </summary>
public static class Bubbles
{
    /// <summary>
    /// What a bubble shows, a text or an icon, and what a tap on it does.
    /// </summary>
    public class Content
    {
        public string Text;
        public Sprite Icon;
        public Action OnTap;
    }

    public static Content BZzz(float a, float b)
    {
        return new Content { Text = "Zzz" };
    }

    /// <summary>
    /// The item of the ancient's job.
    /// </summary>
    public static Content BAncient(EntityAncient ancient)
    {
        return BDrop(ancient.CurrentJob.Data.icon);
    }

    public static Content BDrop(Sprite icon)
    {
        return new Content { Icon = icon };
    }

    /// <summary>
    /// A bouncing icon; a tap on it does onTap.
    /// </summary>
    public static Content BIconBounded(Sprite icon, Action onTap)
    {
        return new Content { Icon = icon, OnTap = onTap };
    }

    public static BubbleGroup ShowCustom(Transform node, Content content)
    {
        return ShowCustom(node, null, 0f, content);
    }

    /// <summary>
    /// Shows the content over the node, in place of its bubble of that key.
    /// </summary>
    public static BubbleGroup ShowCustom(Transform node, string key, float time, Content content)
    {
        if (key != null)
            Hide(node, b => b.Key == key);
        var bubble = new GameObject(content.Text ?? content.Icon.name).AddComponent<BubbleGroup>();
        bubble.transform.SetParent(node, false);
        bubble.Key = key;
        bubble.Content = content;
        return bubble;
    }

    /// <summary>
    /// Hides the node's bubbles shown without a key.
    /// </summary>
    public static void Hide(Transform node)
    {
        Hide(node, b => b.Key == null);
    }

    public static void HideAll(Transform node, bool immediately)
    {
        Hide(node, b => true);
    }

    /// <summary>
    /// Hides the bubble after time seconds.
    /// </summary>
    public static void Hide(BubbleGroup bubble, float time)
    {
        if (bubble && time > 0f)
            bubble.StartCoroutine(bubble.HideIn(time));
        else if (bubble)
            Object.Destroy(bubble.gameObject);
    }

    /// <summary>
    /// Leaves a bubble with a tap (the ancients' pointer): only its owner hides it, by Hide(bubble, time).
    /// </summary>
    static void Hide(Transform node, Predicate<BubbleGroup> which)
    {
        foreach (var bubble in node.GetComponentsInChildren<BubbleGroup>())
            if (bubble.transform.parent == node && bubble.Content.OnTap == null && which(bubble))
                Hide(bubble, 0f);
    }
}
