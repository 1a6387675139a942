/*
 * Declares small UI contracts: an item's full-assignment flag, a tree change event, and a struct
 * carrying a seek time.
 */
using System.Diagnostics.CodeAnalysis;

namespace ZalraLix.UI
{
    public interface IMyListeditorItem
    {
        bool IsFullyAssigned { get; }
    }

    public interface IMyTree
    {
        event System.Action Changed;
    }

    /// <summary>
    /// The suppression silences the warning about a value type that does not override equality.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
    public struct SeekEventArgs
    {
        public float Time;
    }
}
