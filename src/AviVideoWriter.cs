/*
 * Writes captured frames to an AVI file through AviManager. Initialize opens the manager on the
 * output path. The first AddFrame creates the video stream from that frame, and later calls append
 * frames to that stream. AddAudio adds a prepared wave file as an audio stream, and Finish closes
 * the file. The calls must come in that order, because AddFrame and AddAudio use the manager that
 * Finish sets to null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using ZalraLix;
using AviFile;

internal sealed class AviVideoWriter : RecorderBase
{
    public AviVideoWriter()
    {
    }

    internal override void Initialize(string videoOutVideoFile, VideoExportSettings aviOutputContext)
    {
        Contract.Requires(aviOutputContext != null);
        this.Log("Created new aviManager.");
        this.outputFile = videoOutVideoFile;
        this.settings = aviOutputContext;
        this.aviManager = new AviManager(videoOutVideoFile, false);
        // The first AddFrame asserts this flag, so Initialize must run before any frame is added.
        this.initialized = true;
    }

    internal override bool AddFrame(CapturedFrame capturedFrame, IWin32Window parentWindow)
    {
        this.Log("Called addFrame.");
        if (!this.firstFrameAdded)
        {
            // The flag is set before the try, so creating the stream is attempted only once, even
            // when that attempt fails.
            this.firstFrameAdded = true;
            try
            {
                this.Log("Adding audio stream");
                Contract.Assert(this.initialized);
                this.videoStream = this.aviManager.AddVideoStream(true, this.settings.FrameRate, capturedFrame, parentWindow, this.settings.UseCodecCompression);
                this.Log("Added video 0");
                // This check runs after the stream is created. Its exception leaves the method,
                // because only CodecNotAvailableException is caught here.
                if (!File.Exists(this.outputFile))
                {
                    throw new InvalidOperationException("The file '" + this.outputFile + "' does not exist.");
                }
            }
            catch (CodecNotAvailableException)
            {
                // A missing codec shows an error and returns false, so the caller learns that no
                // video will be saved.
                this.Log("Video codec failed on first frame, not saving video.");
                RecorderBase.ShowCodecError("");
                return false;
            }
            if (this.videoStream == null)
            {
                return false;
            }
        }
        else
        {
            Contract.Assert(this.videoStream != null);
            this.videoStream.AddFrame(capturedFrame);
        }
        return true;
    }

    internal override void Finish()
    {
        this.Log("Called saveFile.");
        // The null check lets Finish run more than once without failing.
        if (this.aviManager != null)
        {
            this.aviManager.Close();
        }
        this.aviManager = null;
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    internal override void AddAudio(string vOutFile)
    {
        Contract.Assert(true);
        this.Log("Inserting silence waveform...");
        // The silence-padded copy goes next to the input with a ".pcm" suffix. The input is then
        // deleted, and a failed delete is ignored.
        string text = vOutFile + ".pcm";
        WaveUtil.InsertSilence(vOutFile, text, 0.16666667f);
        try
        {
            File.Delete(vOutFile);
        }
        catch
        {
        }
        // This uses the open manager, so AddAudio has to run before Finish. The temporary copy is
        // deleted afterwards, and a failure there is also ignored.
        this.aviManager.AddAudioStream(text, 0);
        try
        {
            File.Delete(text);
        }
        catch
        {
        }
    }

    internal override Queue<byte[]> GetAudioBuffers()
    {
        return null;
    }

    private bool firstFrameAdded;

    private AviManager aviManager;

    private VideoStream videoStream;

    private VideoExportSettings settings;

    private string outputFile;

    private bool initialized;
}
