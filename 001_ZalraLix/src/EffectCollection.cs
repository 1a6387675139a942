using System;
using SlimDX;
using System.Collections.Generic;
using System.Linq.Bridge;

/// <summary>
/// Holds the current items together with backup and pending sets. Subclasses build the item set
/// from a list.
/// </summary>
internal abstract class EffectCollection
{
    #region Existing Fields and Properties.

    public ry items = new ry();

    public ry backup = new ry();

    protected ry pending = new ry();

    #endregion

    public abstract ry __need080dae51f88cb73f85a71(System.Collections.Generic.IList<rr> list);

    protected EffectCollection()
    {
    }

    internal void ClearPending()
    {
        this.pending.Clear();
    }

    public List<rr> GetItems()
    {
        var Fronts = new List<rr>();

        if (this.items != null)
        {
            // A null item set yields an empty list rather than throwing.
            Fronts.AddRange(this.items.uot().Cast<rr>());
        }

        return Fronts;
    }

    internal static EffectCollection Create(SlimEngine.ILitObject objectSelection)
    {
        // A null selection yields a cb. Any other selection yields a SnapToNearestPoint over that
        // selection.
        if (objectSelection == null)
        {
            return new cb();
        }
        else
        {
            return new SnapToNearestPoint(objectSelection);
        }
    }

    public int GetCount()
    {
        // Counts zero when there is no item set.
        if (this.items == null)
        {
            return 0;
        }

        return this.items.Count;
    }

    internal string Describe()
    {
        return this.GetCount() + ResourceStrings.DecodeString(-412305503) + this.GetItems().Count + ResourceStrings.DecodeString(-412305841);
    }

    public int SumRgfCount()
    {
        // Totals the child counts across all items.
        var y = this.items;
        return y.Sum(x => x.Children.Count);
    }

    /// <summary>
    /// Orders items by the X of the returned position. Equal X compares as zero, so this comparer
    /// leaves the order among ties open.
    /// </summary>
    private sealed class XPositionComparer : IComparer<rr>
    {
        protected XPositionComparer()
        {
        }

        public static EffectCollection.XPositionComparer Instance = new EffectCollection.XPositionComparer();

        public int Compare(rr x, rr y)
        {
            var x1 = x.__nae3a5a04b091b630ef0182ad().X;
            return x1.CompareTo(y.__nae3a5a04b091b630ef0182ad().X);
        }
    }
}
