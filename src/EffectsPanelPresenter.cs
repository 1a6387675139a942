/*
 * Connects an effects panel to an effect library and a thumbnail cache. It filters the library's
 * effects through three tag sections and the current effect filter, groups them by a chosen tag
 * category, and hands the result to the panel. Library and thumbnail events only set dirty flags;
 * ApplyFilter and LoadCue read them through FilterChanged, refresh the list and clear them. A
 * multi-select list and a pending cue are kept as state. Panel callbacks update that state or
 * raise the selection-changed and refreshed handlers that other code registers through AddChanged
 * and AddRefreshed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq.Bridge;
using System.Threading;
using PresentationControls;
using ZalraLix;
using ZalraLix.Choreography_Data_Model;
using ZalraLix.Effects;
using ZalraLix.UI;
using ZalraLix.UI.Effect_Editing;
using ZalraLixShared;

internal sealed class EffectsPanelPresenter
{
    #region declarations

    /// <summary>
    /// The regroup options offered to the panel
    /// </summary>
    private readonly FilterOption[] Regroups;

    public readonly EffectsPanel Panel;

    /// <summary>
    /// The view, as Panel.
    /// </summary>
    public EffectsPanel View { get { return Panel; } }

    /// <summary>
    /// Source of the listed effects and of the tags the sections offer; it is read again on every
    /// UpdateEffects and updateAllTags.
    /// </summary>
    private IEffectLibrary library;
    /// <summary>
    /// The current effect thumbnail renderer
    /// </summary>
    private LazyThumbnailCache effectThumbnails;

    #region FilterIgnore events

    /// <summary>Whether effects were added or the filter changed</summary>
    private bool EffectList;
    /// <summary>Whether effects were removed</summary>
    private bool EffectsRemoved;
    /// <summary>Whether thumbnail cache found new thumbs</summary>
    private bool ThumnailFound;

    #endregion

    /// <summary>
    /// Raised with IsActive true for an activation and false for a plain selection; the field is
    /// replaced atomically by AddChanged and RemoveChanged.
    /// </summary>
    private Action<ActiveChangedArgs> selectionChanged;
    /// <summary>
    /// Fired when the panel reports an override.
    /// </summary>
    private Action refreshed;

    /// <summary>Pending choreography object</summary>
    private ICueWithFirework selectingCue;

    /// <summary> Current effects selected </summary>
    private IList<EffectIdentifier> selected;

    /// <summary>
    /// current filter level
    /// </summary>
    private IEffectFilter current_filter = PassThroughEffectFilter.Instance;

    /// <summary>
    /// Lock to prevent sub-operations from triggering updates.
    /// </summary>
    private Latch filterIgnore = new Latch();

    /// <summary>
    /// a collection of groups that is used in each regroup operation
    /// </summary>
    private readonly List<SectionTagSet> groups = new List<SectionTagSet>();

    /// <summary>
    /// Lock to prevent sub-operations from triggering updates.
    /// </summary>
    private readonly Latch regroupIgnore = new Latch();

    #endregion

    #region ctor

    /// <summary>
    /// Event handlers are wired before the sections are built, and the flags they set are not read
    /// until ApplyFilter or LoadCue runs.
    /// </summary>
    public EffectsPanelPresenter(EffectsPanel panel, IEffectLibrary library, LazyThumbnailCache effectThumbnails) {
        this.Panel = panel;
        this.library = library;
        this.effectThumbnails = effectThumbnails;

        // These handlers only set flags; nothing is refreshed until ApplyFilter or LoadCue checks
        // FilterChanged.
        effectThumbnails.ThumbnailChanged += delegate { ThumnailFound = true; };
        library.EffectAdded += delegate { EffectList = true; };
        library.EffectRemoved += delegate { EffectsRemoved = true; };

        panel.OnEffectSelected(EffectSelectHandler);
        panel.OnEffectActivated(ActivatedHandler);
        panel.OnSkipSelect(ss_SkipSelect);
        panel.OnOverridden(delegate () {
            ExtensionMethodsShared.Fire(refreshed);
        });
        // Modification events change the multi-select list only while multi-select is on; modded
        // true adds the effect and false removes it.
        panel.OnEffectModified(delegate (EffectIdentifier id, bool modded) {
            if (CanEdit()) {
                MultiSelectSelected(modded, id);
            }
        });

        // Builds three sections over the library's tags. The last argument makes the second and
        // third sections apply HideFirstTag to the collection before reading their category.
        TagCollection allTags = library.GetAllTags();
        groups.Add(new SectionTagSet(allTags, ResourceStrings.DecodeString(-412290069), L.Loc(ResourceStrings.DecodeString(-412339267)), false));
        groups.Add(new SectionTagSet(allTags, ResourceStrings.DecodeString(-412287514), L.Loc(ResourceStrings.DecodeString(-412339637)), true));
        groups.Add(new SectionTagSet(allTags, ResourceStrings.DecodeString(-412287724), L.Loc(ResourceStrings.DecodeString(-412287724)), true));
        updategroupFilters();

        panel.SetThumbnails(effectThumbnails.Images);
        UpdateSectionTags();
        // While this token is held, regroupItemEvt drops any regroup event raised as the options
        // are set; the list is built once afterwards by UpdateEffects.
        using (regroupIgnore.GetToken()) {
            // The first option uses the same string as FilterOption.Default, so it counts as no
            // grouping. The other two use the same strings as the second and third section
            // categories, and the second option is selected at start.
            Regroups = new FilterOption[] {
                new FilterOption(ResourceStrings.DecodeString(-412289262)),
                new FilterOption(ResourceStrings.DecodeString(-412287514)),
                new FilterOption(ResourceStrings.DecodeString(-412287724))
            };
            panel.SetRegroupItems(Regroups);
            panel.SetSelectedRegroup(Regroups[1]);
            panel.OnRegroupChanged(regroupItemEvt);
        }
        UpdateEffects();
    }
    #endregion

    #region update

    /// <summary>
    /// True when effects were added or removed, thumbnails changed, or SetFilter got a different
    /// filter since the last ClearEvents.
    /// </summary>
    private bool FilterChanged() {
        return EffectList || EffectsRemoved || ThumnailFound;
    }
    private void ClearEvents() {
        EffectList = false;
        EffectsRemoved = false;
        ThumnailFound = false;
    }

    /// <summary>
    /// The effect that is being displayed in the panel
    /// </summary>
    public EffectIdentifier GetSelectedEffect() {
        return Panel.Current();
    }
    /// <summary>
    /// Effects that are highlighted in multi-select mode
    /// </summary>
    public IList<EffectIdentifier> GetSelectedEffects() {
        // Null until ResetSelection first runs while multi-select is off; after that,
        // MultiSelectSelected edits this same list in place.
        return selected;
    }
    private void SetSelectedEffects(IList<EffectIdentifier> effects) {
        selected = effects;
    }
    public bool CanEdit() {
        // The selection list may be edited only while the panel is in multi-select mode, which
        // SetFilter turns off and ResetSelection turns on.
        return Panel.IsMultiSelectEnabled();
    }
    public Override GetOverride() {
        return Panel.GetOverride();
    }

    /// <summary>
    /// Adds a selection change handler
    /// </summary>
    public void AddChanged(Action<ActiveChangedArgs> handler) {
        // Delegates are immutable, so a new combined delegate is built and swapped in with
        // CompareExchange; if another thread changed the field between the read and the swap, the
        // loop retries with the newer value.
        Action<ActiveChangedArgs> absc = this.selectionChanged;
        Action<ActiveChangedArgs> cpyabsc;
        do {
            cpyabsc = absc;
            Action<ActiveChangedArgs> comb = (Action<ActiveChangedArgs>)Delegate.Combine(cpyabsc, handler);
            absc = Interlocked.CompareExchange(ref this.selectionChanged, comb, cpyabsc);
        } while (absc != cpyabsc);
    }
    /// <summary>
    /// Removes a selection change handler
    /// </summary>
    public void RemoveChanged(Action<ActiveChangedArgs> handler) {
        // Same compare-and-swap loop as AddChanged, using Delegate.Remove; removing a handler that
        // was never added leaves the delegate as it was.
        Action<ActiveChangedArgs> absc = this.selectionChanged;
        Action<ActiveChangedArgs> cpyabsc;
        do {
            cpyabsc = absc;
            Action<ActiveChangedArgs> comb = (Action<ActiveChangedArgs>)Delegate.Remove(cpyabsc, handler);
            absc = Interlocked.CompareExchange(ref this.selectionChanged, comb, cpyabsc);
        } while (absc != cpyabsc);
    }
    /// <summary>
    /// Adds a refresh handler
    /// </summary>
    public void AddRefreshed(Action handler) {
        // Same compare-and-swap loop as AddChanged, applied to the refreshed handlers.
        Action absc = this.refreshed;
        Action cpyabsc;
        do {
            cpyabsc = absc;
            Action comb = (Action)Delegate.Combine(cpyabsc, handler);
            absc = Interlocked.CompareExchange(ref this.refreshed, comb, cpyabsc);
        } while (absc != cpyabsc);
    }
    /// <summary>
    /// Removes a refresh handler
    /// </summary>
    public void RemoveRefreshed(Action handler) {
        Action absc = this.refreshed;
        Action cpyabsc;
        do {
            cpyabsc = absc;
            Action comb = (Action)Delegate.Remove(cpyabsc, handler);
            absc = Interlocked.CompareExchange(ref this.refreshed, comb, cpyabsc);
        } while (absc != cpyabsc);
    }

    /// <summary>
    /// Handles entire regrouping responsibilities each time
    /// </summary>
    private void regroupItemEvt() {
        // Events raised while a regroupIgnore token is held are ignored.
        if (!regroupIgnore.IsFree)
            return;
        UpdateEffects();
    }
    private void updategroupFilters() {
        Panel.SetSections(groups);
    }
    #endregion

    #region selection

    /// <summary>
    /// Does a multiselect selection/deselect action
    /// </summary>
    /// <param name="b">true for selection, false for deselection</param>
    /// <param name="eff">The effect to select/deselect</param>
    private void MultiSelectSelected(bool b, EffectIdentifier eff) {
        // Adding skips effects already in the list, so this path adds no duplicates; removing an
        // effect that is absent does nothing.
        if (eff == null)
            return;
        if (b) {
            if (!GetSelectedEffects().Contains(eff))
                GetSelectedEffects().Add(eff);
            return;
        }
        GetSelectedEffects().Remove(eff);
    }
    private void SetSelectingCue(ICueWithFirework cue) {
        selectingCue = cue;
    }
    /// <summary>
    /// Make the explorer administer the filter given to it
    /// </summary>
    /// <param name="filter">The filter the explorer should base its display on</param>
    private void SetFilter(IEffectFilter filter) {
        Contract.Requires(filter != null);
        // Any filter change leaves multi-select mode, and the old selection list stays until the
        // next ResetSelection replaces it.
        Panel.SetMultiSelect(false);
        // Filters are compared by reference, so passing the same filter object again does not mark
        // the list dirty.
        if (current_filter != filter) {
            EffectList = true;
        }
        current_filter = filter;
    }
    /// <summary>
    /// Turns on multi select with an empty selection
    /// </summary>
    public void ResetSelection() {
        // If multi-select is already on, the current selection is kept.
        if (!Panel.IsMultiSelectEnabled()) {
            SetSelectedEffects(new List<EffectIdentifier>());
            Panel.SetMultiSelect(true);
        }
    }
    public void ApplyFilter(IEffectFilter filter, bool enabled) {
        SetFilter(filter);
        SetSelectingCue(null);
        ResetOverride();
        SetEnabled(enabled);
        // Tag lists are rebuilt only when effects were added or the filter changed; removals and
        // new thumbnails only refresh the list.
        if (FilterChanged()) {
            if (EffectList) {
                updateAllTags();
            }
            UpdateEffects();
            ClearEvents();
        }
    }
    /// <summary> Update filter group list </summary>
    private void updateAllTags() {
        TagCollection allTags = library.GetAllTags();
        // Each section keeps its first entry and receives the current tags of its own category.
        foreach (SectionTagSet g in groups) {
            g.UpdateTags(allTags.GetCategory(g.Category));
        }
        updategroupFilters();
    }
    /// <summary>
    /// Sets the cue and the associated effect to display
    /// </summary>
    public void LoadCue(ICueWithFirework cue, bool clearEffectSelected, bool showCue) {
        // A cue without an override leaves the panel disabled, and no override is set below.
        if (cue.Ovr == null)
            clearEffectSelected = false;

        SetFilter(PassThroughEffectFilter.Instance);
        SetEnabled(clearEffectSelected);

        // The |= operator evaluates both calls, so sections are reset even when the flags are
        // already set; the flags are cleared before the refresh.
        bool update = false;
        update |= UpdateSectionTags();
        update |= FilterChanged();
        ClearEvents();

        if (update)
            UpdateEffects();
        if (clearEffectSelected) {
            SetOverride(cue.Ovr, showCue);
        }
        SetModel(cue.Model);
        // Only with showCue does the cue become the target that EffectSelectHandler writes chosen
        // effects into.
        SetSelectingCue(showCue ? cue : null);
    }
    private IList<FireworkEffect> FilterBySections(IList<FireworkEffect> effects) {
        // Sections apply one after another, so an effect must pass every section; within a
        // section, one matching selected tag is enough.
        foreach (SectionTagSet g in groups) {
            effects = g.FilterEffects(effects);
        }
        return effects;
    }
    private void UpdateEffects() {
        // Library items pass the sections first and then the current filter, and the result
        // replaces the panel's list.
        UpdateItems(current_filter.Filter(FilterBySections(library.Items), 0, null));
    }
    /// <summary>
    /// Resets every section whose selection lacks the catch-all tag
    /// </summary>
    /// <returns>if the groupings changed</returns>
    public bool UpdateSectionTags() {
        bool update = false;
        // The tag tested is built from the same string as each section's first entry. For example,
        // a section whose selection holds two ordinary tags is reset to its first entry and the
        // method returns true; a section already holding that tag is left alone.
        foreach (SectionTagSet g in groups) {
            if (!g.GetSelectedTags().Contains(new Tag(g.Category, ResourceStrings.DecodeString(-412287143)))) {
                update = true;
                g.ResetTags();
            }
        }
        return update;
    }
    internal bool UpdateSectionsFromTags(IList<Tag> tags) {
        bool update = false;
        // Categories with no tags in the input leave their sections unchanged. A category that
        // matches no section makes First throw InvalidOperationException.
        foreach (System.Linq.IGrouping<string, Tag> group in tags.GroupBy(t => t.Category)) {
            SectionTagSet section = groups.First(g => g.Category == group.Key);
            List<Tag> groupTags = group.ToList();
            if (!GUIExtensionMethods.ScrambledEquals(section.GetSelectedTags(), groupTags)) {
                section.SetSelectedTags(group.ToList());
                update = true;
            }
        }
        // The panel's sections are pushed only when some selection changed.
        if (update)
            updategroupFilters();
        return update;
    }
    private void FireSelectionChanged(bool active) {
        ActiveChangedArgs args = new ActiveChangedArgs();
        args.IsActive = active;
        ExtensionMethodsShared.Fire(selectionChanged, args);
    }
    private void ActivatedHandler() {
        // Whether activation is reported depends on the state of filterIgnore, of which SetModel
        // holds a token while it selects.
        if ((bool)filterIgnore) {
            FireSelectionChanged(true);
        }
    }
    private void EffectSelectHandler(EffectIdentifier eff) {
        // When a cue is pending, every selection is written into the cue's Model.
        if (selectingCue != null) {
            selectingCue.Model = eff;
        }
        if ((bool)filterIgnore) {
            FireSelectionChanged(false);
        }
        // In multi-select mode a click toggles the effect's membership, and the highlight is
        // redrawn from the list.
        if (CanEdit() && eff != null) {
            if (GetSelectedEffects().Contains(eff)) {
                MultiSelectSelected(false, eff);
            } else {
                MultiSelectSelected(true, eff);
            }
            Panel.Highlight(GetSelectedEffects());
        }
    }
    #endregion

    #region filter

    public void ResetOverride() {
        // A new, empty Override is passed with instant true.
        SetOverride(new Override(), true);
    }
    /// <summary>
    /// Sets the main window to an override
    /// </summary>
    /// <param name="dudOvr">The override to display</param>
    /// <param name="instant">Whether to display the override itself or a copy</param>
    public void SetOverride(Override dudOvr, bool instant) {
        if (instant) {
            Panel.SetOverride(dudOvr);
            return;
        }
        Panel.SetOverride(SerializeHelper.Clone(dudOvr));
    }
    /// <summary>
    /// Select single effect in main display
    /// </summary>
    /// <param name="eff">The effect to display</param>
    public void SetModel(EffectIdentifier eff) {
        // TrySelect runs first. Only if it fails are the sections reset, and the list is rebuilt
        // only if a reset happened, so an effect hidden by section filters can then be shown.
        // SetEffect runs in either case.
        using (filterIgnore.GetToken()) {
            if (!TrySelectEffect(eff) && UpdateSectionTags()) {
                UpdateEffects();
            }
            Panel.SetEffect(eff);
        }
    }
    private bool TrySelectEffect(EffectIdentifier eff) {
        return Panel.TrySelect(eff);
    }
    public void SetEnabled(bool enable) {
        Panel.SetEnabled(enable);
    }
    public Override GetCurrentOverride() {
        return Panel.GetOverride();
    }
    private void ss_SkipSelect() {
        UpdateEffects();
    }
    #endregion

    #region internal->external

    /// <summary>
    /// Partitions the effects depending on groupings and hands them to the panel
    /// </summary>
    internal void UpdateItems(IList<FireworkEffect> tempList) {
        Contract.Requires(Panel != null);
        Contract.Requires(Panel.GetSelectedRegroup() != null);
        Contract.Requires(tempList != null);
        List<EffectInUI<EffectIdentifier>> items = new List<EffectInUI<EffectIdentifier>>();
        string regroup = string.Empty;

        // With the default regroup, regroup stays empty and no effect is given a group.
        if (!Panel.GetSelectedRegroup().IsDefault())
            regroup = Panel.GetSelectedRegroup().GetValue();

        Dictionary<string, GroupInUI> groupsInUI = new Dictionary<string, GroupInUI>();

        foreach (FireworkEffect effect in tempList) {
            Contract.Assert(effect != null);
            EffectInUI<EffectIdentifier> eiu = new EffectInUI<EffectIdentifier>();
            eiu.Author = effect.Author;
            eiu.Name = effect.Name;
            eiu.Tag = effect.Identifier;

            eiu.ThumbnailIndex = effectThumbnails.GetSlotIndex(effect.MD5Hash);

            items.Add(eiu);
            TagCollection auto = effect.GetAutoTags();
            // Only effects with exactly one tag in the regroup category get a group, and one
            // GroupInUI is shared per tag value. For example, effects tagged [x], [x] and [x, y]
            // give one group x holding the first two, and the third stays ungrouped.
            if (regroup != string.Empty) {
                List<Tag> tags = auto.GetCategory(regroup).InternalList;
                if (tags.Count == 1) {
                    Tag tag = tags[0];
                    if (!groupsInUI.ContainsKey(tag.Value))
                        groupsInUI.Add(tag.Value, new GroupInUI(tag.Value));
                    eiu.Group = groupsInUI[tag.Value];
                }
            }
        }
        Panel.SetEffects(items);
        // The panel's list was just replaced, so the multi-selection is highlighted again.
        if (Panel.IsMultiSelectEnabled() && GetSelectedEffects() != null) {
            Panel.Highlight(GetSelectedEffects());
        }
    }
    internal void SetVisible(bool visible) {
        Panel.GetControl().Visible = visible;
    }
    #endregion

    internal sealed class ActiveChangedArgs
    {
        public bool IsActive;
    }

    /// <summary>
    /// A regroup option shown in the panel
    /// </summary>
    internal sealed class FilterOption
    {
        private string value;

        public FilterOption(string value) {
            SetValue(value);
        }

        /// <summary>
        /// Built from the same string that IsDefault compares against; the first entry of Regroups
        /// uses it too.
        /// </summary>
        public static FilterOption Default = new FilterOption(ResourceStrings.DecodeString(-412289262));

        public string GetValue() {
            return value;
        }
        public void SetValue(string value) {
            this.value = value;
        }
        public bool IsDefault() {
            return GetValue() == ResourceStrings.DecodeString(-412289262);
        }
        /// <summary>
        /// Returns the localized text, while GetValue keeps the raw string that UpdateItems reads.
        /// </summary>
        public override string ToString() {
            Contract.Ensures(Contract.Result<string>() != null);
            return L.Loc(GetValue());
        }
    }

    /// <summary>
    /// The tags of one category and the ones selected for filtering
    /// </summary>
    internal sealed class SectionTagSet
    {
        public readonly string Category;
        public ListSelectionWrapper<Tag> ListSelection;
        private readonly bool hideFirstTag;
        private IList<Tag> allTags;
        private IList<Tag> selectedTags;
        private string label;

        public SectionTagSet(TagCollection tags, string category, string label, bool hideFirstTag) {
            Category = category;
            this.hideFirstTag = hideFirstTag;
            // HideFirstTag is applied to the whole collection before the category's tags are read.
            if (hideFirstTag) {
                tags = tags.HideFirstTag();
            }
            SetAllTags(tags.GetCategory(category).InternalList);
            SetLabel(label);
            // Index 0 always holds this entry, built from the same string that UpdateSectionTags
            // and FilterEffects test; ResetTags and UpdateTags rely on that position.
            GetAllTags().Insert(0, new Tag(category, ResourceStrings.DecodeString(-412287143)));
            SetSelectedTags(new List<Tag>());
            ResetTags();
        }
        public IList<Tag> GetAllTags() {
            return allTags;
        }
        private void SetAllTags(IList<Tag> tags) {
            allTags = tags;
        }
        public IList<Tag> GetSelectedTags() {
            return selectedTags;
        }
        public void SetSelectedTags(IList<Tag> tags) {
            selectedTags = tags;
        }
        public string GetLabel() {
            return label;
        }
        public void SetLabel(string label) {
            this.label = label;
        }
        public IList<FireworkEffect> FilterEffects(IList<FireworkEffect> effects) {
            List<FireworkEffect> filtered = new List<FireworkEffect>();
            // If a selected tag has the first entry's value, the input list is returned unchanged;
            // an empty selection lets no effect through.
            if (GetSelectedTags().Any(t => t.Value == ResourceStrings.DecodeString(-412287143))) {
                return effects;
            }
            foreach (FireworkEffect effect in effects) {
                TagCollection auto = effect.GetAutoTags();
                foreach (Tag tag in GetSelectedTags()) {
                    if (auto.Contains(Category, tag.Value)) {
                        filtered.Add(effect);
                        break;
                    }
                }
            }
            return filtered;
        }
        public string BuildKey() {
            // The key is the category followed by one string, then each selected value followed by
            // a second string.
            string key = Category + ResourceStrings.DecodeString(-412302727);
            foreach (Tag tag in GetSelectedTags()) {
                key = key + tag.Value + ResourceStrings.DecodeString(-412302014);
            }
            return key;
        }
        internal void ResetTags() {
            // Clears the list in place, so a list that was passed to SetSelectedTags is changed
            // too.
            GetSelectedTags().Clear();
            GetSelectedTags().Add(GetAllTags()[0]);
        }
        internal void UpdateTags(TagCollection tags) {
            if (hideFirstTag) {
                tags = tags.HideFirstTag();
            }
            // count is read once, and removing at index 1 count minus one times leaves only index
            // 0. For example, five entries give four removals.
            for (int count = GetAllTags().Count, i = 1; i < count; i++) {
                GetAllTags().RemoveAt(1);
            }
            foreach (Tag tag in tags.InternalList) {
                GetAllTags().Add(tag);
            }
        }
    }
}
