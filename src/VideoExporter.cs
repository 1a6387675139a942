using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AviFile;
using PyroSoundLib;
using SlimEngine;
using ZalraLix;

/// <summary>
/// Records a show frame by frame. While it records, the show runs on the exporter's clock
/// (CreateTimer), which moves one video frame on with each frame taken, so the video does not
/// depend on how fast frames are drawn. Each frame goes through Progress (a writer thread when
/// UseMultithreadedExport is set, else in place) to SaveFrameImage. The sound of each frame, the
/// music the sound engine plays at its time, goes into a .wav file, which Close hands to
/// CopyAudioFile.
/// </summary>
internal abstract class VideoExporter : IWrappedItem, IVideoRenderer, IDisposable
{
    /// <summary>
    /// The sound file is mono 16-bit PCM at this rate, as WaveUtil.InsertSilence needs it.
    /// </summary>
    private const int SoundSampleRate = 44100;

    protected readonly VideoExportSettings settings;

    /// <summary>
    /// Where the video is written until MoveOutputFileTo moves it; null for an image sequence,
    /// which is written into its folder directly.
    /// </summary>
    protected string outputFile;

    private readonly Queue<byte[]> audioBuffers;
    private readonly PyroSoundEngine soundEngine;
    private WaveFile sound;
    private string soundFile;
    private int frameNumber;
    private bool outputMoved;
    private bool closed;

    /// <summary>
    /// audioBuffers, when not null, takes the sound of each frame as 16-bit stereo PCM at 44.1 kHz.
    /// </summary>
    protected VideoExporter(VideoExportSettings settings, PyroSoundEngine soundEngine, Queue<byte[]> audioBuffers)
    {
        this.settings = settings;
        this.audioBuffers = audioBuffers;
        this.soundEngine = soundEngine;
        if (settings.UseMultithreadedExport)
        {
            this.Progress = new AviCaptureWriter(this);
        }
        else
        {
            this.Progress = new FrameCaptureHandler(this);
        }
    }

    public VideoExportSettings Settings
    {
        get { return this.settings; }
    }

    /// <summary>
    /// The stage the frames go through first. Its IsFirstFrame is set once the first frames are
    /// written.
    /// </summary>
    public ForwardingBase Progress { get; private set; }

    /// <summary>
    /// The size of the video frames, from the settings' rendering mode.
    /// </summary>
    public Size FrameSize
    {
        get
        {
            switch (this.settings.RenderingMode)
            {
                case VideoRenderingModeEnum.q480p:
                    return new Size(854, 480);
                case VideoRenderingModeEnum.q720p:
                    return new Size(1280, 720);
                case VideoRenderingModeEnum.q1080p:
                    return new Size(1920, 1080);
                case VideoRenderingModeEnum.q4k:
                    return new Size(3840, 2160);
                default:
                    return new Size(640, 360);
            }
        }
    }

    /// <summary>
    /// Whether frames have been taken and the exporter is not closed yet.
    /// </summary>
    public bool IsRunning
    {
        get { return this.frameNumber > 0 && !this.closed; }
    }

    /// <summary>
    /// The number of frames taken so far.
    /// </summary>
    public int GetFrameNumber()
    {
        return this.frameNumber;
    }

    /// <summary>
    /// The clock to run the show on while it is recorded.
    /// </summary>
    public ITimer CreateTimer()
    {
        return new FrameClock(this);
    }

    /// <summary>
    /// Takes the next frame; false when there is none or it could not be written.
    /// </summary>
    public bool Frame(CapturedFrame img, IWin32Window owner)
    {
        if (img == null || this.closed)
        {
            return false;
        }
        img.FrameNr = this.frameNumber;
        int samples = (int)(this.SampleAt(this.frameNumber + 1) - this.SampleAt(this.frameNumber));
        byte[] pcm = this.soundEngine == null ? new byte[samples * 4] : this.soundEngine.MixMusic(this.frameNumber / this.settings.FrameRate, samples);
        if (this.audioBuffers != null)
        {
            lock (this.audioBuffers)
            {
                this.audioBuffers.Enqueue(pcm);
            }
        }
        this.WriteSound(pcm);
        this.frameNumber++;
        bool written = this.Progress.ProcessFrame(img, owner);
        if (written)
        {
            CaptureHelper.LastSuccess = "frame " + img.FrameNr + " handed to the writer";
        }
        return written;
    }

    /// <summary>
    /// The innermost stage: writes the frame.
    /// </summary>
    public override bool ProcessFrame(CapturedFrame frame, IWin32Window owner)
    {
        return this.SaveFrameImage(frame, owner);
    }

    public abstract bool SaveFrameImage(CapturedFrame capturedFrame, IWin32Window parentWindow);

    /// <summary>
    /// Puts the sound file of the recording where the output needs it.
    /// </summary>
    protected abstract void CopyAudioFile(string vout);

    /// <summary>
    /// Waits for the frames still being written; with finishVideo the sound is then added. Later
    /// calls do nothing.
    /// </summary>
    public override void Close(PyroSoundEngine soundEngine, bool finishVideo)
    {
        if (this.closed)
        {
            return;
        }
        this.closed = true;
        this.Progress.Close(soundEngine, finishVideo);
        if (this.sound == null)
        {
            return;
        }
        try
        {
            this.sound.Close();
            if (finishVideo)
            {
                this.CopyAudioFile(this.soundFile);
            }
        }
        finally
        {
            if (File.Exists(this.soundFile))
            {
                File.Delete(this.soundFile);
            }
        }
    }

    /// <summary>
    /// Moves the video file to newLocation, replacing a file there. An image sequence stays in its
    /// folder.
    /// </summary>
    public void MoveOutputFileTo(string newLocation)
    {
        if (this.outputFile == null)
        {
            return;
        }
        if (!File.Exists(this.outputFile))
        {
            throw new FileNotFoundException("The video file was not written.", this.outputFile);
        }
        if (File.Exists(newLocation))
        {
            File.Delete(newLocation);
        }
        File.Move(this.outputFile, newLocation);
        this.outputFile = newLocation;
        this.outputMoved = true;
    }

    /// <summary>
    /// The video file at the place it was moved to, or the folder of an image sequence; null while
    /// the video is only in its temporary file, which Dispose deletes.
    /// </summary>
    public string GetOutputFileName()
    {
        if (this.outputFile == null)
        {
            return this.settings.OutputFolder;
        }
        return this.outputMoved ? this.outputFile : null;
    }

    /// <summary>
    /// Closes the exporter if that has not happened, dropping the video, and deletes a video file
    /// that was not moved to its place.
    /// </summary>
    public void Dispose()
    {
        try
        {
            if (!this.closed)
            {
                this.Close(null, false);
            }
        }
        finally
        {
            if (this.outputFile != null && !this.outputMoved)
            {
                try
                {
                    File.Delete(this.outputFile);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }

    /// <summary>
    /// The first sound sample of a frame, so that the sound is as long as the frames taken.
    /// </summary>
    private long SampleAt(int frame)
    {
        return (long)Math.Round(frame / this.settings.FrameRate * SoundSampleRate);
    }

    /// <summary>
    /// Appends the sound of a frame (16-bit stereo) to the sound file, as the mono mean of its two
    /// sides.
    /// </summary>
    private void WriteSound(byte[] pcm)
    {
        if (this.sound == null)
        {
            this.soundFile = Path.Combine(Path.GetTempPath(), "ZalraLix_sound_" + Guid.NewGuid().ToString("N") + ".wav");
            this.sound = new WaveFile();
            this.sound.CreateWaveFile(this.soundFile, true, SoundSampleRate, 16);
        }
        for (int i = 0; i + 3 < pcm.Length; i += 4)
        {
            int mono = ((short)(pcm[i] | (pcm[i + 1] << 8)) + (short)(pcm[i + 2] | (pcm[i + 3] << 8))) / 2;
            this.sound.WriteSample(new[] { (byte)mono, (byte)(mono >> 8) });
        }
    }

    /// <summary>
    /// The clock of a recorded show: it stands at the number of frames taken divided by the frame
    /// rate, and each frame lasts one frame time.
    /// </summary>
    private sealed class FrameClock : ITimer
    {
        private readonly VideoExporter exporter;

        public FrameClock(VideoExporter exporter)
        {
            this.exporter = exporter;
        }

        public double FrameTimestamp
        {
            get { return this.exporter.frameNumber / this.exporter.settings.FrameRate; }
        }

        public double FrameTime
        {
            get { return 1.0 / this.exporter.settings.FrameRate; }
        }

        public double CurrentTimeExact
        {
            get { return this.FrameTimestamp; }
        }

        public float Speed
        {
            get { return 1f; }
        }

        public ITimer CreateChild()
        {
            return this.CreateChild(1, 0);
        }

        public ITimer CreateChild(double timeSpeed, double startTime)
        {
            return new SlimEngine.Timer(this, this.FrameTimestamp - startTime, timeSpeed);
        }
    }
}
