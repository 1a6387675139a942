/*
 * List wrapper that raises ItemAdded after each Add and ItemRemoved after each removal that
 * actually happened, so views can follow changes. Enumeration, counting and lookups go straight to
 * the inner list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalraLix
{
   public class MVCCollection<ItemType> : IMVCCollection<ItemType>, IEnumerable<ItemType>
   {
      #region IMVCCollection<ItemType> Members

      /// <summary>
      /// Handlers are not serialized with the collection.
      /// </summary>
      [field: NonSerialized]
      public event Action<ItemType> ItemAdded;

      [field: NonSerialized]
      public event Action<ItemType> ItemRemoved;

      public void Add(ItemType item)
      {
         items.Add(item);

         if (ItemAdded != null)
            ItemAdded(item);
      }

      public void Remove(ItemType item)
      {
         // No event is raised when the item was not present.
         if (items.Remove(item) && ItemRemoved != null)
            ItemRemoved(item);
      }

      public void Clear()
      {
         // Walks backwards so removals do not shift the items still to visit, and each removal
         // raises ItemRemoved.
         for (int i = items.Count - 1; i >= 0; i--)
         {
            Remove(items[i]);
         }
      }

      #endregion

      #region IEnumerable<ItemType> Members

      public IEnumerator<ItemType> GetEnumerator()
      {
         return items.GetEnumerator();
      }

      #endregion

      #region IEnumerable Members

      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
      {
         return items.GetEnumerator();
      }

      #endregion

      #region IList<ItemType> Members

      public int IndexOf(ItemType item)
      {
         return items.IndexOf(item);
      }

      public void RemoveAt(int index)
      {
         // Removes the first item equal to items[index], which can sit at a lower index when there
         // are duplicates.
         this.Remove(items[index]);
      }

      #endregion

      #region ICollection<ItemType> Members


      public bool Contains(ItemType item)
      {
         return items.Contains(item);
      }

      public int Count
      {
         get { return items.Count; }
      }

      public bool IsReadOnly
      {
         get { return false; }
      }
      #endregion

      private IList<ItemType> items = new List<ItemType>();
   }
}
