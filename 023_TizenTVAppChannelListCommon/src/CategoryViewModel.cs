/*
 * Builds and drives the channel list's category column. It turns the grouped category lists from
 * TVSUtil.GetCategories into two observable collections of CategoryItem, one for regular
 * categories and one for favorites, and binds them to two ListBase views through separate bridges.
 * Loading can start early on a worker task via StartLoadingCategories; LoadCategories then either
 * awaits that task or loads synchronously, and a lock on categoryItems with the skipPreloading
 * flag decides which path runs. Focus moves in either list, or in the option list opened for Genre
 * and ChannelType, hand the focused entry to a CategoryChangeTimer whose elapsed handler sends
 * PreviewCategoryChanged on the UI thread. Clicks, the Right key and option selection send
 * CategoryChanged and record the current list and row in currentCategoryItemIndex and
 * isCurrentCategoryFavorite for later refocusing.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Timers;
using System.Diagnostics;

using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.App.ChannelList.Common
{
    /// <summary>
    /// Typical use is construction, SetListView to attach the views and their handlers, then
    /// StartLoadingCategories and/or LoadCategories, with Dispose at the end; MuteEvents and
    /// UnmuteEvents detach and reattach every handler in between.
    /// </summary>
    public class CategoryViewModel
    {
        /// <summary>
        /// Chooses the variant: AddChannelsPopupCategory starts every load from CategoryAll and
        /// makes the Right key report whether any service exists, while MainLayoutCategory starts
        /// from CategoryCache.CurrentCategory.
        /// </summary>
        private CLViewType clViewType;

        /// <summary>
        /// favoriteListView may stay null; favorite items are then still built but never bound or
        /// focused.
        /// </summary>
        private ListBase categoryListView = null;
        private ListBase favoriteListView = null;

        /// <summary>
        /// categoryItems is also the lock object that guards skipPreloading and preloadCategories
        /// between StartLoadingCategories and LoadCategories.
        /// </summary>
        private ObservableCollection<CategoryItem> categoryItems = new ObservableCollection<CategoryItem>();
        private ObservableCollection<CategoryItem> favoriteItems = new ObservableCollection<CategoryItem>();

        /// <summary>
        /// Each view gets its own bridge; NotifyCategoryChanges marks the new selection in one
        /// bridge and clears the mark in the other, so only one list shows a selected item.
        /// </summary>
        private CategoryItemBridge categoryItemBridge = null;
        private CategoryItemBridge favoriteItemBridge = null;

        /// <summary>
        /// Non-null once StartLoadingCategories has launched a load; LoadCategories awaits it and
        /// then resets it to null.
        /// </summary>
        private Task preloadCategories = null;
        /// <summary>
        /// Set as soon as LoadCategories starts, so any later StartLoadingCategories returns
        /// without launching a task.
        /// </summary>
        private bool skipPreloading = false;

        /// <summary>
        /// category option list
        /// </summary>
        private OptionListView optionListView = null;
        /// <summary>
        /// Subcategories of the Genre or ChannelType item whose option list is open, in the same
        /// order as the option rows, so the uint index from option list events indexes it directly;
        /// null when no option list is active.
        /// </summary>
        private List<Category> subCategories = null;
        /// <summary>
        /// Row of the current category inside the list named by isCurrentCategoryFavorite; it is -1
        /// when the lookup in LoadAllCategories finds no match, and SetFocusOnCategory then falls
        /// back to the All item.
        /// </summary>
        private int currentCategoryItemIndex = 0;
        private bool isCurrentCategoryFavorite = false;

        // last user category change timer
        private CategoryChangeTimer categoryChangeTimer = new CategoryChangeTimer(400);

        /// <summary>
        /// Category list model for category list view
        /// </summary>
        /// <param name="categoryViewType"> AddChannelsPopupCategory - for Edit View,
        /// MainLayoutCategory - default Category list</param>
        public CategoryViewModel(CLViewType categoryViewType = CLViewType.MainLayoutCategory)
        {
            // Both bridges are built with the same view type, and the timer handler is attached
            // here so previews work for the whole lifetime until Dispose removes it.
            clViewType = categoryViewType;
            categoryItemBridge = new CategoryItemBridge(clViewType);
            favoriteItemBridge = new CategoryItemBridge(clViewType);

            categoryChangeTimer.TimerElapsed += CategoryUpdateTimerElapsed;
        }

        /// <summary>
        /// Detaching and stopping the timer keeps a pending preview from being sent after disposal;
        /// EventManager and list handlers are removed separately through MuteEvents.
        /// </summary>
        public void Dispose()
        {
            categoryChangeTimer.TimerElapsed -= CategoryUpdateTimerElapsed;
            categoryChangeTimer.Stop();

            Logger.Debug();
            if (optionListView != null)
            {
                optionListView.Dispose();
                optionListView = null;
            }
        }

        /// <summary>
        /// data is whatever was last passed to categoryChangeTimer.Start: a CategoryItem from the
        /// main or favorite list, or a bare Category from the option list. A CategoryItem goes
        /// through GetCategoryFromCategoryItem, so a Genre or ChannelType item previews its current
        /// subcategory; any other type is rejected without sending an event.
        /// </summary>
        private void ProcessPreviewCategoryChangeRequest(object data)
        {
            if (data == null)
            {
                Logger.Warning("Timer stopped before handling category event, ignoring");
                return;
            }

            Category category = null;

            // Main Category
            CategoryItem categoryItem = data as CategoryItem;
            if (categoryItem != null)
            {
                Logger.Info("CategoryItem case (mainList): " + categoryItem.Category);
                category = GetCategoryFromCategoryItem(categoryItem);
            }
            else
            {
                //Subcategory
                category = data as Category;
                if(category != null)
                {
                    Logger.Info("Category case (option list): " + category);
                }
                else
                {
                    Logger.Error("INVALID TIMER case, return");
                    return;
                }
            }
            Logger.Info("NotifyCategoryChange " + category);
            NotifyPreviewCategoryChanges(category);
            Logger.Info("After Notify");
        }

        /// <summary>
        /// The work is posted to the UI thread with ToUIThreadPost, so the collections are read and
        /// the event is sent there rather than on the thread that raised the elapsed callback.
        /// </summary>
        private void CategoryUpdateTimerElapsed(ElapsedEventArgs args, object data)
        {
            Logger.Info("CategoryUpdateTimerElapsed");
            TVSUtil.GetApplication().ToUIThreadPost(() =>
            {
                Logger.Info("CategoryUpdateTimerElapsed (mainThread)");
                ProcessPreviewCategoryChangeRequest(data);
            });

        }

    /// <summary>
    /// Given the variant (Genre or ChannelType) and the clicked tile, returns the ListOption and
    /// popup id that OnCategoryClickEvent passes straight into a new OptionListView.
    /// </summary>
    public delegate (ListOption listOption, string popUpId) GetListOptionHandler(ListOptionVariant variant, ComponentBase parent);
        /// <summary>
        /// Must be set before a Genre or ChannelType item is clicked; when it is null the click
        /// only records the row index and no option list opens.
        /// </summary>
        public GetListOptionHandler listOptionHandler { get; set; }

        /// <summary>
        /// Both lists share the focus and key handlers but have separate click handlers, because a
        /// favorite click commits with isFavorite true. CategoryNameChanged is registered with a
        /// new delegate and null user data, and UnsubscribeEvents builds the same pair to remove
        /// it.
        /// </summary>
        private void SubscribeEvents()
        {
            EventManager.Instance.RegisterEvent(Event.CategoryNameChanged, new EventManager.EventCallback(CategoryNameChanged), null);
            EventManager.Instance.RegisterEvent(Event.ChannelManagerFocusToAllCategory, SetFocusToAllEvent);
            EventManager.Instance.RegisterEvent(Event.OptionListHidden, OptionListHiddenEvent);
            EventManager.Instance.RegisterEvent(Event.SignalServiceListChanged, SignalServiceListChanged);

            if (categoryListView != null)
            {
                categoryListView.ItemClickEvent += OnCategoryClickEvent;
                categoryListView.ListEvent += CategoryFocusedEvent;
                categoryListView.KeyEvent += OnCategoryKeyEvent;
            }

            if (favoriteListView != null)
            {
                favoriteListView.ItemClickEvent += OnFavoriteClickEvent;
                favoriteListView.ListEvent += CategoryFocusedEvent;
                favoriteListView.KeyEvent += OnCategoryKeyEvent;
            }
        }

        /// <summary>
        /// Mirrors SubscribeEvents; views that are null at this point are skipped, so handlers are
        /// only removed from the views currently stored in the fields.
        /// </summary>
        private void UnsubscribeEvents()
        {
            EventManager.Instance.UnregisterEvent(Event.CategoryNameChanged, new EventManager.EventCallback(CategoryNameChanged), null);
            EventManager.Instance.UnregisterEvent(Event.ChannelManagerFocusToAllCategory, SetFocusToAllEvent);
            EventManager.Instance.UnregisterEvent(Event.OptionListHidden, OptionListHiddenEvent);
            EventManager.Instance.UnregisterEvent(Event.SignalServiceListChanged, SignalServiceListChanged);

            if (categoryListView != null)
            {
                categoryListView.KeyEvent -= OnCategoryKeyEvent;
                categoryListView.ListEvent -= CategoryFocusedEvent;
                categoryListView.ItemClickEvent -= OnCategoryClickEvent;
            }

            if (favoriteListView != null)
            {
                favoriteListView.KeyEvent -= OnCategoryKeyEvent;
                favoriteListView.ListEvent -= CategoryFocusedEvent;
                favoriteListView.ItemClickEvent -= OnFavoriteClickEvent;
            }
        }

        /// <summary>
        /// Only invalidates CategoryCache; the loaded collections stay as they are until the next
        /// LoadCategories or StartLoadingCategories.
        /// </summary>
        private void SignalServiceListChanged(object eventData, object userData)
        {
            Logger.Debug("[BEGIN]  Processing tvs event");

            CategoryCache.Invalidate();

            Logger.Debug("[END]  Processing tvs event");
        }

        public void MuteEvents()
        {
            UnsubscribeEvents();
        }

        public void UnmuteEvents()
        {
            SubscribeEvents();
        }

        /// <summary>
        /// _categoryView must not be null, because it is dereferenced for logging and binding.
        /// Handlers come off the old views before the fields change and go onto the new ones
        /// afterwards. Passing the same views again skips SetBridge, and passing null for favorites
        /// detaches the favorite view.
        /// </summary>
        public void SetListView(ListBase _categoryView, ListBase _favoriteView = null)
        {
            Logger.Debug($"_categoryView={_categoryView.GetHashCode()}");

            UnsubscribeEvents();

            if (categoryListView != _categoryView)
            {
                categoryListView = _categoryView;

                categoryListView.SetBridge(categoryItemBridge);
            }
            else
            {
                Logger.Debug($"same category view - nothing to do");
            }

            if (favoriteListView != _favoriteView)
            {
                favoriteListView = _favoriteView;

                if (favoriteListView != null)
                {
                    Logger.Debug("favoriteListView != null");
                    favoriteListView.SetBridge(favoriteItemBridge);
                }
            }
            else
            {
                Logger.Debug($"same favourite view - nothing to do");
            }

            SubscribeEvents();

        }


        /// <summary>
        /// Because this is async void, callers cannot await it; they learn that loading has
        /// finished from the CategoriesListLoaded event sent at the end.
        /// </summary>
        public async void LoadCategories()
        {
            Logger.Performance("[BEGIN] LoadCategories");
            Streamline.AnnotateChannelColor(5, Streamline.AnnotateColor.Cyan, "LoadCategories");

            Logger.Debug("------------- start");
            /* Use lock only to check flags */
            bool preloadStarted = false;
            // Setting skipPreloading inside the same lock that StartLoadingCategories uses means
            // that either the preload task already exists and is awaited here, or it will never be
            // created, so the categories are never loaded twice at the same time.
            lock (categoryItems)
            {
                /* Setup flag to skip preloading completely*/
                skipPreloading = true;

                /* Setup flag to determine if preloading is started*/
                preloadStarted = preloadCategories != null;
            }

            // Example: StartLoadingCategories ran at startup, so preloadStarted is true and the
            // collections it filled are reused; with no preload, LoadAllCategories runs here on
            // the current thread.
            if (preloadStarted)
            {
                Logger.Debug("Got task");
                /* Wait for PreLoading to finish */
                await preloadCategories;

                Logger.Debug("after await");
                /* Cleanup preload task */
                preloadCategories = null;
            }
            else
            {
                Logger.Debug("No task");

                /* Load categories if Preloading isn't started before*/
                LoadAllCategories();
            }

            // Binding comes after loading on both paths, so the views receive fully filled
            // collections.
            ApplyCategoriesToViews();

            //Notify categories are loaded
            EventManager.Instance.SendEvent(Event.CategoriesListLoaded, null);

            Streamline.AnnotateChannelEnd(5, null);
            Logger.Performance("[END] LoadCategories");
        }

        /// <summary>
        /// Apply category itempsources to view
        /// </summary>
        public void ApplyCategoriesToViews()
        {
            if (categoryListView == null)
            {
                Logger.Debug("NoChannels view. No categoryListView");
                return;
            }
            categoryListView.ItemsSource = categoryItems;
            Logger.Debug($"categoryListView.ItemsSource.Count={categoryListView.ItemsSource.Count}");
            Logger.Debug($"categoryItems.Count={categoryItems.Count}");
            categoryListView?.UpdateLayout();

            if (favoriteListView == null)
            {
                Logger.Debug("NoChannels view. No categoryListView");
                return;
            }
            favoriteListView.ItemsSource = favoriteItems;
            favoriteListView?.UpdateLayout();

            Logger.Debug("------------- end");
        }

        /// <summary>
        /// Start preloading categories
        /// </summary>
        public void StartLoadingCategories()
        {
            Logger.Debug("--- begin");
            lock (categoryItems)
            {
                /* LoadCategories will handle category loading */
                if (skipPreloading)
                {
                    Logger.Debug("--- end, skipping preloading");
                    return;
                }
                preloadCategories = Task.Run(LoadAllCategories);
            }

            preloadCategories.Wait();
            Logger.Debug("--- end");
        }

        /// <summary>
        /// Returns null when there are no favorite items; otherwise the first favorite in the order
        /// in which LoadFavoriteCategories added them.
        /// </summary>
        public Category GetFirstFavoriteCategory()
        {
            if (favoriteItems.Count > 0)
            {
                Logger.Debug("bixby: get first favorite category: " + favoriteItems[0].Category.categoryName);
                return favoriteItems[0].Category;
            }
            return null;
        }

        /// <summary>
        /// Each inner list returned by GetCategories is a group whose element 0 is the parent
        /// category. If the starting category appears in none of the groups, both the local value
        /// and CategoryCache.CurrentCategory are reset to CategoryAll, so the cache and the
        /// selection marks agree.
        /// </summary>
        private void LoadAllCategories()
        {
            Logger.Performance("[BEGIN] LoadAllCategories");

            Category currentCategory = (clViewType == CLViewType.AddChannelsPopupCategory) ? Category.CategoryAll : CategoryCache.CurrentCategory;
            Logger.Debug($"currentCategory = {currentCategory}");

            // get all categories
            var categories = TVSUtil.GetCategories();

            // verify if current category contains services.
            // if not (e.g. current category "Favorites" contains no services) 
            //fall back to default category "All"
            bool isCategoryEmpty = true;
            foreach (var category in categories)
            {
                if (category.Contains(currentCategory))
                {
                    isCategoryEmpty = false;
                    Logger.Debug("Current category contains services");
                    break;
                }
            }

            if (isCategoryEmpty)
            {
                Logger.Debug("Current category is empty - set default category");
                currentCategory = Category.CategoryAll;
                CategoryCache.CurrentCategory = Category.CategoryAll;
            }

            // The order of these calls matters: LoadFavoriteCategories sets
            // isCurrentCategoryFavorite, which the index lookup below reads.
            LoadMainCategories(currentCategory, categories);
            LoadFavoriteCategories(currentCategory, categories);

            // Matches by id in the list that holds the current category; FirstOrDefault yields
            // null when nothing matches and IndexOf(null) then gives -1.
            if (isCurrentCategoryFavorite)
                currentCategoryItemIndex = favoriteItems.IndexOf(favoriteItems.Where(X => X.Category.id == currentCategory.id).FirstOrDefault());
            else
                currentCategoryItemIndex = categoryItems.IndexOf(categoryItems.Where(X => X.Category.id == currentCategory.id).FirstOrDefault());
            Logger.Performance("[END] LoadAllCategories");
        }

        /// <summary>
        /// Skips the favorite group. Example: the group [Genre, News, Sports] with current category
        /// Sports becomes one Genre item whose subcategories are Genre, News, Sports and whose
        /// CurrentSubcategoryIndex is 2.
        /// </summary>
        protected virtual void LoadMainCategories(Category currentCategory, List<List<Category>> categories)
        {
            categoryItems.Clear();
            Logger.Debug("Cleared");
            Logger.Debug($"currentCategory={currentCategory}");

            foreach (var cat in categories)
            {
                Logger.Debug($"cat[0] = {cat[0]}");
                if (cat[0].id != Category.ID.Favorite)
                {
                    CategoryItem categoryItem = new CategoryItem(cat[0]);
                    // The loop starts at 0, so the parent itself is subcategory 0 and an index of
                    // 0 refers to the parent.
                    for (int i = 0; i < cat.Count; i++)
                    {
                        Logger.Debug($"add subcategory: {cat[i]}");
                        categoryItem.AddSubcategory(cat[i]);
                        if (cat[i] == currentCategory)
                        {
                            categoryItem.CurrentSubcategoryIndex = i;
                        }
                    }

                    // Selection compares ids against the parent, while CurrentSubcategoryIndex
                    // above uses equality against each entry of the group.
                    categoryItem.Selected = currentCategory.id == cat[0].id;
                    Logger.Debug($"categoryItem.Selected = {categoryItem.Selected}, cat[0].id={cat[0].id}");
                    categoryItems.Add(categoryItem);
                }
            }
        }

        /// <summary>
        /// Only the group whose first entry has the Favorite id is used, and each of its entries
        /// becomes a separate item with no subcategories.
        /// </summary>
        protected virtual void LoadFavoriteCategories(Category currentCategory, List<List<Category>> categories)
        {
            favoriteItems.Clear();
            // Reset before scanning so a value left over from an earlier load cannot survive when
            // the current category is no longer a favorite.
            isCurrentCategoryFavorite = false;
            Logger.Debug("Cleared");

            foreach (var cat in categories)
            {
                Logger.Debug($"cat[0] = {cat[0]}");
                if (cat[0].id == Category.ID.Favorite)
                {
                    Logger.Debug($"cat={cat}");
                    Logger.Debug($"cat.Count={cat.Count}");

                    foreach (Category category in cat)
                    {
                        Logger.Debug($"category = {category}");
                        CategoryItem categoryItem = new CategoryItem(category);
                        if (category == currentCategory)
                        {
                            isCurrentCategoryFavorite = true;
                        }
                        categoryItem.Selected = category == currentCategory;
                        Logger.Debug($"categoryItem.Selected = {categoryItem.Selected}, category={category}");

                        favoriteItems.Add(categoryItem);
                    }
                }
            }
        }

        /// <summary>
        /// Shared by both lists. e.data must be an object array with the tile losing focus at 0 and
        /// the tile gaining it at 1, and the FocusChanged log reads e.param[0] to e.param[3].
        /// FocusLeft stops the timer, and FocusChanged passes the newly focused CategoryItem to it,
        /// so the preview is sent from the elapsed handler rather than on every focus step.
        /// </summary>
        private void CategoryFocusedEvent(object sender, ListBase.ListEventArgs e)
        {
            Logger.Debug($"[BEGIN] e.EventType={e.EventType}");
            TVSUtil.ApplyBoosting(500);

            Logger.Debug($"e.param={e.param}");
            foreach (var param in e.param)
            {
                Logger.Debug($"param={param}");
            }

            object[] objects = (object[])e.data;
            Logger.Debug($"e.data={objects}");
            foreach (var item in objects)
            {
                Logger.Debug($"data={item}");
            }

            if ((ListBase.ListEventType)(e.EventType) == ListBase.ListEventType.FocusLeft)
            {
                Logger.Debug("Focus out - force change preview category");
                categoryChangeTimer.Stop();
            }
            else if ((ListBase.ListEventType)(e.EventType) == ListBase.ListEventType.FocusChanged)
            {
                Logger.Debug($"e.param={e.param}, e.params: " +
                    $"[0]={e.param[0]} [1]={e.param[1]} [2]={e.param[2]} [3]={e.param[3]}");
                // follows that
                // e.param[0] = current focused group Index
                // e.param[1] = current focused row Id
                // e.param[2] = last focused group Index
                // e.param[3] = last focused row Id
                // e.param[4] = layout index;

                TextTileBase focusFrom = (TextTileBase)((object[])e.data)[0];
                TextTileBase focusTo = (TextTileBase)((object[])e.data)[1];
                Logger.Debug($"focusFrom={focusFrom}\t focusTo={focusTo}");

                // A null target or a tile bound to something other than a CategoryItem leaves the
                // timer untouched.
                if (focusTo != null)
                {
                    CategoryItem itemCat = focusTo.BindingContext as CategoryItem;
                    if (itemCat == null)
                    {
                        Logger.Error("Not CategoryItem");
                        return;
                    }
                    Logger.Error($"data={itemCat.Category} selected ={itemCat.Selected}");

                    categoryChangeTimer.Start(itemCat);
                }
            }

            Logger.Debug($"[END] e.EventType={e.EventType}");
        }

        /// <summary>
        /// Genre and ChannelType items resolve to their subcategory at CurrentSubcategoryIndex;
        /// every other item resolves to its own category. Example: a Genre item at index 0 resolves
        /// to the Genre category itself, since the parent is subcategory 0.
        /// </summary>
        private Category GetCategoryFromCategoryItem(CategoryItem categoryItem)
        {
            Category resultCategory = null;
            if (categoryItem == null)
            {
                Logger.Warning("category Item is null");
                return null;
            }

            if (categoryItem.Category.id != Category.ID.Genre && categoryItem.Category.id != Category.ID.ChannelType)
            {
                resultCategory = categoryItem.Category;
            }
            else
            {
                resultCategory = categoryItem.SubCategories[categoryItem.CurrentSubcategoryIndex];
            }
            Logger.Error($"Category for: {categoryItem} is: {resultCategory}");

            return resultCategory;
        }


        /// <summary>
        /// Returns category item for given category.
        /// </summary>
        /// <param name="category">Category for which we need to search item</param>
        public CategoryItem GetCategoryItem(Category category)
        {
            Logger.Debug($"category={category}");
            return categoryItems.FirstOrDefault(ci => ci.Category == category);
        }

        /// <summary>
        /// Static because it only sends an event; a null category is logged and no event is sent.
        /// </summary>
        private static void NotifyPreviewCategoryChanges(Category category)
        {
            Logger.Info($"{category}");

            if (category == null)
            {
                Logger.Warning("Category is null, ignoring");
                return;
            }
            Logger.Error($"SendEvent PreviewCategoryChanged {category}");
            EventManager.Instance.SendEvent(Event.PreviewCategoryChanged,
                        new CategoryEventArgs(category));
        }

        /// <summary>
        /// When a preview is still pending, it is sent synchronously before the timer stops.
        /// Callers run this before committing, so the preview for the last focused entry is sent
        /// before the CategoryChanged event.
        /// </summary>
        private void ForcePreviewCategoryChange()
        {
            Logger.Info();
            if (categoryChangeTimer.Enabled)
            {
                Logger.Info($"Force preview category change (as timer enabled)");
                ProcessPreviewCategoryChangeRequest(categoryChangeTimer.AdditionalData);
                categoryChangeTimer.Stop();
            }
        }

        /// <summary>
        /// Notifies event, that category has changed.
        /// </summary>
        /// <param name="index">Index of the item for which change is proccessed.</param>
        /// <param name="isFavorite">Whether the item is in the favorite list.</param>
        private void NotifyCategoryChanges(int index, bool isFavorite)
        {
            CategoryItem categoryItem = isFavorite ? favoriteItems[index] : categoryItems[index];
            Logger.Debug($"category={categoryItem.Category}");

            if (categoryItem.Category.id != Category.ID.Genre && categoryItem.Category.id != Category.ID.ChannelType)
            {
                EventManager.Instance.SendEvent(Event.CategoryChanged,
                    new CategoryEventArgs(categoryItem.Category));
            }
            else
            {
                Logger.Debug($"SendEvent CategoryChanged{categoryItem.Category.categoryName} " +
                    $"categoryItem.currentSubcategoryIndex: {categoryItem.CurrentSubcategoryIndex}");

                EventManager.Instance.SendEvent(Event.CategoryChanged, new CategoryEventArgs(categoryItem.SubCategories[categoryItem.CurrentSubcategoryIndex]));
            } 
            
            currentCategoryItemIndex = index;
            isCurrentCategoryFavorite = isFavorite;

            if (isFavorite)
            {
                Logger.Debug("Favorite");
                favoriteItemBridge.UpdateSelectedItem(index);
                categoryItemBridge.UnselectCurrentItem();
            }
            else
            {
                Logger.Debug("Category");
                categoryItemBridge.UpdateSelectedItem(index);
                favoriteItemBridge.UnselectCurrentItem();
            }
        }

        /// <summary>
        /// Only the "Execute" and "Click" types act. Plain categories commit at once. Genre and
        /// ChannelType open an option list of their subcategories instead, and the actual change
        /// happens later in OptionListItemSelected.
        /// </summary>
        private void OnCategoryClickEvent(object sender, ListBase.ItemClickEventArgs arg)
        {
            Logger.Debug($"arg.ItemIndex = {arg.ItemIndex}, arg.Type={arg.Type}");

            if (arg.Type == "Execute" || arg.Type == "Click")
            {
                Logger.Debug();

                ForcePreviewCategoryChange();

                if (arg.ItemIndex >= 0 && arg.ItemIndex < this.categoryItems.Count)
                {
                    Category category = categoryItems[arg.ItemIndex].Category;
                    Logger.Debug($"selected category={category}");
                    if (category.id != Category.ID.Genre && category.id != Category.ID.ChannelType)
                    {
                        NotifyCategoryChanges(arg.ItemIndex, false);
                    }
                    else
                    {
                        // Recorded before the option list opens, because OptionListItemSelected
                        // writes the chosen subcategory into the item at this index.
                        currentCategoryItemIndex = arg.ItemIndex;
                        Logger.Debug($"sender={sender}");
                        if (listOptionHandler == null)
                        {
                            Logger.Error("listOptionHandler is null");
                            return;
                        }
                        var option = listOptionHandler(category.id == Category.ID.Genre ? ListOptionVariant.Genre : ListOptionVariant.ChannelType,
                                            arg.ItemView);
                        // Each click builds a new OptionListView and replaces whatever the field
                        // held.
                        optionListView = new OptionListView(option, arg.ItemView);

                        subCategories = categoryItems[arg.ItemIndex].SubCategories;

                        List<ListOption.ItemData> optionItems = new List<ListOption.ItemData>();

                        // Stays -1 when the item has no subcategories, in which case no row is
                        // checked and focus goes to row 0.
                        int subCatIndex = -1;
                        if (categoryItems[arg.ItemIndex].HasSubcategories)
                        {
                            subCatIndex = categoryItems[arg.ItemIndex].CurrentSubcategoryIndex;
                        }
                        if (subCatIndex >= 0)
                        {
                            Logger.Debug("Selected category is " + subCategories[subCatIndex].categoryName);
                        }

                        foreach (Category cat in subCategories)
                        {
                            Logger.Debug("category: " + cat.categoryName);

                            optionItems.Add(new ListOption.ItemData
                            {
                                MainText = Utils.GetTextFromSIDOrEnterSID(cat.categoryName)
                            });
                        }
                        optionListView.SetDataList(optionItems);
                        Logger.Debug($"currentCatery={CategoryCache.CurrentCategory}");
                        // The check mark appears only when the cached current category is that
                        // exact subcategory. Example: the item remembers index 2 but a favorite is
                        // current, so row 2 gets focus without a check.
                        if(subCatIndex >= 0 && CategoryCache.CurrentCategory == subCategories[subCatIndex])
                        {
                            Logger.Debug($"Current category is in optionListView at position {subCatIndex}");
                            optionListView.SetSelectedItemIndex(subCatIndex);
                        }
                        else
                        {
                           Logger.Debug("Current category is in NOT optionListView. Will NOT add check.");
                        }
                        int focusIndex = subCatIndex == -1 ? 0 : subCatIndex;
                        optionListView.SetFocusTo(focusIndex);

                        optionListView.Focused += OptionListItemFocused;
                        optionListView.Selected += OptionListItemSelected;
                    }
                }
            }

            Logger.Debug();
        }

        /// <summary>
        /// e is the option row index, which matches subCategories because the rows were built from
        /// it in order. The chosen index is stored in the main-list item at
        /// currentCategoryItemIndex and committed with isFavorite false, and then the handlers are
        /// detached and the option list state is cleared.
        /// </summary>
        private void OptionListItemSelected(object sender, uint e)
        {
            Logger.Debug($"e={e}");

            if(subCategories == null)
            {
                Logger.Error("subCategories is null");
                return;
            }

            ForcePreviewCategoryChange();

            Category category = subCategories[(int)e];
            if(category != null)
            {
                if (categoryItems.Count > currentCategoryItemIndex)
                {
                    categoryItems[currentCategoryItemIndex].CurrentSubcategoryIndex = (int)e;

                }
                else
                {
                    Logger.Error("current category index is out of range");
                    Debug.Assert(currentCategoryItemIndex >= 0 && categoryItems.Count > currentCategoryItemIndex, "current category index is out of range");
                }
            }

             NotifyCategoryChanges(currentCategoryItemIndex, false);

            // Unsubscribe from the Focused and Selected events
            optionListView.Focused -= OptionListItemFocused;
            optionListView.Selected -= OptionListItemSelected;

            subCategories = null;
            // De-reference list view for GC
            optionListView = null;
        }

        /// <summary>
        /// Passes the bare Category to the timer, which ProcessPreviewCategoryChangeRequest handles
        /// as the option list case.
        /// </summary>
        private void OptionListItemFocused(object sender, uint e)
        {
            Logger.Debug($"e={e}");

            if (subCategories == null)
            {
                Logger.Error("subCategories is null");
                return;
            }

            Category subCategory = subCategories[(int)e];
            if (subCategory == null)
            {
                Logger.Error("No such subcategory");
                return;
            }

            categoryChangeTimer.Start(subCategory);
        }

        /// <summary>
        /// Favorites have no option list, so a valid click always commits directly; the pending
        /// preview is sent only when the index is in range.
        /// </summary>
        private void OnFavoriteClickEvent(object sender, ListBase.ItemClickEventArgs arg)
        {
            Logger.Debug($"arg.ItemIndex = {arg.ItemIndex}, arg.Type={arg.Type}");

            if (arg.Type == "Execute" || arg.Type == "Click")
            {
                Logger.Debug();


                if (arg.ItemIndex >= 0 && arg.ItemIndex < this.favoriteItems.Count)
                {
                    ForcePreviewCategoryChange();

                    NotifyCategoryChanges(arg.ItemIndex, true);
                }
            }

            Logger.Debug();
        }

        /// <summary>
        /// A pending change is applied through the timer's normal elapsed path before the timer is
        /// stopped, so the last focused option is still previewed after the option list closes.
        /// </summary>
        private void OptionListHiddenEvent(object eventData, object userData)
        {
            Logger.Debug();

            if (categoryChangeTimer.Enabled)
            {
                /* if change is planned (timer is running), make it and stop the timer */
                categoryChangeTimer.ForceElapsed();
                categoryChangeTimer.Stop();
            }
        }

        /// <summary>
        /// Stopping the timer first keeps a pending preview from firing once the option list is
        /// gone.
        /// </summary>
        private void HideOptionListView()
        {
            categoryChangeTimer.Stop();
            optionListView?.Hide();
            optionListView = null;
        }

        public void HideAllChildWindows()
        {
            Logger.Debug();
            HideOptionListView();
        }

        /// <summary>
        /// Only a Right key press does anything: it commits the focused row of whichever list
        /// raised the event, and the sender is compared with favoriteListView to pick the list. A
        /// true result marks the key as handled; in the edit popup the result is true only when
        /// GetAllCategoryServiceCount is not zero. Key releases and all other keys return false.
        /// </summary>
        private bool OnCategoryKeyEvent(object source, View.KeyEventArgs e)
        {
            Logger.Debug("event="+e);
            Logger.Debug("event.Key.KeyPressedName="+e.Key.KeyPressedName);
            Logger.Debug($"source={source}, {source.GetHashCode()}");
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Right")
                {
                    Logger.Debug("Right");
                    int groupIndex;
                    int listIndex = 0;
                    ((ListBase)source).GetFocusedItemIndex(out groupIndex, out listIndex);

                    Logger.Debug($"group={groupIndex}, index={listIndex}");
                    // A negative index means no row is focused, so nothing is committed and the
                    // key is not handled.
                    if (listIndex < 0)
                    {
                        Logger.Error($"invalid index={listIndex}");
                        return false;
                    }
                    ForcePreviewCategoryChange();
                    NotifyCategoryChanges(listIndex, (ListBase)source == favoriteListView);
                    if (clViewType == CLViewType.AddChannelsPopupCategory)
                    {
                        return TVSUtil.GetAllCategoryServiceCount() != 0;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Has the EventManager callback signature so it can be registered directly; both arguments
        /// are ignored.
        /// </summary>
        public void FocusCategory(object eventData, object userData)
        {
            SetFocusOnCategory();
        }

        /// <summary>
        /// Category name changed notifier.
        /// </summary>
        private void CategoryNameChanged(object eventData, object userData)
        {
            Logger.Debug("");
            Category category = (Category)eventData;

            if (category == null)
            {
                Logger.Error("category is null");
                return;
            }

            Logger.Debug("catName=" + category.categoryName);

            /* Changing category name is supported only for favorites*/
            if (category.id != Category.ID.Favorite)
            {
                Logger.Error("Only favorites can change name but category is " + category.categoryName);
                return;
            }

            CategoryItemSearch search = new CategoryItemSearch(category);
            int index = Utils.FindIndex(this.favoriteItems, 0, favoriteItems.Count, search.ByCategory);
            Logger.Debug($"index={index}");
            this.favoriteItems[index].UpdateCategory(category);
        }

        /// <summary>
        /// Both bridges share the same callback.
        /// </summary>
        public void SetCallbacks(ParentOnOffHandler selectIconOnOff)
        {
            categoryItemBridge.SelectIconOnOff = selectIconOnOff;
            favoriteItemBridge.SelectIconOnOff = selectIconOnOff;
        }

        private void SetFocusToAllEvent(object eventData, object userData)
        {
            SetFocusToAll();
        }

        /// <summary>
        /// Looks up the All item in the main list and focuses it in group 0.
        /// </summary>
        public void SetFocusToAll()
        {
            Logger.Debug($"SetFocusToAll");
            int index = categoryItems.IndexOf(categoryItems.Where(X => X.Category.id == Category.ID.All).FirstOrDefault());
            categoryListView.SetFocusTo(0, index);
        }

        /// <summary>
        /// Relies on the state kept by LoadAllCategories and NotifyCategoryChanges; the favorite
        /// branch needs favoriteListView to be attached.
        /// </summary>
        public void SetFocusOnCategory()
        {
            Logger.Debug($"SetFocusOnCategory currentCategoryItemIndex={currentCategoryItemIndex}");
            if (currentCategoryItemIndex == -1)
            {
                SetFocusToAll();
            }
            else if (isCurrentCategoryFavorite)
            {
                favoriteListView.SetFocusTo(0, currentCategoryItemIndex);
            }
            else
            {
                categoryListView.SetFocusTo(0, currentCategoryItemIndex);
            }
        }

        /// <summary>
        /// True when at least one favorite item was loaded, whether or not a favorite view is
        /// attached.
        /// </summary>
        public bool HasFavorites()
        {
            Logger.Debug($"favoriteItems.Count= {favoriteItems.Count}");
            return favoriteItems.Count > 0;
        }
    }
}
