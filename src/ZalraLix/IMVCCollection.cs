using System;

namespace ZalraLix
{
    /// <summary>
    /// used to mirror a ShellCollection for the ShellCollectionView
    /// basically, it announces: Item x was added/removed
    /// </summary>
    /// <typeparam name="ItemType"></typeparam>
    interface IMVCCollection<ItemType>
    {
        /// <summary>
        /// Raised per item on Add and Remove so a mirroring view stays in step; Clear has no event
        /// of its own.
        /// </summary>
        event Action<ItemType> ItemAdded;
        event Action<ItemType> ItemRemoved;
        void Add(ItemType item);
        void Remove(ItemType item);
        void Clear();
    }
}
