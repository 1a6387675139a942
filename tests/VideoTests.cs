using System;
using System.Drawing;
using System.IO;
using System.Linq;
using SlimEngine;
using Xunit;
using ZalraLix;

public class VideoTests : IDisposable
{
    static readonly string Dir = Path.Combine(Path.GetTempPath(), "VideoTests_" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        if (Directory.Exists(Dir)) Directory.Delete(Dir, true);
    }

    // A tone as 16-bit samples, not silent at its start.
    static short Tone(int i) => (short)(i * 37 % 20000 - 9000);

    // A 4 s show: a 1 s music cue (44.1 kHz mono, the tone) at 1 s, and the 2 s a show adds at its
    // end.
    static string Show()
    {
        L.IsInUnitTestMode = true;
        Program.InitializeLocalization();
        if (GlobalSettings.ApplicationDirectory == null) GlobalSettings.InitializePaths();
        if (GlobalSettings.GetInstance() == null) GC.SuppressFinalize(new GlobalSettings());
        string show = Path.Combine(Dir, "show.zalralix2"), song = Path.Combine(Dir, "song.wav");
        if (File.Exists(show)) return show;
        Directory.CreateDirectory(Dir);
        var wave = new WaveFile();
        wave.CreateWaveFile(song, true, 44100, 16);
        for (int i = 0; i < 44100; i++) wave.WriteSample(BitConverter.GetBytes(Tone(i)));
        wave.Close();
        var choreography = new Choreography { FileName = show };
        choreography.Add(new MusicCue(song) { StartTime = 1 });
        choreography.SaveToFile();
        return show;
    }

    // The main window as Program.Run starts it; start runs on the first frame, and the window
    // closes once that export has ended (at most 300 frames).
    static void Run(RenderJob job, Action<RenderWindow> start)
    {
        var window = new RenderWindow(false, Size.Empty, GlobalSettings.GetInstance());
        window.scriptHost = job;
        window.commandArgs = new string[0];
        window.Show();
        new Framework(window, new Frames(window, start)).Run();
    }

    static void Png(string folder, bool[] saved)
    {
        string show = Show();
        // As OnRenderImagesClick sets it up for images, without its dialogs.
        var settings = new VideoExportSettings(false, VideoRenderingOutput.PNG, new DefaultSceneState());
        settings.SetCopyAudioFile(true);
        settings.ValidateOutput = settings.ShowProgress = false;
        settings.UseMultithreadedExport = true;
        settings.FrameRate = 10;
        settings.RenderingMode = VideoRenderingModeEnum.q360p;
        settings.OutputFolder = folder;
        Run(null, w =>
        {
            w.LoadShowFile(show);
            w.renderer.AddRecordingFinished((ok, file, error, s) => saved[0] = ok);
            w.OpenVideoRenderDialog(settings);
        });
    }

    static int Find(byte[] data, string code)
    {
        int i = 0;
        while (System.Text.Encoding.ASCII.GetString(data, i, 4) != code) i++;
        return i + 4;
    }

    // The sound is silent until the music cue starts at 1 s, then holds the music at the cue's
    // volume (0.5), then is silent again.
    static void AssertMusicFromOneSecond(short[] sound)
    {
        Assert.All(sound.Take(44100), s => Assert.Equal(0, s));
        for (int i = 0; i < 44100; i++)
            Assert.InRange(sound[44100 + i], Math.Round(Tone(i) * 0.5) - 1, Math.Round(Tone(i) * 0.5) + 1);
        Assert.All(sound.Skip(2 * 44100), s => Assert.Equal(0, s));
    }

    static short[] Samples(byte[] data, int start, int count)
    {
        var samples = new short[count / 2];
        Buffer.BlockCopy(data, start, samples, 0, count - count % 2);
        return samples;
    }

    // The audio of an AVI file: the data of its '01wb' chunks in the movi list.
    static short[] AviSound(string file)
    {
        byte[] avi = File.ReadAllBytes(file);
        var pcm = new MemoryStream();
        for (int i = Find(avi, "movi"), size; System.Text.Encoding.ASCII.GetString(avi, i, 4) != "idx1"; i += 8 + size + (size & 1))
        {
            size = BitConverter.ToInt32(avi, i + 4);
            if (System.Text.Encoding.ASCII.GetString(avi, i, 4) == "01wb") pcm.Write(avi, i + 8, size);
        }
        return Samples(pcm.ToArray(), 0, (int)pcm.Length);
    }

    [Fact]
    public void RenderJobRecordsTheShowIntoAnAviOfTheAskedSizeAndRate()
    {
        string outDir = Path.Combine(Dir, "avi");
        Run(new VideoRenderJob(Show(), outDir, "q480p"), null);
        var h = new byte[600];
        using (var avi = File.OpenRead(Path.Combine(outDir, "-412350206.avi"))) avi.Read(h, 0, h.Length);
        int avih = Find(h, "avih") + 4, vids = Find(h, "vids"), auds = Find(h, "auds");
        int frames = BitConverter.ToInt32(h, avih + 16);
        Assert.InRange(frames, 40, 41);
        Assert.Equal(854, BitConverter.ToInt32(h, avih + 32));
        Assert.Equal(480, BitConverter.ToInt32(h, avih + 36));
        Assert.Equal(10, BitConverter.ToInt32(h, vids + 20) / BitConverter.ToInt32(h, vids + 16));
        // The sound lasts as long as the frames, after 1/6 s of silence (44.1 kHz mono).
        Assert.Equal(Math.Round(frames / 10.0 * 44100) + 7350, BitConverter.ToInt32(h, auds + 28));
        AssertMusicFromOneSecond(AviSound(Path.Combine(outDir, "-412350206.avi")).Skip(7350).ToArray());
    }

    [Fact]
    public void ImageSequenceHoldsEveryFrameAndTheSound()
    {
        string outDir = Directory.CreateDirectory(Path.Combine(Dir, "png")).FullName;
        var saved = new bool[1];
        Png(outDir, saved);
        Assert.True(saved[0]);
        // The writer thread may lag behind; the show's end then waits for it, and the frames taken
        // meanwhile are in the sequence too.
        string[] pngs = Directory.GetFiles(outDir, "*.png").OrderBy(f => f).ToArray();
        Assert.InRange(pngs.Length, 30, 300);
        Assert.Equal((pngs.Length - 1).ToString("D7") + ".png", Path.GetFileName(pngs.Last()));
        using (var last = Image.FromFile(pngs.Last())) Assert.Equal(new Size(640, 360), last.Size);
        byte[] wav = File.ReadAllBytes(Path.Combine(outDir, "sound.wav"));
        Assert.Equal(44 + 2 * (long)Math.Round(pngs.Length / 10.0 * 44100), wav.Length);
        AssertMusicFromOneSecond(Samples(wav, 44, wav.Length - 44));
    }

    [Fact]
    public void AFrameThatCannotBeWrittenEndsTheRecordingUnsaved()
    {
        var saved = new[] { true };
        Png(Path.Combine(Dir, "missing"), saved);
        Assert.False(saved[0]);
    }

    [Fact]
    public void RenderJobRefusesAnOutputFolderThatHoldsFiles()
    {
        string full = Path.Combine(Dir, "full"), debug = Path.Combine(Dir, "DEBUG");
        new VideoRenderJob("show", full, "");
        File.WriteAllText(Path.Combine(full, "old.avi"), "");
        Assert.Throws<InvalidOperationException>(() => new VideoRenderJob("show", full, ""));
        new VideoRenderJob("show", full, "", false);
        Directory.CreateDirectory(debug);
        File.WriteAllText(Path.Combine(debug, "old.avi"), "");
        new VideoRenderJob("show", debug, "");
    }

    sealed class Frames : IApplication
    {
        readonly RenderWindow window;
        readonly Action<RenderWindow> start;
        int n;

        public Frames(RenderWindow window, Action<RenderWindow> start)
        {
            this.window = window;
            this.start = start;
        }

        public bool Init() { return window.Init(); }

        public void Frame()
        {
            if (n++ == 0 && start != null) start(window);
            window.Frame();
            if (n > 300 || start != null && !window.renderer.IsExportingVideo()) window.Close();
        }

        public void Terminate() { window.Terminate(); }
    }
}
