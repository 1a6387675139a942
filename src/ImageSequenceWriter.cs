/*
 * Exports video as a numbered PNG sequence into the folder named in the settings, and passes null
 * audio buffers to the base exporter. Each frame's raw pixel buffer is wrapped in a bitmap,
 * converted to 24-bit RGB and saved. The audio file can be copied next to the images as sound.wav.
 */
using PyroSoundLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Diagnostics.Contracts;
using AviFile;

internal sealed class ImageSequenceWriter : VideoExporter
{
    public ImageSequenceWriter(VideoExportSettings aviOutputContext, PyroSoundEngine shared) : base(aviOutputContext, shared, (Queue<byte[]>)null)
    {
        this.outputFolder = aviOutputContext.OutputFolder;
    }

    protected override void CopyAudioFile(string vout)
    {
        // The audio file is copied into the image folder only when the settings ask for it, as they
        // do for the PNG image-sequence output.
        if (this.settings.ShouldCopyAudioFile())
        {
            try
            {
                // File.Copy is called without overwrite, so an existing sound.wav raises
                // IOException, which shows the error dialog instead of propagating.
                File.Copy(vout, Path.Combine(this.outputFolder, "sound.wav"));
            }
            catch (IOException)
            {
                Dialogs.ShowError("Could not save audio file '" + vout + "' in audio directory: " + this.outputFolder, null);
            }
        }
    }

    public override bool SaveFrameImage(CapturedFrame capturedFrame, IWin32Window parentWindow)
    {
        Contract.Requires(capturedFrame != null);
        // The frame number is padded to seven digits, so frame 42 becomes 0000042.png and the
        // names sort in frame order.
        string filename = string.Format("{0:D7}", capturedFrame.FrameNr) + ".png";
        IntPtr scan;
        int num;
        capturedFrame.GetDataPointer(out scan, out num);
        // The bitmap is built over the frame's pointer, stride and pixel format. The clone
        // converted to Format24bppRgb is the image that gets saved.
        using (Bitmap bitmap = new Bitmap(capturedFrame.Width, capturedFrame.Height, capturedFrame.Stride, capturedFrame.PixelFormat, scan))
        {
            using (Bitmap bitmap2 = bitmap.Clone(new Rectangle(0, 0, bitmap.Width, bitmap.Height), PixelFormat.Format24bppRgb))
            {
                bitmap2.Save(Path.Combine(this.outputFolder, filename));
            }
        }
        return true;
    }

    private readonly string outputFolder;
}
