using System;
using System.IO;
using System.Windows.Forms;
using AviFile;
using PyroSoundLib;

/// <summary>
/// Records a show into one video file through a recorder (an AviVideoWriter for AVI files). The
/// file is written to the temporary folder; FireworkShow.FinishRecording moves it to its place.
/// </summary>
internal sealed class AviExporter : VideoExporter
{
    private readonly RecorderBase writer;

    public AviExporter(VideoExportSettings settings, PyroSoundEngine soundEngine, RecorderBase writer)
        : base(settings, soundEngine, writer.GetAudioBuffers())
    {
        this.writer = writer;
        this.outputFile = Path.Combine(Path.GetTempPath(), "ZalraLix_video_" + Guid.NewGuid().ToString("N") + ".avi");
        writer.Initialize(this.outputFile, settings);
    }

    public override bool SaveFrameImage(CapturedFrame capturedFrame, IWin32Window parentWindow)
    {
        return this.writer.AddFrame(capturedFrame, parentWindow);
    }

    /// <summary>
    /// Adds the sound file to the video.
    /// </summary>
    protected override void CopyAudioFile(string vout)
    {
        this.writer.AddAudio(vout);
    }

    /// <summary>
    /// Closes the video file after the frames and the sound are in.
    /// </summary>
    public override void Close(PyroSoundEngine soundEngine, bool finishVideo)
    {
        try
        {
            base.Close(soundEngine, finishVideo);
        }
        finally
        {
            this.writer.Finish();
        }
    }
}
