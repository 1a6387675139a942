using System;
using System.Collections;
using System.Collections.Generic;

namespace ZalraLix.Effects
{
    /// <summary>
    /// A label of an effect, such as Color/Red or Author/John, by which the effect library filters
    /// and groups. Two tags are equal when category and value are.
    /// </summary>
    [Serializable]
    public sealed class Tag : IEquatable<Tag>
    {
        private readonly string category;
        private readonly string value;

        public Tag(string category, string value)
        {
            this.category = category ?? string.Empty;
            this.value = value ?? string.Empty;
        }

        public string Category
        {
            get { return category; }
        }

        public string Value
        {
            get { return value; }
        }

        public bool Equals(Tag other)
        {
            return other != null && other.category == category && other.value == value;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Tag);
        }

        public override int GetHashCode()
        {
            return category.GetHashCode() ^ (value.GetHashCode() * 397);
        }

        /// <summary>
        /// The value, as lists show it.
        /// </summary>
        public override string ToString()
        {
            return value;
        }
    }

    /// <summary>
    /// The tags of one or more effects, each tag once, in the order they were first added.
    /// </summary>
    public sealed class TagCollection : IEnumerable<Tag>
    {
        private readonly List<Tag> tags = new List<Tag>();

        /// <summary>
        /// The tags themselves; changes to this list change the collection.
        /// </summary>
        public List<Tag> InternalList
        {
            get { return tags; }
        }

        public int Count
        {
            get { return tags.Count; }
        }

        /// <summary>
        /// Adds the tag unless the collection has it already.
        /// </summary>
        public void Add(string category, string value)
        {
            Add(new Tag(category, value));
        }

        public void Add(Tag tag)
        {
            if (tag != null && !tags.Contains(tag))
                tags.Add(tag);
        }

        public void AddRange(IEnumerable<Tag> range)
        {
            foreach (Tag tag in range)
                Add(tag);
        }

        public bool Contains(string category, string value)
        {
            return tags.Contains(new Tag(category, value));
        }

        public bool Contains(Tag tag)
        {
            return tags.Contains(tag);
        }

        /// <summary>
        /// A new collection with the tags of the given category.
        /// </summary>
        public TagCollection GetCategory(string category)
        {
            var result = new TagCollection();
            foreach (Tag tag in tags)
            {
                if (tag.Category == category)
                    result.tags.Add(tag);
            }
            return result;
        }

        /// <summary>
        /// A new collection without the first tag of each category, for lists that show a
        /// category's leading entry elsewhere.
        /// </summary>
        public TagCollection HideFirstTag()
        {
            var result = new TagCollection();
            var seenCategories = new HashSet<string>();
            foreach (Tag tag in tags)
            {
                if (seenCategories.Add(tag.Category))
                    continue;
                result.tags.Add(tag);
            }
            return result;
        }

        public IEnumerator<Tag> GetEnumerator()
        {
            return tags.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Category and value of the tags that node types give themselves.
    /// </summary>
    internal static class Tags
    {
        /// <summary>
        /// The category of the sound an effect makes.
        /// </summary>
        public const string Redness1 = "Audio";

        /// <summary>
        /// Crackling sound.
        /// </summary>
        public const string SoundCrackle = "Crackling";
    }

    /// <summary>
    /// Names of effects and node types, as keys of the localisation.
    /// </summary>
    internal static class TW
    {
        internal static class EffectNames
        {
            public const string StarPistil = "StarPistil";
            public const string CracklingPoppingFlowers = "CracklingPoppingFlowers";
        }
    }
}
