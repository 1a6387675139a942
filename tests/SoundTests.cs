using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PyroSoundLib;
using Xunit;
using ZalraLix;
using ZalraLix.UI;

public class SoundTests : IDisposable
{
    readonly string dir = Path.Combine(Path.GetTempPath(), "SoundTests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Read before the constructor body replaces it, so Dispose can put the shared static engine
    /// back for later tests.
    /// </summary>
    readonly PyroSoundEngine oldEngine = MusicCue.SoundEngine;

    public SoundTests()
    {
        Directory.CreateDirectory(dir);
        L.IsInUnitTestMode = true;
        bool noSoundCard;
        MusicCue.SoundEngine = new PyroSoundEngine(null, dir, false, false, dir, IntPtr.Zero, -1, out noSoundCard);
    }

    public void Dispose()
    {
        MusicCue.SoundEngine.Dispose();
        MusicCue.SoundEngine = oldEngine;
        // DoPrescan is static and one test turns it on; left on, it would carry into later tests.
        PyroSoundEngine.DoPrescan = false;
        Directory.Delete(dir, true);
    }

    // Stereo 16-bit PCM: the left channel is Left(i), the right one -0.5.
    static float Left(int i) { return i % 100 * 327 / 32768f; }

    /// <summary>
    /// 200000 frames at 8000 Hz give 800000 data bytes and 25 seconds; the RIFF size is those bytes
    /// plus 36.
    /// </summary>
    string Wav(int frames, int rate)
    {
        string path = Path.Combine(dir, frames + ".wav");
        using (var w = new BinaryWriter(File.Create(path)))
        {
            w.Write("RIFF".ToCharArray()); w.Write(36 + frames * 4); w.Write("WAVEfmt ".ToCharArray());
            // Byte rate is rate * 4 and block align 4: two channels of two bytes each.
            w.Write(16); w.Write((short)1); w.Write((short)2); w.Write(rate); w.Write(rate * 4); w.Write((short)4); w.Write((short)16);
            w.Write("data".ToCharArray()); w.Write(frames * 4);
            // The left sample peaks at 99 * 327 = 32373, inside the short range.
            for (int i = 0; i < frames; i++) { w.Write((short)(i % 100 * 327)); w.Write((short)-16384); }
        }
        return path;
    }

    [Fact]
    public void MusicCueLoadsTheFirstChannelOfAWav()
    {
        // More frames than one decoding chunk (181440 stereo frames) holds.
        string path = Wav(200000, 8000);
        var cue = new MusicCue(path);
        Assert.Equal(25f, cue.Duration);
        WaveData data = cue.GetWaveData();
        Assert.Equal(8000, data.sampleRate);
        // NrSamples counts the frames of the one kept channel, not both channels' samples.
        Assert.Equal(200000, data.NrSamples);
        Assert.Equal(Enumerable.Range(0, 200000).Select(Left), ((FullWaveData)data).Data);

        PyroSoundEngine.DoPrescan = true;
        // Loading through the engine with prescan on must report the same 25 seconds.
        Assert.Equal(25f, MusicCue.SoundEngine.LoadMusic(path).Duration);
    }

    [Fact]
    public void WaveformColumnsSpanTheirMinToMax()
    {
        var data = new FullWaveData(new[] { 0f, .5f, -.5f, .25f, 0f, 0f, -1f, 1f }, 1024);
        using (var panel = new Panel())
        using (var osg = new OffscreenGraphics(panel, new Size(4, 100)))
        using (var renderer = new WaveformRenderer(osg, data))
        {
            renderer.DrawDataFilling();
            var bmp = (Bitmap)osg.GetImage();
            string[] spans = Enumerable.Range(0, 4).Select(x =>
            {
                int[] rows = Enumerable.Range(0, 100).Where(y => bmp.GetPixel(x, y).ToArgb() == renderer.WaveformColor.ToArgb()).ToArray();
                return rows.First() + "-" + rows.Last() + "/" + rows.Length;
            }).ToArray();
            // Row 50 is zero and larger values lie lower: column 0 (0 to .5) covers rows 50-74,
            // and column 3 (-1 to 1) covers all 100 rows.
            Assert.Equal(new[] { "50-74/25", "25-61/37", "50-50/1", "0-99/100" }, spans);
        }

        float[] min, max;
        // Fewer samples than columns: each column gets the sample it lies in.
        new FullWaveData(new[] { 1f, 2f, 3f }, 1).GetMinMaxSamples(.5f, out min, out max, null);
        // At .5 samples per column, 3 samples fill 6 columns, each sample twice.
        Assert.Equal(new[] { 1f, 1f, 2f, 2f, 3f, 3f }, min);
        Assert.Equal(min, max);
        // A cancelled reduction leaves its columns at 0.
        data.GetMinMaxSamples(2, out min, out max, () => false);
        Assert.Equal(new float[4], max);
    }

    /// <summary>
    /// The button is looked up by control name; a missing one ends in a NullReferenceException.
    /// </summary>
    static void Click(Form form, int id)
    {
        ((Button)form.Controls[ResourceStrings.DecodeString(id)]).PerformClick();
    }

    static void ClickAt(Form form, float time, int id)
    {
        form.Controls.OfType<WaveformDisplay>().Single().SetPlaybackPosition(time);
        Click(form, id);
    }

    const int AddBeat = -412348402, RemoveBeat = -412348394, AddPhrase = -412348383, EndPhrase = -412348209, Ok = -412349479, Cancel = -412348180;

    [Fact]
    public void BeatEditorEditsACopyAndWritesItBackOnOk()
    {
        var cue = new MusicCue(Wav(16000, 8000));
        cue.Beats.Add(new SingleBeatInfo { StartTime = .2f });
        using (var form = new BeatEditorForm(null, cue))
        {
            form.Show();
            ClickAt(form, .1f, EndPhrase); // no phrase to end: only a message
            ClickAt(form, .5f, AddBeat);
            ClickAt(form, 1f, AddPhrase);
            ClickAt(form, 1.5f, EndPhrase);
            ClickAt(form, .3f, RemoveBeat); // the nearest: the one at 0.2
            // The form works on a copy: until Ok, the cue still holds only its first beat.
            Assert.Equal(.2f, cue.Beats.Single().StartTime);
            Click(form, Ok);
        }
        Assert.Equal(.5f, cue.Beats.OfType<SingleBeatInfo>().Single().StartTime);
        PhraseInfo phrase = cue.Beats.OfType<PhraseInfo>().Single();
        Assert.Equal(new[] { 1f, 1.5f }, new[] { phrase.StartTime, phrase.EndTime });

        using (var form = new BeatEditorForm(null, cue))
        {
            form.Show();
            ClickAt(form, 1.8f, AddBeat);
            Click(form, Cancel);
        }
        // Cancel drops the beat added at 1.8, leaving the kept beat and the phrase.
        Assert.Equal(2, cue.Beats.Count);
    }

    [Fact]
    public void UnreadableOrMissingMusicTakesTheErrorPath()
    {
        string path = Wav(800, 8000);
        var changed = new MusicCue(path);
        // The cue was built while the file was valid, so only the editor's own load meets the
        // broken file.
        File.WriteAllText(path, "not a sound");
        Assert.Throws<BeatConfigException>(() => new BeatEditorForm(null, changed));

        var cue = new MusicCue(path);
        Assert.True(cue.loadError);
        // A cue whose file fails to load falls back to 60 seconds.
        Assert.Equal(60f, cue.Duration);
        Assert.Throws<BeatConfigException>(() => new BeatEditorForm(null, cue));
        Assert.Throws<SoundException>(() => MusicCue.SoundEngine.LoadMusic(path));

        var missing = new MusicCue(Path.Combine(dir, "gone.wav"));
        Assert.True(missing.fileNotFound && !missing.loadError);
    }
}
