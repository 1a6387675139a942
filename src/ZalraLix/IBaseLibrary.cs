/*
 * Typed library of items that are both ILibraryItem and IFileSerializable. Items are looked up by
 * BaseIdentifier or by author and name, and the library offers add, remove, overwrite, rename and
 * save operations plus EffectAdded and EffectRemoved events. FindBase, inherited from
 * IBaseLibraryNonGeneric, gives the untyped lookup.
 */
using System;
using System.Collections.Generic;

namespace ZalraLix
{
	public interface IBaseLibrary<T> : IBaseLibraryNonGeneric where T : global::ILibraryItem, IFileSerializable
	{
		T Find(global::BaseIdentifier model);

		T Find(string author, string name);

		IList<T> FindByAuthor(string author);

		void Add(T effect);

		void Remove(T effect);

		void AddOrOverwrite(T item);

		bool IDExists(global::BaseIdentifier ID);

		void SaveDefault(T item, bool reassignFilename);

		void Rename(T effectToEdit, global::BaseIdentifier newId);

		string GetAutoFilename(T obj);

		IList<T> Items { get; }

		IList<global::BaseIdentifier> AllIDs { get; }

		event Action<T> EffectAdded;

		event Action<T> EffectRemoved;
	}
}
