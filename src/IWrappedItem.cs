using System.Windows.Forms;
using AviFile;
using PyroSoundLib;

/// <summary>
/// A stage that recorded frames pass through on their way into the video or image files. Wrappers
/// (ForwardingBase) hand each frame on to the item they hold; the innermost item writes it.
/// </summary>
internal abstract class IWrappedItem
{
    /// <summary>
    /// Takes one frame; false means it could not be written and the recording should stop.
    /// </summary>
    public abstract bool ProcessFrame(CapturedFrame frame, IWin32Window owner);

    /// <summary>
    /// Ends the recording after the last frame; finishVideo is false when the result is dropped.
    /// </summary>
    public abstract void Close(PyroSoundEngine soundEngine, bool finishVideo);
}
