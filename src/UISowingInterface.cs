/*
 * A feed window for farms and crafters that offers recipes, paged at five per page with indicators
 * and a next-page button that wraps. SetTargets chooses a Mode from the entity's state and builds
 * the targets: entities of the same category sharing its CollectorImage, with the clicked one
 * first, and in Timer mode only working farms sorted by camera distance. InitReciept sorts the
 * recipes, cuts the list after the first recipe above the player's level, and either fills the
 * cells at once or hands the list to SetList for paging. A page is filled by a coroutine that
 * spaces recipes over AnimationTime; then LoadAllItems raises OnAllItemsLoad and clears isLoading.
 * The next-page listener is added in OnShow and removed in OnHide.
 */
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;

public class UISowingInterface : SowOrHarwestInterface {
    /// <summary>
    /// Set by SetTargets: Timer while a farm works, Collect when it is ready, BeginJob for an idle
    /// farm or a crafter without a drop.
    /// </summary>
    protected Mode mode;

    [SerializeField]
    private Button nextPageButton;

    [SerializeField]
    private Transform nextArrowImage;

    [SerializeField]
    private GroupLayoutPool pagesIndicators;

    /// <summary>
    /// Farm categories in which a working farm still gathers its neighbours as targets instead of
    /// standing alone.
    /// </summary>
    [SerializeField]
    private EntityCategory[] massSelectCategories = new EntityCategory[0];

    private int currentPageNumber = 0;
    /// <summary>
    /// The page size; more recipes than this turns on paging.
    /// </summary>
    private int itemOnPagesCount = 5;
    /// <summary>
    /// The recipe item ids, one inner list per page, rebuilt by SetList.
    /// </summary>
    private List<List<int>> recieptList = new List<List<int>>();
    /// <summary>
    /// Raised by LoadAllItems once a page or a short list has been filled.
    /// </summary>
    public static event System.Action OnAllItemsLoad;

    public enum Mode {
        Timer,
        Collect,
        BeginJob
    }

    #region Button Events

    private void NextPage () {

        // Past the last page the index wraps to 0: with 3 pages the order is 0, 1, 2, 0.
        currentPageNumber++;

        if (recieptList.Count > currentPageNumber) {

            ShowCurrentPageReciept ();

        } else {
            currentPageNumber = 0;
            ShowCurrentPageReciept ();
        }
        SetIndicatorsActive ();
    }

    #endregion

    #region Methods

    private void ShowCurrentPageReciept () {

        getRecieptItems.Clear ();
        // The layout axis switches when the page holds more than two recipes.
        SetAxis (recieptList[currentPageNumber].Count > 2);

        // Stopping running coroutines first keeps an earlier page load from writing into the
        // freshly cleared cells.
        StopAllCoroutines ();
        StartCoroutine (LoadItemCoroutine ());

    }

    IEnumerator LoadItemCoroutine () {

        // capacity is the pool index of the cell for the current recipe; it grows by one per
        // recipe, not per component.
        int capacity = 0;
        isLoading = true;
        for (int i = 0; i < recieptList[currentPageNumber].Count; i++) {
            ItemCraftData reciepe = ItemDatabase.instance[(recieptList[currentPageNumber][i])].GetRecipe (target);
            foreach (var item in reciepe.Components) {
                SowItemPrefab reciept = getRecieptItems.getElement (capacity).GetComponent<SowItemPrefab> ();
                reciept.transform.localRotation = new Quaternion (0, 0, 0, 0);
                reciept.Init (item.id, recieptList[currentPageNumber][i], target);
            }
            capacity++;
            // The delay is AnimationTime split over the page's recipes: with AnimationTime 1 and 5
            // recipes a recipe appears every 0.2 seconds.
            yield return new WaitForSeconds (AnimationTime / recieptList[currentPageNumber].Count);
        }

        StopAllCoroutines ();
        LoadAllItems ();

    }

    void LoadAllItems () {
        StopAllCoroutines ();
        if (OnAllItemsLoad != null) {
            OnAllItemsLoad ();
        }
        isLoading = false;
    }

    private void SetIndicatorsActive () {

        pagesIndicators.Clear ();
        // The arrow points forward and is mirrored on the last page, from which NextPage wraps to the first.
        nextArrowImage.localScale = currentPageNumber < recieptList.Count - 1 ? Vector3.one : new Vector3 (-1, 1, 1);

        for (int i = 0; i < recieptList.Count; i++) {
            SpriteToggle itemIndicator = pagesIndicators.getElement (i).GetComponent<SpriteToggle> ();
            if (i != currentPageNumber) {
                itemIndicator.active = false;
            } else {
                itemIndicator.active = true;
            }
        }
    }

    /// <summary>
    /// Splits the sorted recipes into pages of at most itemOnPagesCount item ids: 12 recipes give
    /// pages of 5, 5 and 2. The first page is shown.
    /// </summary>
    void SetList (List<ItemCraftData> _reciept) {
        recieptList.Clear ();
        currentPageNumber = 0;

        _reciept.Sort ();
        // The parent of the next-page button is shown because paging is in use.
        nextPageButton.transform.parent.gameObject.SetActive (true);
        int capacity = 0;
        List<int> list = new List<int> ();
        foreach (var item in _reciept)
            if (capacity < itemOnPagesCount) {
                capacity++;
                list.Add (item.Item.id);
            } else {
                recieptList.Add (new List<int> (list));
                list.Clear ();
                list.Add (item.Item.id);
                capacity = 1;
            }

        // The last page, full or not, is still in list after the loop: 10 recipes leave the second
        // full page of 5 here.
        if (list.Count > 0) {
            recieptList.Add (new List<int> (list));
            list.Clear ();
        }

        SetIndicatorsActive ();
        ShowCurrentPageReciept ();
    }

    protected override void SetTargets (EntityBase _entity) {

        if (_entity is EntityFarm) {
            EntityFarm farm = (EntityFarm) _entity;
            if (farm.IsWorking ())
                mode = Mode.Timer;
            else
                mode = farm.IsReady () ? Mode.Collect : Mode.BeginJob;
            // A working farm outside massSelectCategories becomes the sole target, and targets is
            // not assigned on this path.
            if (mode == Mode.Timer && !massSelectCategories.Contains (_entity.EntityData.Category)) {
                target = _entity;
                return;
            }
        } else if (_entity is EntityCrafter) {
            EntityCrafter crafter = (EntityCrafter) _entity;

            // A crafter with finished goods is collected at once and no targets are set.
            if (crafter.jobs.GotDrop ()) {
                crafter.TryCollect ();
                return;
            } else {
                mode = Mode.BeginJob;
            }
        } else return;
        // Only same-category entities whose job queue settings share the clicked entity's
        // CollectorImage stay; entities without such settings are dropped.
        Sprite key = _entity.GetSettings<ComponentJobQueueSettings> ().CollectorImage;
        List<EntityBase> list = _entity.Controller.GetEntities (_entity.EntityData.Category);
        // Walking backwards lets RemoveAt remove entries without shifting the ones still to visit.
        for (int i = list.Count - 1; i >= 0; i--) {
            ComponentJobQueueSettings settings = list[i].GetSettings<ComponentJobQueueSettings> ();
            if (settings == null || settings.CollectorImage != key)
                list.RemoveAt (i);
        }
        if (mode == Mode.Timer) {
            for (int i = list.Count - 1; i >= 0; i--) {
                EntityFarm entity = list[i] as EntityFarm;
                if (entity == null || !entity.IsWorking ())
                    list.RemoveAt (i);
            }
            // In Timer mode only working farms remain, sorted by distance from the clicked entity.
            GameCamera.instance.SortByDistance (list, _entity.ViewObjectPosition);
        }
        // Remove then Insert puts the clicked entity first, whether or not the filtered list held
        // it.
        list.Remove (_entity);
        list.Insert (0, _entity);
        targets = list.ToArray ();
    }

    protected override void HidePanelAndItems () {
        nextPageButton.transform.parent.gameObject.SetActive (false);
        base.HidePanelAndItems ();
    }

    List<ItemCraftData> CheckLevelReciept (List<ItemCraftData> _reciept) {
        List<ItemCraftData> resultReciept = new List<ItemCraftData> (_reciept.Count);

        // Recipes are kept in order up to and including the first one above the player's level, so
        // one locked recipe shows: levels 1, 3, 5 and 7 at player level 4 keep 1, 3 and 5.
        foreach (var item in _reciept) {
            resultReciept.Add (item);
            if (item.Level > Player.Current.level) {
                return resultReciept;
            }
        }
        return resultReciept;
    }

    protected override void InitReciept (List<ItemCraftData> _reciept) {
        _reciept.Sort ();
        getRecieptItems.Clear ();

        _reciept = CheckLevelReciept (_reciept);
        // Five or fewer recipes fit one page and are filled here at once, without the coroutine
        // and with the next-page button hidden.
        if (_reciept.Count <= itemOnPagesCount) {
            SetAxis (_reciept.Count > 2);
            int capacity = 0;
            foreach (var item in _reciept) {
                foreach (var component in item.Components) {
                    SowItemPrefab reciept = getRecieptItems.getElement (capacity).GetComponent<SowItemPrefab> ();
                    reciept.transform.localRotation = new Quaternion (0, 0, 0, 0);
                    reciept.Init (component.id, item.Item.id, target);
                }
                capacity++;
            }
            nextPageButton.transform.parent.gameObject.SetActive (false);
            LoadAllItems ();
        } else {
            SetList (_reciept);
        }
    }

    protected override void SetUIInfo (ref UIFeedBase.FeedUIResult _info) {
        // The order matters: a ready drop shows the collect image, otherwise an empty queue offers
        // recipes, otherwise a running job shows progress bars.
        if (targetJob.GotDrop ()) {
            _info.HarvestSprite = targetJob.Settings.CollectorImage;
        } else if (targetJob.GetCurrentJob () == null) {
            _info.Receipes = targetJob.Settings.RecipeList;
        } else if (targetJob.GotJob ()) {
            _info.ProgressbarTargets = targetJobs;
        }
        // The page button stays visible only when recipes are offered.
        nextPageButton.transform.parent.gameObject.SetActive (_info.Receipes != null);
        ShowPanel (targetJob.GetCurrentJob () == null);
    }
    #endregion

    #region Singleton

    public static void Show (EntityBase entity) {
        // The window is opened before Init runs on UIFeedBase.CurrentFeedWindow with the entity.
        GUIManager.Instance.GetWindow<UISowingInterface> ().Open ();
        UIFeedBase.CurrentFeedWindow.Init (entity);
    }

    #endregion

    #region Unity

    public override void OnShow () {
        nextPageButton.onClick.AddListener (NextPage);
        base.OnShow ();
    }

    public override void OnHide () {
        nextPageButton.onClick.RemoveAllListeners ();
        base.OnHide ();
    }

    #endregion
}
