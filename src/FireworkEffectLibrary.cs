/*
 * Loads effect files from a list of library folders into the library's items, serves lookups by
 * identifier, and imports effects from an online collection into a new folder. Override variants
 * are derived on demand and cached on the base effect. Before loading, a migration step guarded by
 * a version in user settings moves user effects that share a file name with a preset effect into
 * the deleted-effects folder. The loader later skips that folder, and a failure in one file is
 * added to the caller's list instead of stopping the load.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;

using ZalraLix;
using ZalraLix.Effects;
using ZalraLix.Online;
using ZalraLix.Serialization;
using ZalraLixOnline.Transfer;
using ZalraLixShared;

sealed class FireworkEffectLibrary : LibraryBase<FireworkEffect>, IBaseLibrary<FireworkEffect>, IEffectLibrary, IBaseLibraryNonGeneric
{
	/// <summary>
	/// The search pattern is "*" plus the extension of a newly created FireworkEffect; both the
	/// loader and the migration use it.
	/// </summary>
	readonly string /*!*/ effectFileWildcard = @"*" + /*!*/ new FireworkEffect().Extension;

	/// <summary>
	/// Pairs a file path with the exception raised while loading it; ToString joins a decoded
	/// heading, the path and the error report on separate lines.
	/// </summary>
	public sealed class LoadFailure
	{
		string filePath;
		Exception error;

		public LoadFailure(string filePath, Exception exc) {
			SetError(exc);
			SetFilePath(filePath);
		}

		public string GetFilePath() {
			return filePath;
		}

		public void SetFilePath(string value) {
			filePath = value;
		}

		public Exception GetError() {
			return error;
		}

		public void SetError(Exception value) {
			error = value;
		}

		public override string ToString() {
			Contract.Ensures(Contract.Result<string>() != null);
			string result = ResourceStrings.DecodeString(-412290526) + Environment.NewLine + GetFilePath() +
				Environment.NewLine +
				Dialogs.addErrorToReport(GetError());
			return result;
		}
	}


	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
	public FireworkEffectLibrary(System.Collections.Generic.List<LibraryLocation> libraryLocations, string libraryPathNonPreset, List<LoadFailure> allWarningsReference)
		: base(libraryPathNonPreset)
	{
		// Runs the migration when the recorded version is lower in major/minor than the executing
		// assembly's version, then records that version, so it repeats only after a major/minor
		// change; with no user settings it is skipped.
		if (GlobalSettings.CurrentUserSettings != null && GlobalSettings.CurrentUserSettings.EffectLibInitWork.IsLowerThanMajorMinor(SerializeHelper.GetVersion(Assembly.GetExecutingAssembly()))) {
			removeDuplicatesInUserLibAndCopyPreset();
			GlobalSettings.CurrentUserSettings.EffectLibInitWork = SerializeHelper.GetVersion(Assembly.GetExecutingAssembly());
		}
		
		foreach (LibraryLocation location in libraryLocations)
		{
			string path = location.Path;

			// A missing folder is created first; if that fails, the exception is reported and the
			// location is skipped without a file scan.
			if (!Directory.Exists(location.Path))
			{
				try
				{
					Directory.CreateDirectory(location.Path);
				}
				catch (Exception exc)
				{
					Dialogs.DebugExceptionHandler(exc);
					continue;
				}
			}

			foreach (String fileName in Directory.GetFiles(path, effectFileWildcard, SearchOption.AllDirectories)) {

                // Files under the deleted-effects path are never loaded, which keeps effects moved
                // there by the migration out of the library.
                if( GlobalSettings.GetInstance() != null &&
                    fileName.StartsWith(GlobalSettings.GetInstance().DeletedEffectPath)) {
					continue;
				}

				try
				{
					FireworkEffect effect = FireworkEffect.LoadFromFile(fileName);
					
					GlobalSettings.CheckVersionMismatch(effect);
					
					if (effect != null)
					{
						// Effects from preset locations are marked read-only, and
						// GetUserEditableEffects filters on this flag.
						if (location.IsPreset)
							effect.ReadOnly = true;

						items.Add(effect);
					}
				}
				catch (Exception exc)
				{
					// An exception while loading or version-checking one file is recorded with its
					// path, and the scan goes on with the next file.
					allWarningsReference.Add(new LoadFailure(fileName, exc));
				}
			}
		}
	}

	void removeDuplicatesInUserLibAndCopyPreset()
	{
		// Only these subfolders are compared between the user and standard effect paths; paths are
		// joined by plain concatenation, so the base paths must end in a separator.
		string[] subDirsToFix = {
			@"Consumer/",
			@"Professional/",
			@"Quantum/",
			@"Shell/",
			@"LegacyPackage/",
		};

		foreach (string subfolder in subDirsToFix) {
			if (Directory.Exists(GlobalSettings.GetInstance().UserEffectPath + subfolder) &&
			    Directory.Exists(GlobalSettings.GetInstance().StandardEffectPath + subfolder)) {
				
				var presetFilesInFolder = Directory.GetFiles(GlobalSettings.GetInstance().StandardEffectPath + subfolder, effectFileWildcard);
				var userFilesInFolder = Directory.GetFiles(GlobalSettings.GetInstance().UserEffectPath + subfolder, effectFileWildcard);
				
				foreach (string userFile in userFilesInFolder) {
					var fileName = Path.GetFileName(userFile);
					// Find files in preset folder that has the same name
					var presetMatch = presetFilesInFolder.FirstOrDefault(x => Path.GetFileName(x) == fileName);
					if (presetMatch != null) {
						try {
							if (!Directory.Exists(GlobalSettings.GetInstance().DeletedEffectPath)) {
								Directory.CreateDirectory(GlobalSettings.GetInstance().DeletedEffectPath);
							}

							string deletePath = GlobalSettings.GetInstance().DeletedEffectPath + fileName;
							// If the deleted folder already holds a file of that name, the user
							// file is deleted so the earlier copy is kept; otherwise it is moved
							// there. A failure is reported and the loop goes on.
							if (File.Exists(deletePath)) {
								File.Delete(userFile);
							} else {
								File.Move(userFile, deletePath);
							}
						} catch (Exception deleteException) {
							Dialogs.DebugExceptionHandler(deleteException);
						}
					}
				}
			}
		}
	}


	#region BaseLibrary Members

	/// <summary>
	/// Returns null for an unknown identifier, and the base effect itself when no override is given
	/// or it changes nothing. Otherwise the cloned override is applied to a clone of the base
	/// effect, and the result is cached in the base effect's Overrides under that override clone.
	/// </summary>
	public FireworkEffect Find(BaseIdentifier id, Override ovr) {
		FireworkEffect baseEffect = Find(id);
		if (baseEffect != null) {
			if (ovr != null && !ovr.DoesNotChangeAnything) {  // Lookup in already created overrides
				if (baseEffect.Overrides.ContainsKey(ovr)) {
					return baseEffect.Overrides[ovr];
				} else {

					// or create a new overridden effect.
					FireworkEffect newEffect = SerializeHelper.Clone(baseEffect);
					Override ovrClone = SerializeHelper.Clone(ovr);

					ovrClone.Process(newEffect);
					baseEffect.Overrides.Add(ovrClone, newEffect);

					return newEffect;
				}
			} else {	// no override is given or it does not change anything -> return the effect itself.
				return baseEffect;
			}
		}
		return null;
	}

	internal void ImportOnlineEffects(Collection collection, LazyThumbnailCache imageCache, out IList<string> duplicates, out int newCount) {
		duplicates = new List<string>();
		newCount = 0;
		
		FireworkEffect effect;
		// Create new folder
		String folderName = fileDirectory + @"Online\" +
			"-bid " + Utility.MakeValidFileName(ExtensionMethodsShared.Left(collection.Details.Name, 30)) + " " +
			"-vf " + Utility.MakeValidFileName(ExtensionMethodsShared.Left(collection.Details.Uploader, 30)) + @"\";

		Directory.CreateDirectory(folderName);

		foreach (var onlineEffect in collection.Effects) {
			effect = FireworkEffect.LoadFromText(onlineEffect.XmlCode);

			// Don't add duplicates
			if (this.IDExists(effect.Identifier)) {
				// Give back a list of original effect names
				duplicates.Add(effect.Identifier.ToString());
			} else {
				// Add to EffectLibrary
				this.Add(effect);

				// Set sources
				effect.EffectSource = new EffectSourceInfo(collection.Details);
				effect.FileName = folderName + Utility.MakeValidFileName(effect.Name + effect.Extension);

				this.SaveDefault(effect, false);

        		// Add online thumbnail
				using (var thumb = new MemoryStream(onlineEffect.Thumbnail)) {
            		imageCache.StoreThumbnail(effect.MD5Hash,
            		                    new Thumbnail((Bitmap) Image.FromStream(thumb)),	// new Thumbnail from Image using Memorystream
	             		               effect.Identifier);
				}

				newCount++;
			}
		}
	}

	/// <summary>
	/// A replaced effect loses its cached override variants, because they were derived from its
	/// previous content.
	/// </summary>
	protected override void AdjustReplacedObject(FireworkEffect adapter) {
		adapter.Overrides.Clear();
		base.AdjustReplacedObject(adapter);
	}
	#endregion

	#region IEffectLibrary Members

	public TagCollection GetAllTags() {
		TagCollection tags = new TagCollection();
		foreach (FireworkEffect effect in Items)
			tags.AddRange(effect.GetAutoTags());
		return tags;
	}

	/// <summary>
	/// Returns the effects not marked read-only, which leaves out every effect loaded from a preset
	/// location.
	/// </summary>
	internal IList<FireworkEffect> GetUserEditableEffects() {
		var result = new List<FireworkEffect>();
		foreach (FireworkEffect item in Items) {
			if (!item.ReadOnly) {
				result.Add(item);
			}
		}
		return result;
	}

	internal bool ContainsHash(Hash16Byte hash) {
		var innerHash = hash;
		return Items.Any(c => c.MD5Hash.Equals(innerHash));
	}
	public IEnumerator<FireworkEffect> GetItemEnumerator() {
		return Items.GetEnumerator();
	}
	
	/// <summary>
	/// Distinct comes before ToDictionary because ToDictionary throws on a duplicate key, and two
	/// effects can share a hash.
	/// </summary>
	internal Dictionary<Hash16Byte, /*!*/ Unused> BuildHashLookup() {
		return Items
			.Select(i => i.MD5Hash)
			.Distinct()
			.ToDictionary(h => h, h => new Unused());
	}
	
	internal bool ContainsCollectionId(int id) {
		// Effects without an EffectSource are skipped.
		return Items .Any(c => c.EffectSource != null && c.EffectSource.Collection.ID == id);
	}
	#endregion
}
