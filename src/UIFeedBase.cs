using System.Collections.Generic;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using UnityEngine;

/// <summary>
/// A window that feeds an entity's jobs: it shows what the entity needs or gives.
/// </summary>
public abstract class UIFeedBase : WindowBase
{
    /// <summary>
    /// What the window shows for its job: the harvest, the recipes or the timers of these jobs.
    /// </summary>
    public struct FeedUIResult
    {
        public Sprite HarvestSprite;
        public List<ItemCraftData> Receipes;
        public ComponentJobQueueData[] ProgressbarTargets;
    }

    /// <summary>
    /// The feed window shown last.
    /// </summary>
    public static UIFeedBase CurrentFeedWindow { get; private set; }

    public override void OnShow()
    {
        CurrentFeedWindow = this;
        base.OnShow();
    }

    public abstract void Init(EntityBase entity);

    protected abstract void SetUIInfo(ref FeedUIResult _info);
}
