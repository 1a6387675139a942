namespace ZalraLix.UI
{
    /// <summary>
    /// An effect as a list shows it: name, author, thumbnail slot and group. Tag is what identifies
    /// the effect behind the entry.
    /// </summary>
    public class EffectInUI<T>
    {
        public EffectInUI()
        {
            ThumbnailIndex = -1;
        }

        public string Name { get; set; }

        public string Author { get; set; }

        public T Tag { get; set; }

        /// <summary>
        /// Slot of the thumbnail in the image list; -1 when there is none.
        /// </summary>
        public int ThumbnailIndex { get; set; }

        /// <summary>
        /// The group the entry is shown in; null for none.
        /// </summary>
        public GroupInUI Group { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// A named group of entries in an effect list.
    /// </summary>
    public class GroupInUI
    {
        public GroupInUI(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
