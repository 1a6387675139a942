/*
 * Takes captured frames, moves the output file, and closes given a sound engine.
 */
using System.Windows.Forms;

namespace ZalraLix
{
	public interface IVideoRenderer
	{
		bool Frame(AviFile.CapturedFrame img, IWin32Window owner);

		void MoveOutputFileTo(string newLocation);

		void Close(PyroSoundLib.PyroSoundEngine SoundEngine, bool finishVideo);
	}
}
