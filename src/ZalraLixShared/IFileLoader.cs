namespace ZalraLixShared
{
	/// <summary>
	/// Source of named files: the disk (FileLoader) or a packed resource file (ResourceFiles).
	/// </summary>
	public interface IFileLoader
	{
		/// <summary>
		/// The whole content of the file; what a missing file gives depends on the loader.
		/// </summary>
		byte[] GetFile(string filename);

		bool FileExists(string filename);
	}
}
