/*
 * Loads firework effects from every configured library location into a bindable list when
 * constructed, then serves lookups, adds, removals, renames and saves on that list. Before
 * loading, if the per-user init version is lower than the running assembly's version, the
 * constructor moves user-folder effects that duplicate standard-folder ones into the
 * deleted-effects folder and records the new version. Lookups match author and name ignoring case
 * and return the first hit. The Find overload that takes an Override caches one processed variant
 * per override on the base effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Reflection;
using ZalraLix.UI;

namespace ZalraLix.Effects
{
    public class EffectLibrary
    {
        /// <summary>
        /// This is the backing BindingList itself, so adding through Items does not raise
        /// EffectAdded; Add does.
        /// </summary>
        public IList<FireworkEffect> Items
        {
            get
            {
                return effects;
            }
        }

        public event Action<FireworkEffect> EffectAdded;
        private GlobalSettings settings;
        private BindingList<FireworkEffect> effects = new BindingList<FireworkEffect>();
        /// <summary>
        /// Read from the global settings in the constructor; each entry supplies a folder path and
        /// a preset flag.
        /// </summary>
        private IEnumerable<LibraryLocation> Locations;
        /// <summary>
        /// A mask of "*" followed by the effect extension, shared by loading and the duplicate
        /// check.
        /// </summary>
        private readonly string searchPattern = "*" + new FireworkEffect().Extension;

        #region Constructor

        public EffectLibrary()
        {
            // Makes the cleanup run once per program version: while the stored version is below
            // the assembly's, it runs, and then the current version is stored so later starts skip
            // it.
            if (GlobalSettings.CurrentUserSettings.EffectLibInitWork.IsLowerThan(SerializeHelper.GetVersion(Assembly.GetExecutingAssembly())))
            {
                RemoveDuplicates();
                GlobalSettings.CurrentUserSettings.EffectLibInitWork = SerializeHelper.GetVersion(Assembly.GetExecutingAssembly());
            }

            Locations = GlobalSettings.Instance.EffectLibraryLocations;
            foreach (LibraryLocation location in Locations)
            {
                string effectpath = location.Path;
                // A missing folder is created; if that fails, the error is logged and the location
                // is skipped, so one bad path does not stop the rest from loading.
                if (!Directory.Exists(location.Path))
                {
                    try
                    {
                        Directory.CreateDirectory(location.Path);
                    }
                    catch (Exception e)
                    {
                        Dialogs.LogException(e);
                        continue;
                    }
                }

                // Searches subfolders too, which finds the per-author folders that SaveDefault
                // writes into.
                foreach (string file in Directory.GetFiles(effectpath, searchPattern, SearchOption.AllDirectories))
                {
                    // This is a plain string prefix test on the path, so any file under the
                    // deleted-effects path is skipped.
                    if (file.StartsWith(GlobalSettings.Instance.DeletedEffectPath))
                        continue;
                    try
                    {
                        // A null result is not added to the list, but it still reaches the version
                        // check first.
                        FireworkEffect fe = SerializeHelper.LoadFromFile<FireworkEffect>(file, null, true);
                        GlobalSettings.CheckVersionMismatch(fe);

                        if (fe != null)
                        {
                            // Effects from preset locations are marked read-only.
                            if (location.IsPreset)
                            {
                                fe.ReadOnly = true;
                            }

                            effects.Add(fe);
                        }
                    }
                    catch (Exception e)
                    {
                        // A file that fails to load shows an error naming it, and loading
                        // continues with the next file.
                        Dialogs.ShowError("Cannot load Effect File. Maybe it was created with a new version of ZalraLix? " + file, e, null);
                    }
                }
            }
        }

        #endregion Constructor

        /// <summary>
        /// For each listed subfolder present under both the user and standard paths, a user file
        /// whose bare name also exists in the standard folder is moved to the deleted-effects
        /// folder. Only the top level is compared, by name alone. For example, user JD/x matching
        /// standard JD/x ends up as deleted/x. Paths are joined by concatenation, so the base paths
        /// need a trailing separator.
        /// </summary>
        private void RemoveDuplicates()
        {
            // previous sources dirs; will be deleted
            string[] sDirsToCheck = {
                "JD",
                "examplezero",
                "example",
                "SAMPLEUSER",
                "Unknown",
            };

            foreach (var sDir in sDirsToCheck)
			{
                var sCheckEffDir = GlobalSettings.Instance.UserEffectPath + sDir;
                var sEffDir = GlobalSettings.Instance.StandardEffectPath + sDir;
                if (Directory.Exists(sCheckEffDir) && Directory.Exists(sEffDir))
                {
                    string[] sFilesInStdDir = Directory.GetFiles(sEffDir, searchPattern);
                    string[] sFilesInUserDir = Directory.GetFiles(sCheckEffDir, searchPattern);
                    // for every user file: if the same file exists in the std dir, remove it from the user dir
                    foreach (var sCheckFile in sFilesInUserDir)
                    {
                        var fileWithoutPath = System.IO.Path.GetFileName(sCheckFile);
                        var sFoundStdFile = sFilesInStdDir.FirstOrDefault(sFile => System.IO.Path.GetFileName(sFile) == fileWithoutPath);
                        if (sFoundStdFile != null)
                        {
                            // found a duplicate in std dir
                            try
                            {
                                // if in deleted folder there is not a file with same name, move file ot deleted effects folder
                                if (!Directory.Exists(GlobalSettings.Instance.DeletedEffectPath))
                                {
                                    Directory.CreateDirectory(GlobalSettings.Instance.DeletedEffectPath);
                                }
                                // The target is the deleted folder plus the bare name, so if that
                                // name is already there the user copy is deleted instead of moved.
                                var sToDeleteEffectDir = GlobalSettings.Instance.DeletedEffectPath + fileWithoutPath;
                                if (System.IO.File.Exists(sToDeleteEffectDir))
                                    System.IO.File.Delete(sCheckFile);
                                else
                                    System.IO.File.Move(sCheckFile, sToDeleteEffectDir);
                            }
                            catch (Exception ex)
                            {
                                // A failure is logged, and the check moves on to the next user
                                // file.
                                Dialogs.LogException(ex);
                                continue;
                            }
                        }
                    }
                }
			}
        }

        /// <summary>
        /// Finds Effect with the specified Identifier and applies the passed override to it
        /// The found instance keeps the modified copy in its Overrides, which is returned.
        /// </summary>
        public FireworkEffect Find(EffectIdentifier model, Override ovr)
        {
            FireworkEffect fe = Find(model);

            // With no match, a null override, or one that changes nothing, the library instance
            // itself is returned.
            if (fe != null && ovr != null && !ovr.DoesNotChangeAnything)
            {
                // look in the lib whether there is already an effect with the same Override
                if (fe.Overrides.ContainsKey(ovr) == true)
                {
                    return fe.Overrides[ovr];
                }
                else
                {
                    FireworkEffect editableEffectToSend = SerializeHelper.Clone(fe, null);
                    Override OverrideClone = SerializeHelper.Clone(ovr);
                    OverrideClone.Process(editableEffectToSend);
                    // The processed variant is stored on the base effect, so the next call with an
                    // equal override takes the cached branch.
                    fe.Overrides.Add(OverrideClone, editableEffectToSend);
                    return editableEffectToSend;
                }
            }

            return fe;
        }

        /// <summary>
        /// Matches on the identifier's author and name only.
        /// </summary>
        public FireworkEffect Find(EffectIdentifier model)
        {
            return Find(model.Author, model.Name);
        }

        /// <summary>
        /// Returns the first effect whose name and author both match, ignoring case under the
        /// invariant culture, or null. For example, author "ab" and name "Red" match "AB" and
        /// "red".
        /// </summary>
        public FireworkEffect Find(string author, string name)
        {
            return effects.FirstOrDefault(effect => effect.Identifier.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase) && effect.Identifier.Author.Equals(author, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Returns a new list of every effect whose author matches, ignoring case; the list is
        /// empty if none match.
        /// </summary>
        internal IList<FireworkEffect> FindByAuthor(string author)
        {
            List<FireworkEffect> result = new List<FireworkEffect>();
            foreach (FireworkEffect e in Items)
            {
                if (e.Identifier.Author.Equals(author, StringComparison.InvariantCultureIgnoreCase)) result.Add(e);
            }
            return result;
        }

        public void Add(FireworkEffect effect)
        {
            Items.Add(effect);
            OnEffectAdded(effect);
        }

        private void OnEffectAdded(FireworkEffect effect)
        {
            if (EffectAdded != null)
            {
                EffectAdded(effect);
            }
        }

        /// <summary>
        /// Removes the effect from the list only; its file on disk stays.
        /// </summary>
        public void Remove(FireworkEffect effect)
        {
            Items.Remove(effect);
        }

        /// <summary>
        /// Also deletes the effect's file when it has a file name.
        /// </summary>
        private void RemoveAndDelete(FireworkEffect effect)
        {
            Remove(effect);
            if (effect.FileName != null)
            {
                File.Delete(effect.FileName);
            }
        }

        /// <summary>
        /// Removes the first entry with the same author and name, then appends the given effect and
        /// raises EffectAdded.
        /// </summary>
        internal void AddOrOverwrite(FireworkEffect fireworkEffect)
        {
            if (IDExists(fireworkEffect.Identifier))
            {
                Remove(Find(fireworkEffect.Identifier)); // remove old instance
            }
            Add(fireworkEffect);
        }

        internal bool IDExists(EffectIdentifier ID)
        {
            return Find(ID) != null;
        }

        /// <summary>
        /// Clears the cached override variants, then sets the file to the user path plus an author
        /// folder, "/", and the name with its extension, each made a valid file name. The path
        /// comes from BaseID, while the list replacement uses Identifier. The file is saved before
        /// the list is updated.
        /// </summary>
        internal void SaveDefault(FireworkEffect fireworkEffect)
        {
            fireworkEffect.Overrides.Clear();
            fireworkEffect.FileName = GlobalSettings.Instance.UserEffectPath + Utility.MakeValidFileName(fireworkEffect.BaseID.Author) + "/" + Utility.MakeValidFileName(fireworkEffect.BaseID.Name + fireworkEffect.Extension);
            SerializeHelper.SaveToFile(fireworkEffect);
            AddOrOverwrite(fireworkEffect);
        }

        /// <summary>
        /// Deletes the old file under the old identifier and assigns the new one. SaveDefault then
        /// writes a new file, and its AddOrOverwrite step leaves one list entry for this object.
        /// </summary>
        internal void Rename(FireworkEffect effectToEdit, EffectIdentifier newId)
        {
            RemoveAndDelete(effectToEdit);
            effectToEdit.Identifier = newId;
            Add(effectToEdit);
            SaveDefault(effectToEdit);
        }

        /// <summary>
        /// Appends each effect's auto tags to a new collection through AddRange.
        /// </summary>
        internal TagCollection GetAllTags()
        {
            TagCollection result = new TagCollection();
            foreach (FireworkEffect effect in Items)
            {
                result.AddRange(effect.GetAutoTags());
            }
            return result;
        }
    }
}
