/*
 * Pairs a library folder path with a flag marking whether it is a preset location; both can be
 * changed after construction.
 */
namespace ZalraLix
{
	public class LibraryLocation
	{
		string _path;
		bool _isPreset;

		public LibraryLocation(string path, bool preset)
		{
			this.Path = path;
			this.IsPreset = preset;
		}

		public string Path { 
			get { return this._path; }
			set { this._path = value; }
		}

		public bool IsPreset
		{
			get { return this._isPreset; }
			set { this._isPreset = value; }
		}
	}
}
