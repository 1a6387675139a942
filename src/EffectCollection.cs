/*
 * Keeps cue items in GroupList groups and hands them out as lights, as flat item lists or as
 * counts. A subclass's Accept does the grouping. Create picks one of the two shown subclasses
 * depending on whether an object selection is given. The readers below all go through the public
 * items field, and GetItems and GetCount treat a null list as empty.
 */
using System;
using SlimDX;
using System.Collections.Generic;
using System.Linq.Bridge;

internal abstract class EffectCollection
{
    #region Existing Fields and Properties.

    /// <summary>
    /// The groups that every reader below draws on. The field is public and not readonly, so other
    /// code can replace it or set it to null.
    /// </summary>
    public GroupList items = new GroupList();

    public GroupList backup = new GroupList();

    protected GroupList pending = new GroupList();

    #endregion

    public abstract GroupList Accept(System.Collections.Generic.IList<CueItem> list);

    protected EffectCollection()
    {
    }

    /// <summary>
    /// Groups this frame's new lights in with the lights still alive from earlier frames.
    /// </summary>
    internal void AddCueLights(System.Collections.Generic.IList<CueItem> cues)
    {
        // The GroupList that Accept returns is dropped here, so only what Accept does to this
        // object's own state lasts.
        this.Accept(cues);
    }

    /// <summary>
    /// The current light groups, as lights.
    /// </summary>
    public IEnumerable<LightSource> LightSources
    {
        get { return this.items.GetLightList(); }
    }

    /// <summary>
    /// Adds every grouped light to target.
    /// </summary>
    internal void CollectItems(System.Collections.Generic.IList<CueItem> target)
    {
        // Items are appended in the order GetAllItems yields them. target is not cleared first, so
        // anything already in it stays.
        foreach (CueItem item in this.items.GetAllItems())
        {
            target.Add(item);
        }
    }

    internal void ClearPending()
    {
        this.pending.Clear();
    }

    public List<CueItem> GetItems()
    {
        var Fronts = new List<CueItem>();

        if (this.items != null)
        {
            Fronts.AddRange(this.items.GetAllItems().Cast<CueItem>());
        }

        return Fronts;
    }

    internal static EffectCollection Create(SlimEngine.ILitObject objectSelection)
    {
        // A null selection yields a NearbyLightGrouper. Any other selection yields a SnapToNearestPoint over that
        // selection.
        if (objectSelection == null)
        {
            return new NearbyLightGrouper();
        }
        else
        {
            return new SnapToNearestPoint(objectSelection);
        }
    }

    public int GetCount()
    {
        if (this.items == null)
        {
            return 0;
        }

        return this.items.Count;
    }

    internal string Describe()
    {
        // Joins the group count and the flat item count with two resource strings, with the number
        // of groups placed before the number of items.
        return this.GetCount() + ResourceStrings.DecodeString(-412305503) + this.GetItems().Count + ResourceStrings.DecodeString(-412305841);
    }

    public int SumRgfCount()
    {
        var y = this.items;
        // Adds up the Children count of each group. An empty group list sums to 0.
        return y.Sum(x => x.Children.Count);
    }

    private sealed class XPositionComparer : IComparer<CueItem>
    {
        protected XPositionComparer()
        {
        }

        public static EffectCollection.XPositionComparer Instance = new EffectCollection.XPositionComparer();

        /// <summary>
        /// Orders items by the X coordinate of GetPosition alone, so two items with equal X compare
        /// as 0 whatever their Y or Z.
        /// </summary>
        public int Compare(CueItem x, CueItem y)
        {
            var x1 = x.GetPosition().X;
            return x1.CompareTo(y.GetPosition().X);
        }
    }
}
