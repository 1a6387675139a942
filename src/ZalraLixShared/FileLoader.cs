using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZalraLix;
using System.Linq.Bridge;

#if ZalraLix
using ZalraLixShared;
#endif

namespace ZalraLixShared
{
	/// <summary>
	/// File loader implementation which loads directly from the disk.
	/// </summary>
	public class FileLoader : IFileLoader
	{
		public byte[] GetFile(string filename)
		{
			return File.ReadAllBytes(filename);
		}

		public bool FileExists(string p)
		{
			return File.Exists(p);
		}
	}
}
