using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using ZalraLix;
using ZalraLix.Effects;
using ZalraLix.Serialization;
using ZalraLixShared;

namespace ZalraLix.Effects
{
    /// <summary>
    /// Caches effect thumbnails keyed by content hash in an image list, and persists them to a file
    /// as a sequence of serialized Entry records.
    /// </summary>
    sealed class LazyThumbnailCache : IDisposable
    {
        /// <summary>
        /// Called on event of new Thumbnail available
        /// </summary>
        public Action<ThumbnailChange> ThumbnailChanged;

        /// <summary>
        /// Underlying imagelist holding bitmaps
        /// </summary>
        public readonly DynamicImageList Images;

        #region StorageClass
        [Serializable]
        public sealed class Entry
        {
            Hash16Byte key;
            Thumbnail thumbnail;
            public Entry()
            {

            }

            public Hash16Byte GetHash() { return key; }
            public void SetHash(Hash16Byte value) { key = value; }
            public Thumbnail GetThumbnail() { return thumbnail; }
            public void SetThumbnail(Thumbnail value) { thumbnail = value; }
        }
        #endregion

        public LazyThumbnailCache(Size size, ColorDepth cs)
        {
            Images = new DynamicImageList(cs, size);
        }

        #region GUI Members
        /// <summary>
        /// Maps the hash of an effect to its slot in the image list.
        /// </summary>
        Dictionary<Hash16Byte, CacheSlot> Mapping = new Dictionary<Hash16Byte, CacheSlot>();

        /// <summary>
        /// Maps an effect identifier to the hash of its thumbnail.
        /// </summary>
        Dictionary<EffectIdentifier, Hash16Byte> OnlineMapping = new Dictionary<EffectIdentifier, Hash16Byte>();


        #endregion

        public sealed class CacheSlot
        {
            public int Index;
            public CacheSlot(int index) { Index = index; }
        }

        /// <summary>
        /// Loads all thumbnails in the given file that belong to an effect of the given library.
        /// </summary>
        /// <param name="file">the filename thumbnail file to load</param>
        [System.Diagnostics.DebuggerNonUserCode]
        [System.Diagnostics.DebuggerStepThrough]
        internal void LoadEntries(string file, FireworkEffectLibrary library)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new ThumbnailBinder();
            Dictionary<Hash16Byte, Unused> relevantItems = library.BuildHashLookup();

            // Opened with FileMode.Open, so a missing file throws to the caller and nothing is
            // loaded.
            using (FileStream stream = File.Open(file, FileMode.Open, FileAccess.Read)) // If missing: throw exception it doesn't exist yet...
            {
                try
                {
                    while (true)
                    {
                        // Records are read back to back until deserialization fails. A
                        // SerializationException ends the loop, so the last record read, or a
                        // corrupt one, stops loading.
                        Entry entry = (Entry)formatter.Deserialize(stream);
                        try
                        {
                            try
                            {
                                // Reading Width makes an unusable bitmap throw ArgumentException.
                                // Such entries are skipped, and the finally block still disposes
                                // them.
                                var dummy = entry.GetThumbnail().Bitmap.Width;
                            }
                            catch (ArgumentException)
                            {
                                continue;
                            }
                            // Only hashes present in the given library are kept. The others are
                            // dropped without being stored.
                            if (relevantItems.ContainsKey(entry.GetHash()))
                            {
                                this.StoreThumbnail(entry.GetHash(), entry.GetThumbnail(), null);
                            }
                        }
                        finally
                        {
                            if (entry != null && entry.GetThumbnail() != null && entry.GetThumbnail().Bitmap != null)
                                entry.GetThumbnail().Bitmap.Dispose();
                        }
                    }
                }
                catch (SerializationException) // When stream has reached its end.
                {
                }
            }

            // Must run after all thumbnails are stored, because it only maps effects whose hash is
            // already in Mapping.
            UpdateOnlineMapping(library);
        }

        private void UpdateOnlineMapping(FireworkEffectLibrary library)// Depends on the Thumbnails loaded. Run that function after.
        {
            using (IEnumerator<FireworkEffect> items = library.GetItemEnumerator())
            {
                while (items.MoveNext())
                {
                    var eff = items.Current;
                    if (Mapping.ContainsKey(eff.MD5Hash))
                        OnlineMapping[eff.Identifier] = eff.MD5Hash;
                }
            }
        }
        /// <summary>
        /// Copies the thumbnails of the given cache into this cache.
        /// </summary>
        /// <param name="tc"></param>
        public void ImportThumbnails(LazyThumbnailCache tc, FireworkEffectLibrary library)
        {
            foreach (var kvp in tc.Mapping)
            {
                try
                {
                    // The clone is disposed after StoreThumbnail returns, so the source cache
                    // keeps its own bitmap.
                    using (Bitmap b = (Bitmap)tc.FetchThumbnail(kvp.Key).Bitmap.Clone()) // Clone bitmap so it is not destroyed when ThumbnailCache is.
                        StoreThumbnail(kvp.Key, new Thumbnail(b), null);
                }
                catch (ArgumentException)
                {
                }
            }
            UpdateOnlineMapping(library);
        }

        /// <summary>
        /// Saves all thumbnails to the given file.
        /// </summary>
        /// <param name="file"></param>
        public void SaveToFile(string file)
        {
            // Writing goes to a temporary file first, so the existing file is replaced only after
            // every entry is written.
            string tmpFile = file + SlimEngine.MyRandom.GetInt(1000) + ".tmp";
            BinaryFormatter formatter = new BinaryFormatter();
            using (FileStream stream = File.Open(tmpFile, FileMode.Create))
            {
                foreach (var item in Mapping)
                {
                    var tn = FetchThumbnail(item.Key);
                    if (tn != null)
                    {
                        var entry = new Entry();
                        entry.SetHash(item.Key);
                        entry.SetThumbnail(tn);
                        formatter.Serialize(stream, entry);
                    }
                }
            }
            if (File.Exists(file))
                File.Delete(file);

            File.Move(tmpFile, file);

            try
            {
                File.Delete(tmpFile);
            }
            catch (IOException)
            {
            }
        }

        public int GetSlotIndex(Hash16Byte thumbnail)
        {
            if (Mapping.ContainsKey(thumbnail))
                return Mapping[thumbnail].Index;

            return -1;
        }
        /// <summary>
        /// Retrieves a specific thumbnail.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public Thumbnail FetchThumbnail(Hash16Byte key)
        {
            // Wraps the bitmap held in the image list slot for this key.
            if (Mapping.ContainsKey(key))
                return new Thumbnail((Bitmap)Images[GetSlotIndex(key)]);
            return null;
        }

        /// <summary>
        /// Updates or inserts a new thumbnail in the cache
        /// </summary>
        /// <param name="key">Hash of the effect</param>
        /// <param name="t">new thumbnail</param>
        /// <param name="replaceIdentifier">Optional: identifier of an effect whose thumbnail slot is reused.</param>
        public void StoreThumbnail(Hash16Byte key, Thumbnail t, EffectIdentifier replaceIdentifier)
        {
            int setIndex;
            // When the identifier is known, its slot is overwritten in place and the old hash is
            // unmapped. The image list then does not grow as an effect's thumbnail changes.
            if (replaceIdentifier != null && OnlineMapping.ContainsKey(replaceIdentifier))
            {
                var ident = OnlineMapping[replaceIdentifier];
                setIndex = Mapping[ident].Index;

                Images.ReplaceAt(setIndex, t.Bitmap);
                Mapping.Remove(ident);
                OnlineMapping[replaceIdentifier] = key;
            }
            else
                setIndex = Images.Add(t.Bitmap);


            // A plain store of an existing hash adds a new slot and repoints the mapping; the old
            // slot stays in the list.
            Mapping[key] = new CacheSlot(setIndex);

            // Subscribers receive the slot index so they can refresh that image.
            ThumbnailChanged.Fire(new ThumbnailChange() { ThumbnailHash = key, ThumbnailData = t, SlotIndex = setIndex });
        }

        /// <summary>
        /// Removes all thumbnails from the cache.
        /// </summary>
        public void Clear()
        {
            // Both maps and the image list are reset together so indices stay consistent.
            Mapping.Clear();
            Images.Recreate();
            this.OnlineMapping.Clear();
        }

        internal bool ContainsHash(Hash16Byte hash)
        {
            return GetSlotIndex(hash) != -1;
        }

        #region IDisposable Members

        public void Dispose()
        {
            Images.Dispose();
        }

        #endregion
        public struct ThumbnailChange
        {
            public Hash16Byte ThumbnailHash;
            public Thumbnail ThumbnailData;
            public int SlotIndex;
        }

        /// <summary>
        /// Restricts the types that may be read from a thumbnail file.
        /// </summary>
        private sealed class ThumbnailBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Returns null instead of throwing for unknown types, and those are rejected just
                // below.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowed(type))
                    throw new SerializationException("Unexpected type in thumbnail file: " + typeName);
                return type;
            }

            /// <summary>
            /// Accepts arrays of allowed types, primitives, strings, core-library value types, and
            /// types from the assemblies of Entry, Hash16Byte, Thumbnail and Bitmap. Delegates are
            /// always refused.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                if (type.IsPrimitive || type == typeof(string))
                    return true;
                if (typeof(Delegate).IsAssignableFrom(type))
                    return false;
                if (type.IsValueType && type.Assembly == typeof(object).Assembly)
                    return true;
                var assembly = type.Assembly;
                return assembly == typeof(Entry).Assembly
                    || assembly == typeof(Hash16Byte).Assembly
                    || assembly == typeof(Thumbnail).Assembly
                    || assembly == typeof(Bitmap).Assembly;
            }
        }
    }

}
