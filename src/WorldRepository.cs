using System;
using System.IO;

using ZalraLix;
using ZalraLix.World;

/// <summary>
/// The library of worlds: the user's worlds, which the world editor saves as .world.xml files
/// under the user worlds folder, and the standard worlds of the program, which are read-only.
/// </summary>
sealed class WorldRepository : LibraryBase<FWWorld>
{
	static WorldRepository instance;

	readonly string worldFileWildcard = "*" + new FWWorld().Extension;

	WorldRepository()
		: base(GlobalSettings.GetInstance().UserWorldsPath)
	{
	}

	/// <summary>
	/// Null until Initialize has run.
	/// </summary>
	public static WorldRepository GetInstance()
	{
		return instance;
	}

	/// <summary>
	/// Loads the worlds once; later calls keep the loaded library. User worlds come before the
	/// standard ones, so a lookup by identifier finds the user's copy first. A file that can't be
	/// read is skipped, and its path and the reason are added to errors.
	/// </summary>
	public static void Initialize(ref string errors)
	{
		if (instance != null)
			return;
		// Loaded worlds link their objects to the library models, so the models come first.
		ModelLibrary.Init();
		var repository = new WorldRepository();
		repository.AddWorldsFromPath(GlobalSettings.GetInstance().UserWorldsPath, false, ref errors);
		repository.AddWorldsFromPath(GlobalSettings.GetInstance().StandardWorldsPath, true, ref errors);
		instance = repository;
	}

	void AddWorldsFromPath(string path, bool readOnly, ref string errors)
	{
		if (!Directory.Exists(path))
			return;
		foreach (string fileName in Directory.GetFiles(path, worldFileWildcard, SearchOption.AllDirectories))
		{
			try
			{
				FWWorld world = SerializeHelper.LoadFromFile<FWWorld>(fileName, null, true);
				world.ReadOnly = readOnly;
				items.Add(world);
			}
			catch (Exception e)
			{
				// Unreadable files and XML that is no world are reported; anything else is a bug.
				if (!(e is IOException || e is UnauthorizedAccessException || e is InvalidOperationException))
					throw;
				errors += fileName + Environment.NewLine + e.Message + Environment.NewLine;
			}
		}
	}
}
