using System;
using System.Xml.Serialization;

namespace ZalraLix.Effects
{
    /// <summary>
    /// A value of a piece of metadata.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(StringMetadataValue))]
    public abstract class MetadataValue
    {
        /// <summary>
        /// The value as text.
        /// </summary>
        public abstract string GetText();

        /// <summary>
        /// Sets the value from text.
        /// </summary>
        public abstract void SetText(string text);
    }

    /// <summary>
    /// A piece of metadata that is plain text.
    /// </summary>
    [Serializable]
    public class StringMetadataValue : MetadataValue
    {
        private string value = string.Empty;

        public StringMetadataValue()
        {
        }

        public StringMetadataValue(string value)
        {
            Value = value;
        }

        public string Value
        {
            get { return value; }
            set { this.value = value ?? string.Empty; }
        }

        public override string GetText()
        {
            return value;
        }

        public override void SetText(string text)
        {
            Value = text;
        }

        public override string ToString()
        {
            return value;
        }
    }

    /// <summary>
    /// Named pieces of information about an effect that are not about its look: article codes,
    /// media, notes. Saved with the effect.
    /// </summary>
    [Serializable]
    public class Metadata
    {
        private global::SerializableDictionary<string, MetadataValue> pieces = new global::SerializableDictionary<string, MetadataValue>();

        public global::SerializableDictionary<string, MetadataValue> Pieces
        {
            get { return pieces; }
            set { pieces = value ?? new global::SerializableDictionary<string, MetadataValue>(); }
        }

        /// <summary>
        /// Sets the text of the piece; a missing piece is added only when addIfMissing is set.
        /// </summary>
        public void Set(string key, string text, bool addIfMissing)
        {
            MetadataValue value;
            if (pieces.TryGetValue(key, out value) && value != null)
                value.SetText(text);
            else if (addIfMissing)
                pieces[key] = new StringMetadataValue(text);
        }

        /// <summary>
        /// Adds an empty piece unless there is one with that key.
        /// </summary>
        public void Add(string key)
        {
            if (!pieces.ContainsKey(key))
                pieces.Add(key, new StringMetadataValue());
        }

        public void Remove(string key)
        {
            pieces.Remove(key);
        }

        public bool Contains(string key)
        {
            return pieces.ContainsKey(key);
        }

        /// <summary>
        /// The text of the piece, or an empty string when there is none.
        /// </summary>
        public string GetText(string key)
        {
            MetadataValue value;
            if (pieces.TryGetValue(key, out value) && value != null)
                return value.GetText();
            return string.Empty;
        }
    }

    /// <summary>
    /// The metadata a single cue changes for its effect: a piece in Overrides replaces the
    /// effect's piece of the same key.
    /// </summary>
    [Serializable]
    public class MetadataOverridePerCue
    {
        private Metadata overrides = new Metadata();

        public Metadata Overrides
        {
            get { return overrides; }
            set { overrides = value ?? new Metadata(); }
        }

        public bool IsOverridden(string key)
        {
            return overrides.Contains(key);
        }

        /// <summary>
        /// The text of the piece as the cue has it: its own if it overrides the key, otherwise the
        /// effect's.
        /// </summary>
        public string GetEffectiveMetadataValue(string key, Metadata effectMetadata)
        {
            if (IsOverridden(key))
                return overrides.GetText(key);
            return effectMetadata != null ? effectMetadata.GetText(key) : string.Empty;
        }
    }
}
