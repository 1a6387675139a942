using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using ZalraLix;
using ZalraLix.Effects;
using ZalraLix.UI;

/// <summary>
/// The effects panel as a control: a search box, the tag sections to filter by, the regrouping,
/// the calibre override and the list of effects with their thumbnails. In multi-select mode the
/// entries carry check boxes.
/// </summary>
internal sealed class EffectListView : UserControl, EffectsPanel
{
    private readonly TextBox searchBox;
    private readonly ComboBox regroupBox;
    private readonly ComboBox overrideBox;
    private readonly FlowLayoutPanel sectionsPanel;
    private readonly ListView listView;

    private readonly List<EffectInUI<EffectIdentifier>> effects = new List<EffectInUI<EffectIdentifier>>();
    private Action<EffectIdentifier> effectSelected;
    private Action effectActivated;
    private Action skipSelect;
    private Action overridden;
    private Action<EffectIdentifier, bool> effectModified;
    private Action regroupChanged;
    private EffectIdentifier current;
    private bool multiSelect;
    /// <summary>
    /// Set while this class changes items or selections itself, so the events that result are not
    /// forwarded to the handlers.
    /// </summary>
    private bool updating;

    public EffectListView()
    {
        searchBox = new TextBox { Dock = DockStyle.Top };
        // Every keystroke rebuilds the list and then notifies skipSelect.
        searchBox.TextChanged += (sender, e) => { ShowEffects(); if (skipSelect != null) skipSelect(); };

        regroupBox = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        regroupBox.SelectedIndexChanged += (sender, e) => { if (!updating && regroupChanged != null) regroupChanged(); };

        overrideBox = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        overrideBox.Items.Add(L.Loc("Calibre as in the effect"));
        foreach (ShellSizeOverride.DiameterEnum size in Enum.GetValues(typeof(ShellSizeOverride.DiameterEnum)))
            overrideBox.Items.Add(size);
        // Index 0 means no override. Indices 1 onward are the DiameterEnum values in enum order,
        // which GetOverride relies on.
        overrideBox.SelectedIndex = 0;
        overrideBox.SelectedIndexChanged += (sender, e) => { if (!updating && overridden != null) overridden(); };

        sectionsPanel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, WrapContents = true };

        listView = new ListView
        {
            Dock = DockStyle.Fill,
            View = View.LargeIcon,
            MultiSelect = false,
            HideSelection = false,
            ShowGroups = true,
        };
        listView.SelectedIndexChanged += OnListSelectionChanged;
        listView.ItemActivate += (sender, e) => { if (effectActivated != null) effectActivated(); };
        listView.ItemChecked += OnItemChecked;

        // Docking is applied from the last-added control, so searchBox ends up topmost and
        // listView, added first, fills what is left.
        Controls.Add(listView);
        Controls.Add(sectionsPanel);
        Controls.Add(overrideBox);
        Controls.Add(regroupBox);
        Controls.Add(searchBox);
        Size = new Size(400, 500);
    }

    #region Properties the designer of the effect selector sets

    /// <summary>
    /// Whether the panel picks the effects of a two-step cue: then several effects are ticked.
    /// </summary>
    public bool TwoStepSelection { get; set; }

    /// <summary>
    /// The cue whose effect is being picked; null when none.
    /// </summary>
    public object CueObject { get; set; }

    public EffectIdentifier SelectedEffectID
    {
        get { return Current(); }
        set { SetEffect(value); }
    }

    #endregion

    public bool IsTwoStepTest
    {
        get { return TwoStepSelection; }
    }

    /// <summary>
    /// Puts the keyboard focus into the search box.
    /// </summary>
    public void SearchBoxFocus()
    {
        searchBox.Focus();
        searchBox.SelectAll();
    }

    public void SetSections(ICollection<EffectsPanelPresenter.SectionTagSet> sections)
    {
        // The old boxes are disposed as well, since Clear alone leaves them undisposed.
        sectionsPanel.SuspendLayout();
        foreach (Control c in sectionsPanel.Controls)
            c.Dispose();
        sectionsPanel.Controls.Clear();
        foreach (EffectsPanelPresenter.SectionTagSet section in sections)
            sectionsPanel.Controls.Add(CreateSectionBox(section));
        sectionsPanel.ResumeLayout();
    }

    /// <summary>
    /// One box per section: ticking tags filters by them; with none ticked the section resets to
    /// its catch-all tag.
    /// </summary>
    private Control CreateSectionBox(EffectsPanelPresenter.SectionTagSet section)
    {
        var box = new GroupBox { Text = section.GetLabel(), Size = new Size(180, 120) };
        var list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        foreach (Tag tag in section.GetAllTags())
            list.Items.Add(tag, section.GetSelectedTags().Contains(tag));
        list.ItemCheck += (sender, e) =>
        {
            // Deferred so CheckedItems already holds the new state. Without a handle the action
            // runs at once and sees the state before the click.
            BeginInvokeIfPossible(() =>
            {
                var selected = new List<Tag>();
                foreach (object item in list.CheckedItems)
                    selected.Add((Tag)item);
                if (selected.Count == 0)
                {
                    section.ResetTags();
                }
                else
                {
                    // The live tag collection is refilled in place rather than replaced.
                    section.GetSelectedTags().Clear();
                    foreach (Tag tag in selected)
                        section.GetSelectedTags().Add(tag);
                }
                if (skipSelect != null) skipSelect();
            });
        };
        box.Controls.Add(list);
        return box;
    }

    /// <summary>
    /// ItemCheck fires before the check state changes, so the new state is read afterwards.
    /// </summary>
    private void BeginInvokeIfPossible(Action action)
    {
        if (IsHandleCreated)
            BeginInvoke(action);
        else
            action();
    }

    public void SetEffects(IList<EffectInUI<EffectIdentifier>> items)
    {
        effects.Clear();
        effects.AddRange(items);
        ShowEffects();
    }

    /// <summary>
    /// Shows the effects whose name or author contains the search text, in their groups.
    /// </summary>
    private void ShowEffects()
    {
        // Rebuilding raises selection events; updating keeps them from reaching effectSelected.
        updating = true;
        listView.BeginUpdate();
        listView.Items.Clear();
        listView.Groups.Clear();
        var groups = new Dictionary<GroupInUI, ListViewGroup>();
        string search = searchBox.Text.Trim();
        foreach (EffectInUI<EffectIdentifier> effect in effects)
        {
            // Case-insensitive substring match on name or author; a blank or all-space search
            // shows every effect. For example, "rose" matches the name "Red Rose" or the author
            // "Rosen".
            if (search.Length > 0 && !Contains(effect.Name, search) && !Contains(effect.Author, search))
                continue;
            var item = new ListViewItem(effect.Name) { Tag = effect.Tag, ImageIndex = effect.ThumbnailIndex, ToolTipText = effect.Author };
            if (effect.Group != null)
            {
                ListViewGroup group;
                // Groups are created lazily, in the order their first effect appears; effects
                // without a group stay ungrouped.
                if (!groups.TryGetValue(effect.Group, out group))
                {
                    group = new ListViewGroup(effect.Group.Name);
                    groups.Add(effect.Group, group);
                    listView.Groups.Add(group);
                }
                item.Group = group;
            }
            listView.Items.Add(item);
            // Reselects the remembered effect if it survives the filter.
            if (current != null && current.Equals(effect.Tag))
                item.Selected = true;
        }
        listView.EndUpdate();
        updating = false;
    }

    private static bool Contains(string text, string part)
    {
        // A null name or author never matches.
        return text != null && text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
    }

    public void SetOverride(Override value)
    {
        updating = true;
        // Null, or an override without a shell size, shows index 0.
        if (value == null || value.ShellSize == null)
            overrideBox.SelectedIndex = 0;
        else
            overrideBox.SelectedItem = value.ShellSize.DiameterPreset;
        updating = false;
    }

    public Override GetOverride()
    {
        var result = new Override();
        // Index 0 leaves ShellSize null, meaning the effect's own calibre.
        if (overrideBox.SelectedIndex > 0)
            result.ShellSize = new ShellSizeOverride((ShellSizeOverride.DiameterEnum)overrideBox.SelectedItem);
        return result;
    }

    public EffectIdentifier Current()
    {
        return current;
    }

    public void SetEffect(EffectIdentifier effect)
    {
        // An effect that is not in the list is still remembered, so a later ShowEffects selects it
        // once it appears.
        if (!TrySelect(effect))
            current = effect;
    }

    public bool TrySelect(EffectIdentifier effect)
    {
        // Null selects nothing. Only the first matching item is selected, and effectSelected is
        // not raised.
        if (effect == null)
            return false;
        foreach (ListViewItem item in listView.Items)
        {
            if (effect.Equals(item.Tag))
            {
                updating = true;
                item.Selected = true;
                item.EnsureVisible();
                updating = false;
                current = effect;
                return true;
            }
        }
        return false;
    }

    public void Highlight(IList<EffectIdentifier> highlighted)
    {
        updating = true;
        foreach (ListViewItem item in listView.Items)
            item.Checked = highlighted != null && highlighted.Contains((EffectIdentifier)item.Tag);
        updating = false;
    }

    public bool IsMultiSelectEnabled()
    {
        return multiSelect;
    }

    public void SetMultiSelect(bool enabled)
    {
        multiSelect = enabled;
        listView.CheckBoxes = enabled;
        // A multi-select choice starts with no item selected: Mono's ListView raises
        // SelectedIndexChanged again for one left selected when its handle is created.
        if (enabled)
        {
            current = null;
            listView.SelectedItems.Clear();
        }
    }

    private void OnListSelectionChanged(object sender, EventArgs e)
    {
        // An emptied selection keeps the last current effect. MultiSelect is off, so index 0 is
        // the only selected item.
        if (updating || listView.SelectedItems.Count == 0)
            return;
        current = (EffectIdentifier)listView.SelectedItems[0].Tag;
        if (effectSelected != null) effectSelected(current);
    }

    private void OnItemChecked(object sender, ItemCheckedEventArgs e)
    {
        // Checks reach effectModified only in multi-select mode, and never while updating.
        if (updating || !multiSelect)
            return;
        if (effectModified != null) effectModified((EffectIdentifier)e.Item.Tag, e.Item.Checked);
    }

    /// <summary>
    /// Handlers are combined and never removed; every registered handler is called.
    /// </summary>
    public void OnEffectSelected(Action<EffectIdentifier> handler)
    {
        effectSelected += handler;
    }

    public void OnEffectActivated(Action handler)
    {
        effectActivated += handler;
    }

    public void OnSkipSelect(Action handler)
    {
        skipSelect += handler;
    }

    public void OnOverridden(Action handler)
    {
        overridden += handler;
    }

    public void OnEffectModified(Action<EffectIdentifier, bool> handler)
    {
        effectModified += handler;
    }

    public void OnRegroupChanged(Action handler)
    {
        regroupChanged += handler;
    }

    public EffectsPanelPresenter.FilterOption GetSelectedRegroup()
    {
        return regroupBox.SelectedItem as EffectsPanelPresenter.FilterOption;
    }

    public void SetSelectedRegroup(EffectsPanelPresenter.FilterOption regroup)
    {
        // Not wrapped in updating, so a changed selection raises regroupChanged.
        regroupBox.SelectedItem = regroup;
    }

    public void SetRegroupItems(EffectsPanelPresenter.FilterOption[] regroups)
    {
        updating = true;
        // Clearing drops the current selection; updating keeps that from raising regroupChanged.
        regroupBox.Items.Clear();
        regroupBox.Items.AddRange(regroups);
        updating = false;
    }

    public Control GetControl()
    {
        return this;
    }

    /// <summary>
    /// Whether the calibre override may be changed.
    /// </summary>
    public void SetEnabled(bool enabled)
    {
        overrideBox.Enabled = enabled;
    }

    public void SetThumbnails(DynamicImageList images)
    {
        // Each item's ImageIndex, taken from ThumbnailIndex, refers to this image list.
        listView.LargeImageList = images.InternalImageList;
    }
}
