/*
 * The view wires one ancient entity to its present boxes, animator, particle effects and bubbles.
 * When the ancient reports a reward, UpdateReward starts ShowBoxes. During a collect,
 * PrepareToCollect makes the player's item effects wait, and OnCollect runs PlayCollectAnimation.
 * That coroutine splits the buffered effects between the coin bubble and the boxes, then opens
 * each box through TakePresent. The static half reacts to global entity, item and load events,
 * keeps every unlocked ancient in the shared `active` list, and lets RefreshBubble move the single
 * tappable icon bubble between them. Cleanup empties all of that static state before a player
 * load.
 */
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// View for an ancient entity: shows one present box per pending reward, plays the
/// collect sequence that opens the boxes, and through static state keeps a single shared bubble
/// pointing at one ancient.
/// </summary>
public class AncientView : MonoBehaviour, IEntityView
{
    [NonSerialized]
    public EntityAncient Ancient;
    public ParticleSystem HaveRewardsEffects;
    public ChristmasTreePresent[] Presents;
    public ParticleSystem[] LevelUpEffects;
    public Animator AncientAnim;
    public bool isPlayingAnim;
    /// <summary>
    /// The boxes currently shown, always a prefix of Presents in the same order, so EffectStack can
    /// map an effect entry to a box by index.
    /// </summary>
    private List<ChristmasTreePresent> ActivePresents = new List<ChristmasTreePresent>();

    /// <summary>
    /// Flags indexed by item id, built once by OnAllLoaded; a true value makes an item change
    /// trigger RefreshBubble.
    /// </summary>
    private static bool[] watchedItems = null;
    /// <summary>
    /// Unlocked ancients in the order ListAdd builds from their PrevEntity links; RefreshBubble
    /// scans this list from the end.
    /// </summary>
    private static List<EntityAncient> active = new List<EntityAncient>();
    private static EntityAncient activeBubbleTarget = null;
    private static BubbleGroup activeBubble;
    /// <summary>
    /// Runs once, when the type is first used, so every handler below is static and covers all
    /// views; the shown code never removes these subscriptions.
    /// </summary>
    static AncientView()
    {
        EntityAncient.NewAncient += OnNewAncient;
        EntityAncient.OnGlobalCollect += RefreshBubble;
        Mimenia.SDK.Items.PlayerItems.OnGlobalItemsUpdate += OnItemsUpdated;
        EntitiesController.OnLoaded += OnAllLoaded;
        EntityAncient.OnEntityResearched += RefreshBubble;
        Player.OnBeforeLoad += Cleanup;

    }

    private void Awake()
    {
        // Boxes stay hidden until ShowBoxes or RefreshBoxes turns on the ones that are needed.
        foreach (var item in Presents)
        {
            item.gameObject.SetActive(false);
        }
        ActivePresents.Clear();
    }

    public void Init(EntityBase _base, EntityData _data)
    {
        Ancient = _base as EntityAncient;
        if (Ancient == null) return;

        // When the active player is not the current one, the view subscribes to nothing and is not
        // added to the shared list.
        if (!Player.Active.IsCurrent())
        {
            return;
        }

        ListAdd(Ancient);

        Ancient.OnRewardReady += UpdateReward;
        Ancient.OnBeforeRewardCollected += PrepareToCollect;
        Ancient.OnRewardCollected += OnCollect;
        Ancient.Job.OnProduceBegin += JobOnOnProduceBegin;

        UpdateReward();

        // UpdateReward has already run ShowBoxes(0) up to its first yield, so its HideAll has
        // cleared the bubbles before one of these is shown.
        if (Ancient.RewardsCount == 0)
        {
            if (Ancient.CurrentJob == null)
            {
                Bubbles.Hide(Ancient.BubbleNode);
                Bubbles.ShowCustom(Ancient.BubbleNode, Bubbles.BZzz(2f, 2f));
            }
            else
            {
                JobOnOnProduceBegin();
            }
        }
    }
    /// <summary>
    /// Both parameters are optional, so Init can call this directly as well as through the job
    /// event.
    /// </summary>
    private void JobOnOnProduceBegin(ComponentJobQueueData componentJobQueueData = null, EntityJob entityJob = null)
    {
        isPlayingAnim = false;
        Bubbles.Hide(Ancient.BubbleNode);
        Bubbles.ShowCustom(Ancient.BubbleNode, Bubbles.BAncient(Ancient));
    }
    private void OnDestroy()
    {
        if (Ancient == null) return;

        ListRemove(Ancient);
        Ancient.OnBeforeRewardCollected -= PrepareToCollect;
        Ancient.OnRewardReady -= UpdateReward;
        Ancient.OnRewardCollected -= OnCollect;
        Ancient.Job.OnProduceBegin -= JobOnOnProduceBegin;
        ActivePresents.Clear();

    }

    /// <summary>
    /// Starts buffering the player's item effects; PlayCollectAnimation collects the buffer with
    /// EffectDelayEnd and plays it in pieces.
    /// </summary>
    void PrepareToCollect()
    {
        Ancient.Player.Items.EffectDelayBegin();
    }

    void OnCollect()
    {
        // Cancels a running ShowBoxes or an earlier collect sequence, including its TakePresent
        // coroutines, before a new one starts.
        StopAllCoroutines();
        StartCoroutine(PlayCollectAnimation());
    }

    /// <summary>
    /// Removes the coin entry and builds one stack per box. Every entry it places into a box is
    /// also removed from `effects`, so the caller's EffectDelayExecute(effects) plays only what is
    /// left.
    /// </summary>
    private PlayerItems.EffectStack[] EffectStack(PlayerItems.EffectStack effects)
    {
        effects.Stack.Remove(effects.Stack.Find(s => s.ID == Ancient.Player.Items.Coins.id));
        PlayerItems.EffectStack[] customStacks = new PlayerItems.EffectStack[effects.Stack.Count];
        for (int i = customStacks.Length - 1; i >= 0; i--)
        {
            customStacks[i] = new PlayerItems.EffectStack();
        }
        // RefreshBoxes caps the count at Presents.Length, so the one-entry-per-box path fails only
        // when there are more entries than boxes.
        if (effects.Stack.Count != ActivePresents.Count)
        {
            RefreshBoxes(effects.Stack.Count);
        }
        if (effects.Stack.Count == ActivePresents.Count)
        {
            for (int i = effects.Stack.Count - 1; i >= 0; i--)
            {
                customStacks[i].Stack.Add(new PlayerItems.OnItemUpdateStack(effects.Stack[i].ID, effects.Stack[i].Count, ActivePresents[i].gameObject,
                    DisplayType.Drop, effects.Stack[i].IsFirstItem));
                effects.Stack.RemoveAt(i);
            }
            return customStacks;
        }
        // Overflow path: every box is shown, and each unit of each entry goes to the next box in
        // turn. For example, with 3 boxes, B×3 and then A×2 (taken from the end of the list) give
        // boxes 0 and 1 one B and one A each, and box 2 one B.
        RefreshBoxes(Presents.Length);
        customStacks = new PlayerItems.EffectStack[Presents.Length];
        for (int i = customStacks.Length - 1; i >= 0; i--)
        {
            customStacks[i] = new PlayerItems.EffectStack();
        }
        int index = 0;
        for (int i = effects.Stack.Count - 1; i >= 0; i--)
        {
            var _effect = effects.Stack[i];
            // Entries with a negative count are not given to a box and stay in `effects`.
            if (_effect.Count < 0)
            {
                _effect.Object = AncientAnim.gameObject;
                continue;
            }
            for (int j = _effect.Count - 1; j >= 0; j--)
            {
                customStacks[index].Stack.Add(new PlayerItems.OnItemUpdateStack(_effect.ID, 1, Presents[index].gameObject,
                    DisplayType.Drop, _effect.IsFirstItem));
                index = (index + 1) % Presents.Length;
            }
            effects.Stack.RemoveAt(i);
        }
        return customStacks;
    }

    IEnumerator PlayCollectAnimation()
    {
        isPlayingAnim = true;

        foreach (var item in LevelUpEffects)
        {
            item.Play();
        }
        var effects = Ancient.Player.Items.EffectDelayEnd();
        PlayerItems.EffectStack _coin = null;
        // The coin gain is copied into a separate stack anchored at the bubble node, so it can
        // play 0.4 s after the other leftover effects.
        foreach (var i in effects.Stack)
        {
            if (i.ID.Equals(Ancient.Player.Items.Coins.id))
            {
                _coin = new PlayerItems.EffectStack();
                _coin.Stack.Add(new PlayerItems.OnItemUpdateStack(i.ID, i.Count, Ancient.BubbleNode.gameObject, DisplayType.Drop, i.IsFirstItem));
            }
        }
        var customStacks = EffectStack(effects);
        Ancient.Player.Items.EffectDelayExecute(effects);
        yield return new WaitForSeconds(0.4f);
        if (_coin != null)
        {
            Ancient.Player.Items.EffectDelayExecute(_coin);
        }

        Bubbles.HideAll(Ancient.BubbleNode, true);
        for (int i = 0; i < customStacks.Length; i++)
        {
            // TakePresent uses Presents[i], which matches EffectStack, because ActivePresents is
            // always a prefix of Presents.
            StartCoroutine(TakePresent(Presents[i], customStacks[i]));

            yield return new WaitForSeconds(0.2f);
        }
        // As in ShowBoxes, "ready" shows while rewards remain. The bubble is reset to the idle Zzz
        // right after.
        AncientAnim.CrossFade(Ancient.HaveRewards ? "ready" : "empty", 0f);
        if (HaveRewardsEffects != null)
            HaveRewardsEffects.gameObject.SetActive(Ancient.HaveRewards);
        Bubbles.Hide(Ancient.BubbleNode);
        Bubbles.ShowCustom(Ancient.BubbleNode, Bubbles.BZzz(2f, 2f));
        yield return new WaitForSeconds(1.5f);
        // isPlayingAnim is cleared 1.5 s after the bubble is reset, unless OnCollect or
        // UpdateReward stops this coroutine first.
        isPlayingAnim = false;
    }
    IEnumerator TakePresent(ChristmasTreePresent _present, PlayerItems.EffectStack _stack)
    {
        yield return _present.OpenUp();
        // The box's items fire only once the lid is off. The box then shrinks to zero and is
        // deactivated, and its OnEnable restores the scale when it is shown again.
        Ancient.Player.Items.EffectDelayExecute(_stack);
        yield return new WaitForSeconds(1f);
        TweenScaleMulti.Begin(_present.gameObject, 0.5f, _present.transform.localScale, Vector3.one, new Vector3(1.2f, 0.9f, 1.2f), new Vector3(1.15f, 0.95f, 1.15f), new Vector3(1.1f, 1.1f, 1.1f), Vector3.one, Vector3.zero);
        yield return new WaitForSeconds(0.5f);
        _present.gameObject.SetActive(false);
    }

    private void UpdateReward()
    {
        StopAllCoroutines();
        // One box per pending reward: 3 rewards show 3 boxes, and none shows the "empty" state.
        StartCoroutine(ShowBoxes(Ancient.RewardsCount));
    }

    /// <summary>
    /// Starts present i only when i &lt; dropLength, one every 0.1 s; a dropLength larger than
    /// Presents.Length simply shows them all.
    /// </summary>
    private IEnumerator ShowBoxes(int dropLength)
    {
        ActivePresents.Clear();
        var _isVisible = dropLength > 0;
        if (HaveRewardsEffects != null)
            HaveRewardsEffects.gameObject.SetActive(_isVisible);
        AncientAnim.CrossFade(_isVisible ? "ready" : "empty", 0f);
        if (_isVisible)
        {
            Bubbles.ShowCustom(Ancient.BubbleNode, "drop", 2f, Bubbles.BDrop(Icons.coin.GetSprite()));
        }
        else
        {
            Bubbles.HideAll(Ancient.BubbleNode, false);
        }

        WaitForSeconds waiter = new WaitForSeconds(0.1f);
        for (int i = 0; i < Presents.Length; i++)
        {
            Presents[i].gameObject.SetActive(i < dropLength);

            if (i < dropLength)
            {
                ActivePresents.Add(Presents[i]);
            }
            yield return waiter;
        }
    }

    /// <summary>
    /// Same choice of boxes as ShowBoxes, but immediate and without animator or bubble changes, so
    /// EffectStack can compare the counts at once.
    /// </summary>
    private void RefreshBoxes(int dropLength)
    {
        ActivePresents.Clear();
        for (int i = 0; i < Presents.Length; i++)
        {
            Presents[i].gameObject.SetActive(i < dropLength);

            if (i < dropLength)
            {
                ActivePresents.Add(Presents[i]);
            }
        }
    }

    static void ListAdd(EntityAncient _entity)
    {
        // An entity goes before the entry it precedes or after the entry it follows, otherwise at
        // the end. For example, with [A, C] and B following A, B is inserted at index 1, giving
        // [A, B, C]. The method does not check for an entry that is already present.
        if (_entity == null || !_entity.IsUnlocked()) return;
        for (int i = 0; i < active.Count; i++)
        {
            var item = active[i];
            if (item.PrevEntity == _entity.EntityData)
            {
                active.Insert(i, _entity);
                return;
            }
            if (_entity.PrevEntity == item.EntityData)
            {
                active.Insert(i + 1, _entity);
                return;
            }
        }
        active.Add(_entity);
    }
    static void ListRemove(EntityAncient _entity)
    {
        active.Remove(_entity);
    }

    static void RefreshBubble()
    {
        EntityAncient newActive = null;

        // With no RandomMob there is no target. Otherwise the target is the last listed ancient
        // that either has no rewards or whose NeedItems the current player can remove.
        if (AncientManager.Instance.RandomMob() != null)
        {
            for (int i = active.Count - 1; i >= 0; i--)
            {
                var item = active[i];
                if (!item.HaveRewards || Player.Current.Items.CanRemoveItems(item.NeedItems.Components))
                {
                    newActive = item;
                    break;
                }
            }
        }
        // Leaving an unchanged target alone avoids rebuilding its bubble on every event.
        if (activeBubbleTarget == newActive) return;

        activeBubbleTarget = newActive;

        if (activeBubble != null)
        {
            Bubbles.Hide(activeBubble, 0f);
            activeBubble = null;
        }
        if (newActive != null)
        {
            activeBubble = Bubbles.ShowCustom(newActive.BubbleNode, Bubbles.BIconBounded(newActive.EntityData.icon, OnTap));
        }
    }
    static void OnTap()
    {
        // Clearing the target means the next RefreshBubble call treats any choice as new and shows
        // a bubble again.
        GameCamera.instance.Show(activeBubbleTarget.ViewObjectPosition, null);
        activeBubbleTarget = null;
        Bubbles.Hide(activeBubble, 0f);
        activeBubble = null;
    }

    static void Cleanup(Player _player, bool _b)
    {
        // Runs before a player loads, so no bubble or list entry carries over to the new player's
        // entities.
        if (activeBubble != null) Bubbles.Hide(activeBubble, 0f);
        activeBubble = null;
        activeBubbleTarget = null;
        active.Clear();
    }

    static void RefreshBubble(EntityBase _entityBase)
    {
        RefreshBubble();
    }

    static void OnNewAncient(EntityBase _entity)
    {
        ListAdd(_entity as EntityAncient);
        RefreshBubble();
    }

    static void OnAllLoaded(EntitiesController _entitiesController)
    {
        if (watchedItems == null)
        {
            // Sized maxID + 1 so that every item id can be used as an index. The flagged ids are
            // the components of every recipe in the OrderQueue entities.
            watchedItems = new bool[ItemDatabase.instance.maxID + 1];
            foreach (EntityData entity in EntityDatabase.instance.GetByCategory(Mimenia.SDK.Entities.EntityCategory.OrderQueue))
            {
                var s = entity.GetSettings<ComponentJobQueueSettings>();
                foreach (var recipe in s.RecipeList)
                {
                    foreach (var comp in recipe.Components)
                    {
                        watchedItems[comp.id] = true;
                    }
                }
            }
        }
        RefreshBubble();
    }
    static void OnItemsUpdated(int _id, int _count, GameObject _object, Mimenia.SDK.Plugins.StatisticTag _tag)
    {
        // Changes to items that are not flagged do not re-run the scan of the list.
        if (watchedItems.Get(_id, false))
        {
            RefreshBubble();
        }
    }
}
