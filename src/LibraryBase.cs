using ZalraLix;
using ZalraLixShared.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.IO;
using System.Linq;

/// <summary>
/// Base class of the item libraries
/// </summary>
internal class LibraryBase<T0> : IBaseLibrary<T0>, IBaseLibraryNonGeneric where T0 : ILibraryItem, IFileSerializable, new() {
    /// <summary>
    /// Occurs when an item was put in the library; either by AddOrOverwrite or Add
    /// </summary>
    public event Action<T0> EffectAdded;

    /// <summary>
    /// Occurs when an item was removed from the library
    /// </summary>
    public event Action<T0> EffectRemoved;

    protected BindingList<T0> items = new BindingList<T0>();

    protected readonly String fileDirectory;

    protected LibraryBase(String defaultFilename) {
        this.fileDirectory = defaultFilename;
    }

    /// <summary>
    /// Contains all items
    /// </summary>
    public IList<T0> Items => items;

    /// <summary>
    /// Builds a new list on each call, so callers get a snapshot that later library changes do not
    /// affect.
    /// </summary>
    public IList<BaseIdentifier> AllIDs => Items.Select(itm => itm.BaseID).ToList();

    protected virtual void setFileName(T0 item) {
        // A file name that is already set is kept. Only a missing one gets an auto name under
        // fileDirectory, which has to end in a path separator because the two strings are joined
        // directly.
        if (item.FileName.IsNullOrEmpty()) { //no filename specified explicitly by the user
            item.FileName = this.fileDirectory + this.GetAutoFilename(item);
        }
    }

    public T0 Find(BaseIdentifier id) {
        // A null id returns a blank item, not default(T0). Other ids that do not match anything
        // still return default(T0).
        if (id == null) {
            return CreateEmptyItem();
        }

        return this.Find(id.Author, id.Name);
    }

    public ILibraryItem FindBase(BaseIdentifier id) => this.Find(id);

    protected virtual T0 CreateEmptyItem() {
        // For value types default(T0) is never null, so that value is returned; reference types
        // get a new T0 instead.
        if (default(T0) != null) {
            return default(T0);
        }
        else {
            return new T0();
        }
    }

    public T0 Find(String author, String name) {
        foreach (var eff in items) {
            // Author and name are both matched without regard to case, so "A/x" and "a/X" count as
            // the same item.
            if (eff.BaseID.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && eff.BaseID.Author.Equals(author, StringComparison.OrdinalIgnoreCase)) {
                return eff;
            }
        }
        return default(T0);
    }

    public IList<T0> FindByAuthor(String value) {
        List<T0> result = new List<T0>();
        foreach (T0 eff in Items) {
            if (eff.BaseID.Author.Equals(value, StringComparison.OrdinalIgnoreCase)) {
                result.Add(eff);
            }
        }
        return result;
    }

    /// <summary>
    /// Adds an item to the library.
    /// </summary>
    public void Add(T0 eff) {
        this.Items.Add(eff);
        this.triggerEffectAdded(eff);
    }

    private void triggerEffectAdded(T0 eff) {
        this.EffectAdded?.Invoke(eff); //send event
    }

    public virtual void Remove(T0 item) {
        Contract.Requires(item != null, "effect is not allowed to be null");

        // Removes the library's own instance with the same ID, which may be a different object
        // from item. The event still reports the item that was passed in.
        T0 itemInLib = this.Find(item.BaseID.Author, item.BaseID.Name);

        this.Items.Remove(itemInLib);

        this.triggerEffectRemoved(item);
    }

    private void triggerEffectRemoved(T0 eff) {
        this.EffectRemoved?.Invoke(eff); //send event
    }

    private void internalRemove(T0 eff) {
        Contract.Requires(eff != null, "effect is not allowed to be null");

        // Lookup is by ID and the entry is removed from the list first; the file is then deleted
        // from disk using the name stored on eff.
        T0 foundEff = this.Find(eff.BaseID);

        if (foundEff != null) {
            this.Remove(foundEff);
        }

        if (!eff.FileName.IsNullOrEmpty()) {
            File.Delete(eff.FileName);
        }
    }

    /// <summary>
    /// Replaces an item with the same ID, or adds it when there is none.
    /// </summary>
    public void AddOrOverwrite(T0 eff) {
        // Removing first raises EffectRemoved before EffectAdded, so listeners see a replacement
        // as a remove followed by an add.
        if (this.IDExists(eff.BaseID)) {
            this.Remove(this.Find(eff.BaseID));
            this.AdjustReplacedObject(eff);
        }
        this.Add(eff);
    }

    /// <summary>
    /// Called for an item that replaces one with the same ID, before it is added.
    /// </summary>
    protected virtual void AdjustReplacedObject(T0 item) {
    }

    /// <summary>
    /// Determines if an item is already in our library
    /// </summary>
    public bool IDExists(BaseIdentifier effectID) => !(this.Find(effectID) == null);

    public void SaveDefault(T0 item, bool forceNewFileName) {
        if (forceNewFileName) {
            // Clearing the name makes setFileName build a fresh auto name from the current ID.
            item.FileName = string.Empty;
        }

        this.setFileName(item);

        string dirName = Path.GetDirectoryName(item.FileName);
        if (!Directory.Exists(dirName)) {
            Directory.CreateDirectory(dirName);
        }

        // The file is written before the library is updated. If writing throws, the library stays
        // as it was.
        SerializeHelper.SaveToFile(item);

        this.AddOrOverwrite(item);
    }

    public void Rename(T0 eff, BaseIdentifier newEffectID) {
        // Deletes the old entry and its file before the ID changes, because afterwards the old ID
        // can no longer be found.
        this.internalRemove(eff);

        eff.BaseID.CopyFrom(newEffectID);
        this.Add(eff);

        // Add followed by SaveDefault's AddOrOverwrite removes and re-adds the item, so listeners
        // get add, remove and add.
        this.SaveDefault(eff, true);
    }

    /// <summary>
    /// Example: author "Me", name "Bomb", extension ".fw" gives "Me/Bomb.fw".
    /// </summary>
    public virtual String GetAutoFilename(T0 conf) => conf.BaseID.Author.MakeValidFileName() + "/" + (conf.BaseID.Name + conf.Extension).MakeValidFileName();
}
