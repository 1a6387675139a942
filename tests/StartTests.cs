using System;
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
        Assert.True(app.Frames >= 5);
        Assert.True(window.IsDisposed || window.IsClosing);
    }

    [Fact]
    public void TrialClockIsStoredAndGoesOnAcrossStarts()
    {
        TestProgram.Start();
        System.IO.File.Delete(GlobalSettings.GetInstance().LicenseLogPath);
        bool isTrial;
        long first;
        PyroSoundEngine.GetVersionInfo(new Version(2, 3), DateTime.UtcNow, out isTrial, out first);
        Assert.True(isTrial);
        DateTime left = DateTime.FromBinary(first ^ 2238879079L);
        Assert.True(left.TimeOfDay > TimeSpan.Zero);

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
        Assert.False(ActivationForm.IsKeyAccepted("ABCDE-FGHIJ-KLMNO-PQRST-UVWXY-Z1234-56789"));
        Assert.False(LicenseCheck.IsRegistered());
    }

    private sealed class FrameCounter : IApplication
    {
        private readonly RenderWindow window;
        public int Frames;

        public FrameCounter(RenderWindow window)
        {
            this.window = window;
        }

        public bool Init()
        {
            return window.Init();
        }

        public void Frame()
        {
            window.Frame();
            if (++Frames == 5)
                window.Close();
        }

        public void Terminate()
        {
            window.Terminate();
        }
    }
}
