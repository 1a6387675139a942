using System;
using System.Linq;
using ZalraLix.Effects;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using PyroSoundLib;
using SlimEngine;
using Xunit;
using ZalraLix;

public class StartTests
{
    [Fact]
    public void MainWindowRunsFramesUntilClosed()
    {
        TestProgram.Start();
        var window = new RenderWindow(false, new Size(640, 480), GlobalSettings.GetInstance());
        window.commandArgs = new string[0];
        var app = new FrameCounter(window);
        window.Show();
        new Framework(window, app).Run();
        // The default FrameCounter closes the window on frame 5.
        Assert.True(app.Frames >= 5);
        Assert.True(window.IsDisposed || window.IsClosing);
    }

    [Fact]
    public void TrialClockIsStoredAndGoesOnAcrossStarts()
    {
        TestProgram.Start();
        // With the license log deleted, this run counts as a first start.
        System.IO.File.Delete(GlobalSettings.GetInstance().LicenseLogPath);
        bool isTrial;
        long first;
        PyroSoundEngine.GetVersionInfo(new Version(2, 3), DateTime.UtcNow, out isTrial, out first);
        Assert.True(isTrial);
        // The returned value, XORed with the constant, is read as a DateTime in binary form.
        DateTime left = DateTime.FromBinary(first ^ 2238879079L);
        Assert.True(left.TimeOfDay > TimeSpan.Zero);

        // Thirty seconds less, stored through GetCPUUsage; the next GetVersionInfo must hand back
        // exactly this value.
        long later = left.AddSeconds(-30).ToBinary() ^ 2238879079L;
        PyroSoundEngine.GetCPUUsage(later);
        long again;
        PyroSoundEngine.GetVersionInfo(new Version(2, 3), DateTime.UtcNow, out isTrial, out again);
        Assert.Equal(later, again);
    }

    [Fact]
    public void WrongKeysAreRefused()
    {
        TestProgram.Start();
        Assert.False(ActivationForm.IsKeyAccepted(string.Empty));
        // A key of the right shape but the wrong content is refused like an empty one.
        Assert.False(ActivationForm.IsKeyAccepted("ABCDE-FGHIJ-KLMNO-PQRST-UVWXY-Z1234-56789"));
        Assert.False(LicenseCheck.IsRegistered());
    }

    [Fact]
    public void TrialClockCountsDownAndTrialOverScreenComesAtZero()
    {
        TestProgram.Start();
        long saved = MainForm.clockBinary;
        // Ten minutes on the clock, in the same XORed binary form.
        MainForm.clockBinary = new DateTime(1, 1, 1, 0, 10, 0).ToBinary() ^ 2238879079L;
        PyroSoundEngine.ThreadedLoading = true;
        Dialogs.FlushLog();
        var window = new RenderWindow(false, new Size(640, 480), GlobalSettings.GetInstance());
        window.commandArgs = new string[0];
        // Runs until ThreadedLoading turns false, for at most 2000 frames; the finally block sets
        // it back to true.
        var app = new FrameCounter(window, 2000, () => !PyroSoundEngine.ThreadedLoading);
        window.Show();
        try
        {
            new Framework(window, app).Run();
            Assert.True(app.SawCountdown);
            Assert.False(PyroSoundEngine.ThreadedLoading);
            Assert.Contains("TrialOverScreen_jp", typeof(Dialogs.LogFile).GetField("pending", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Dialogs.Log).ToString());
        }
        finally
        {
            MainForm.clockBinary = saved;
            PyroSoundEngine.ThreadedLoading = true;
        }
    }

    // Benchmark mode (its switch): the shipped benchmark show plays, and the results box reports
    // the deviation and maximum of the timed frames.
    [Fact]
    public void BenchmarkReportsStatisticsOfItsTimedFrames()
    {
        TestProgram.Start();
        string folder = Environment.CurrentDirectory;
        Environment.CurrentDirectory = System.IO.Path.GetDirectoryName(typeof(MainForm).Assembly.Location); // the benchmark shows' folder
        Dialogs.FlushLog();
        var window = new RenderWindow(false, new Size(640, 480), GlobalSettings.GetInstance());
        window.commandArgs = new string[0];
        window.benchmarkMode = true;
        window.keepRecoverFile = false; // the played show is then not offered for saving at the end
        window.Show();
        Func<string> log = () => typeof(Dialogs.LogFile).GetField("pending", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Dialogs.Log).ToString();
        try
        {
            new Framework(window, new FrameCounter(window, 2000, () => log().Contains("-412298326:"))).Run(); // the box's caption
        }
        finally
        {
            Environment.CurrentDirectory = folder;
        }
        string[] box = log().Split('\n');
        // Invariant culture parses '.' decimals whatever the machine's culture; Single demands
        // exactly one line per key.
        Func<string, double> value = key => double.Parse(box.Single(l => l.StartsWith(key)).Substring(key.Length).Trim(), System.Globalization.CultureInfo.InvariantCulture);
        Assert.True(value("-412298261") > 0); // standard deviation
        Assert.True(value("-412298364") > 0); // maximum
        Assert.True(value("-412298295") > 10); // frames
    }

    // An effect file as the only argument: once the window is set up, the effect is open in the
    // effect editor.
    [Fact]
    public void EffectFileOpensInTheEffectEditor()
    {
        TestProgram.Start();
        string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + "-412287607");
        FireworkEffect effect = FireworkEffect.NewDefaultShell();
        effect.Identifier = new EffectIdentifier("Nova", "Starter");
        effect.FileName = file;
        SerializeHelper.SaveToFile(effect);
        var window = new RenderWindow(false, new Size(640, 480), GlobalSettings.GetInstance());
        window.commandArgs = new string[0];
        window.pendingFileName = file;
        window.Show();
        new Framework(window, new FrameCounter(window, 3)).Run();
        // sessionHost is private; reflection reads the layout the window built.
        var layout = (MainLayoutManager)typeof(MainForm).GetField("sessionHost", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(window);
        try
        {
            Assert.Equal(effect.Identifier, layout.effectEditor.PreviewControl.Effect.Identifier);
            Assert.NotNull(layout.effectEditor.PreviewControl.Effect.GetDescendantsByType<Stars>().FirstOrDefault());
        }
        finally
        {
            layout.effectEditor.Dispose();
            System.IO.File.Delete(file);
        }
    }


    // The clock only runs while a window of the program is active; with no window manager under
    // Xvfb, the test gives the window the input focus as a click would.
    [DllImport("libX11")]
    static extern IntPtr XOpenDisplay(IntPtr name);
    [DllImport("libX11")]
    static extern int XSetInputFocus(IntPtr display, IntPtr window, int revertTo, IntPtr time);
    [DllImport("libX11")]
    static extern int XSync(IntPtr display, bool discard);
    static IntPtr display;

    static void Activate(Form window)
    {
        // The display is opened once per process; a null name makes Xlib use the DISPLAY variable.
        if (display == IntPtr.Zero)
            display = XOpenDisplay(IntPtr.Zero);
        // revertTo 2 is RevertToParent, and time 0 is CurrentTime.
        XSetInputFocus(display, window.Handle, 2, IntPtr.Zero);
        // XSync waits until the server has handled the focus request before the frame goes on.
        XSync(display, false);
    }

    private sealed class FrameCounter : IApplication
    {
        private readonly RenderWindow window;
        private readonly int lastFrame;
        private readonly Func<bool> done;
        /// <summary>
        /// Captured at construction; any later change of clockBinary means the clock has moved.
        /// </summary>
        private readonly long start = MainForm.clockBinary;
        public int Frames;
        public bool SawCountdown;

        public FrameCounter(RenderWindow window, int lastFrame = 5, Func<bool> done = null)
        {
            this.window = window;
            this.lastFrame = lastFrame;
            this.done = done;
        }

        public bool Init()
        {
            return window.Init();
        }

        public void Frame()
        {
            // Focus is forced only in runs with a done condition; in the others the window may
            // stay inactive.
            if (done != null && Form.ActiveForm == null)
                Activate(window);
            window.Frame();
            // Fires once, on the first change seen.
            if (done != null && !SawCountdown && MainForm.clockBinary != start)
            {
                // Counted down from ten minutes; one second is left, so the clock soon runs out.
                SawCountdown = true;
                MainForm.clockBinary = new DateTime(1, 1, 1, 0, 0, 1).ToBinary() ^ 2238879079L;
            }
            // lastFrame caps the run even if done never becomes true.
            if (++Frames == lastFrame || (done != null && done()))
                window.Close();
        }

        public void Terminate()
        {
            window.Terminate();
        }
    }
}
