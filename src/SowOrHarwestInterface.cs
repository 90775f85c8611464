using System;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The window that sows fields, starts crafters, harvests and shows the timers of working ones.
/// </summary>
public abstract class SowOrHarwestInterface : UIFeedBase
{
    /// <summary>
    /// A drag is over an entity's object (at each move on it).
    /// </summary>
    public static event Action<EntityView> OnDrag;
    public static event Action OnDragEnd;

    [SerializeField]
    protected GroupLayoutPool getRecieptItems;
    [SerializeField]
    protected float AnimationTime = 0.5f;
    [SerializeField]
    private GameObject panel;
    [SerializeField]
    private Image harvestIcon;
    [SerializeField]
    private GroupLayoutPool timers;

    protected EntityBase target;
    protected EntityBase[] targets;
    protected ComponentJobQueueData targetJob;
    protected ComponentJobQueueData[] targetJobs;
    protected bool isLoading;
    private ComponentJobQueueData[] progress;
    private ItemCraftData sowing;

    /// <summary>
    /// The recipes stand in a column, not a row.
    /// </summary>
    public bool Vertical { get; private set; }

    /// <summary>
    /// Picks the targets (the entity first) and shows its job, or closes with nothing to show.
    /// </summary>
    public override void Init(EntityBase entity)
    {
        target = null;
        targets = null;
        sowing = null;
        HidePanelAndItems();
        SetTargets(entity);
        if (target == null && targets == null)
        {
            Close();
            return;
        }
        targets = targets ?? new[] { target };
        target = targets[0];
        targetJobs = Array.ConvertAll(targets, t => t.GetData<ComponentJobQueueData>());
        targetJob = targetJobs[0];
        var info = new FeedUIResult();
        SetUIInfo(ref info);
        harvestIcon.sprite = info.HarvestSprite;
        harvestIcon.enabled = info.HarvestSprite;
        progress = info.ProgressbarTargets;
        if (info.Receipes != null)
            InitReciept(info.Receipes);
        Update();
    }

    protected abstract void SetTargets(EntityBase _entity);

    protected abstract void InitReciept(List<ItemCraftData> _reciept);

    protected virtual void HidePanelAndItems()
    {
        ShowPanel(false);
        getRecieptItems.Clear();
        timers.Clear();
        progress = null;
    }

    protected void SetAxis(bool vertical)
    {
        Vertical = vertical;
    }

    protected void ShowPanel(bool show)
    {
        panel.SetActive(show);
    }

    /// <summary>
    /// Picks the recipe for the drag; sows it, if unlocked, on a target but a field already sown.
    /// </summary>
    public void Sow(EntityBase entity, ItemCraftData recipe)
    {
        sowing = recipe;
        var jobs = entity.GetData<ComponentJobQueueData>();
        if (recipe.Level > Player.Current.level || Array.IndexOf(targets, entity) < 0 || entity is EntityFarm && jobs.GetJobs().Count > 0)
            return;
        Payment.Pay(recipe, StatisticTag.RECIPE, () => jobs.Add(recipe), null, entity.ViewGameObject);
    }

    /// <summary>
    /// OnDrag; the entity gets the recipe picked or, with none, a target gives its drops.
    /// </summary>
    public void Drag(EntityView view)
    {
        OnDrag.Execute(view);
        if (sowing != null)
            Sow(view.Entity, sowing);
        else if (Array.IndexOf(targets, view.Entity) >= 0)
            view.Entity.GetData<ComponentJobQueueData>().Collect(ProcessMethod.Reject);
    }

    /// <summary>
    /// OnDragEnd, and the window closes.
    /// </summary>
    public void EndDrag()
    {
        OnDragEnd.Execute();
        Close();
    }

    /// <summary>
    /// The timers: each job's item and time left.
    /// </summary>
    private void Update()
    {
        for (int i = 0; progress != null && i < progress.Length; i++)
        {
            var job = progress[i].GetCurrentJob();
            timers.getElement(i).GetComponent<Text>().text = job == null ? "" : job.Data.name + " " + Clocks.SecToTime(job.endingTime - Clocks.time);
        }
    }
}
