/*
 * Wraps another item and passes each captured frame on to it. The inherited dirty flag is set only
 * on the first frame, because counter starts at -1, and each frame is marked not in use after the
 * inner call. Close does nothing.
 */
using System.Windows.Forms;

using AviFile;

internal sealed class FrameCaptureHandler : ForwardingBase {
	int counter = -1;

	public FrameCaptureHandler(IWrappedItem inner) : base(inner) {
	}

	public override bool ProcessFrame(CapturedFrame frame, IWin32Window FormToDisable) {
		counter += 1;
		
		if(counter == 0)
			dirty = true; 
		
		bool res = inner.ProcessFrame(frame, FormToDisable);
		frame.InUse = false;
		return res;
	}
	
	public override void Close(PyroSoundLib.PyroSoundEngine _pse, bool UseAudio)
	{
	}
}
