using System;

namespace ZalraLix.Choreography_Data_Model
{
    /// <summary>
    /// The selection in a list of show items (fronts, firing modules) that the list editors and
    /// the 3D view share. Setting the selected item tells the other side through
    /// SelectionChanged.
    /// </summary>
    public class CollectionViewstate<T> where T : class
    {
        private T singleSelectedItem;

        public event Action<T> SelectionChanged;

        public CollectionViewstate()
        {
        }

        /// <summary>
        /// The one selected item, or null. Assigning the current item again raises nothing.
        /// </summary>
        public T SingleSelectedItem
        {
            get { return singleSelectedItem; }
            set
            {
                if (!ReferenceEquals(singleSelectedItem, value))
                {
                    singleSelectedItem = value;
                    if (SelectionChanged != null)
                    {
                        SelectionChanged(value);
                    }
                }
            }
        }
    }
}
