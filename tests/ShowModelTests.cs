using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZalraLix;
using ZalraLix.Choreography_Data_Model;
using ZalraLix.Effects;
using ZalraLix.UI;

public class ShowModelTests : IDisposable
{
    /// <summary>
    /// One folder per test holds the library, the log and the saved shows.
    /// </summary>
    readonly string dir = Directory.CreateDirectory(Path.GetTempPath() + "show-" + Guid.NewGuid()).FullName;
    /// <summary>
    /// These statics are shared by all tests, so each is kept here and put back in Dispose.
    /// </summary>
    readonly string logFolder = GlobalSettings.ConfigSubfolder;
    readonly System.Reflection.Assembly versionSource = SerializeHelper.executingAssembly;
    readonly UserSettings settings;
    readonly EffectIdentifier shell = new EffectIdentifier("Shell", "Test");
    readonly FireworkEffectLibrary lib;
    readonly EditorHost host;

    public ShowModelTests()
    {
        TestProgram.Start();
        SerializeHelper.executingAssembly = typeof(Choreography).Assembly; // as the start sets it
        GlobalSettings.ConfigSubfolder = dir; // Dialogs' log
        settings = GlobalSettings.CurrentUserSettings;
        GlobalSettings.CurrentUserSettings = null; // else the library tidies $HOME
        lib = new FireworkEffectLibrary(new List<LibraryLocation>(), dir, null);
        lib.Add(new FireworkEffect { Identifier = shell });
        // The test runs with fresh user settings. Dispose puts the real ones back.
        GlobalSettings.CurrentUserSettings = new UserSettings();
        host = new EditorHost();
        host.Initialize(null, lib, null, null, null);
    }

    public void Dispose()
    {
        host.Dispose();
        // The log is written into dir, so it is flushed before the folder is deleted.
        Dialogs.FlushLog();
        GlobalSettings.ConfigSubfolder = logFolder;
        GlobalSettings.CurrentUserSettings = settings;
        SerializeHelper.executingAssembly = versionSource;
        Directory.Delete(dir, true);
    }

    Choreography Show(params Cue[] cues)
    {
        // Add returns false for a refused cue, so every cue here must be accepted.
        Assert.All(cues, c => Assert.True(host.GetChoreography().Add(c)));
        return host.GetChoreography();
    }

    Cue Shot(float time) => new FireworkCue(shell, Override.None, lib) { StartTime = time };

    Stepper Steps(float time, float length) => new Stepper(lib, shell, Override.None) { StartTime = time, FireDuration = length };

    MusicCue Music(float time, params BeatInfo[] beats) => new MusicCue(dir + "/song.wav") { StartTime = time, Beats = beats.ToList() };

    [Fact]
    public void ANewShowSavedToAFileOpensAgainWithTheSameCues()
    {
        host.NewShow(this, EventArgs.Empty);
        Choreography show = Show(Shot(1.5f), Steps(4f, 2f), Music(0.5f, new PhraseInfo { StartTime = 1f, EndTime = 3f }));
        ((FireworkCue)show.Items[0]).Front = show.DefaultFront;
        show.FileName = dir + "/show";

        Assert.True(host.Save(this, EventArgs.Empty, false));
        host.LoadFromFile(lib, show.FileName, false);

        Choreography back = host.GetChoreography();
        // Cues are compared by type, start, duration and description.
        Func<Cue, string> text = c => c.GetType().Name + c.StartTime + c.Duration + c.Description;
        Assert.NotSame(show, back);
        Assert.Equal(show.Items.Select(text), back.Items.Select(text));
        Assert.Same(back.Fronts.Single(), ((FireworkCue)back.Items[0]).Front);
        Assert.Equal(3f, ((PhraseInfo)((MusicCue)back.Items[2]).Beats.Single()).EndTime);
        Assert.False(back.HasChangesSinceFile(show.FileName, lib)); // so closing it asks nothing
        File.WriteAllText(dir + "/old", "<Choreography />"); // replaced by a show of the older format
        Assert.True(back.HasChangesSinceFile(dir + "/old", lib));
    }

    // The show the program starts with is one of this version, whose timeline keeps cues in
    // their rows: saved and reopened, each cue is back in its row.
    [Fact]
    public void CuesOfTheStartShowComeBackInTheirRows()
    {
        host.LoadFromFile(lib, Path.Combine(Path.GetDirectoryName(typeof(MainForm).Assembly.Location), "2-foride-1Rok_OprF.ptrn"), false);
        Choreography show = Show(Shot(1f), Shot(2f));
        // Row 1 stays empty, so the second cue must come back in row 2, not the next free row.
        show.Items[1].ViewState.TrackNr = 2;
        show.FileName = dir + "/rows";

        Assert.True(host.Save(this, EventArgs.Empty, false));
        host.LoadFromFile(lib, show.FileName, false);

        ChoreographyViewstate rows = host.GetChoreography().ChViewstate;
        Assert.Equal(new[] { rows.GetTrackY(0), rows.GetTrackY(2) }, host.GetChoreography().Items.Select(rows.GetCueY));
    }

    [Fact]
    public void BrokenShowFilesAreRefusedWithTheCodesMessage()
    {
        Choreography shown = host.GetChoreography();
        new Choreography { FileName = dir + "/good" }.SaveToFile();
        byte[] good = File.ReadAllBytes(dir + "/good");
        // Three broken variants of a valid file: changed header bytes, the header alone, and the
        // body cut short by 5 bytes.
        var files = new Dictionary<string, IEnumerable<byte>> {
            { "/header", new byte[] { 3, 9, 12, 0 }.Concat(good.Skip(4)) },
            { "/empty", good.Take(4) }, // the header alone
            { "/cut", good.Take(good.Length - 5) }, // the encrypted show cut short
        };
        foreach (var file in files)
        {
            File.WriteAllBytes(dir + file.Key, file.Value.ToArray());
            host.OpenDemoShow(lib, dir + file.Key, true);
            // A refused file leaves the current show open.
            Assert.Same(shown, host.GetChoreography());
        }

        Dialogs.FlushLog();
        // The expected line is built from the same resources as the program's message, followed by
        // the folder and each file name.
        string log = File.ReadAllText(dir + "/ZalraLix.log"), message = L.Get(ResourceStrings.DecodeString(-412297774), "") + ResourceStrings.DecodeString(-412302727) + dir;
        Assert.All(files.Keys, file => Assert.Contains(message + file + Environment.NewLine, log));
        Assert.Contains("/empty" + Environment.NewLine + "empty file", log);
    }

    [Fact]
    public void CopyThenPasteAddsNewCuesAtTheMouse()
    {
        using (var form = new Form())
        {
            var timeline = new TimelineEditor();
            form.Controls.Add(timeline);
            timeline.SetEditorHost(host);
            Cue[] copied = { Shot(2f), Steps(3f, 1f) };
            Choreography show = Show(copied[0], copied[1], Shot(8f));
            timeline.BindChoreography(show, new ViewContext(new SlimEngine.Sequencer(), null), null, new MenuBinder(host.PasteCues));
            show.ChViewstate.Selection.SetCues(copied);

            timeline.SaveCueSnapshot();
            // The mouse sits at 6 s. The pasted cues start there and keep their 1 s gap, so 2 and
            // 3 become 6 and 7.
            Cursor.Position = timeline.GetContentPanel().PointToScreen(new Point(timeline.timelinePanel.TimeToScreenLocation(6f), 10));
            timeline.PasteCues(false);

            Cue[] pasted = show.ChViewstate.Selection.ToArray();
            // 3 cues plus 2 pasted. The pasted ones are new objects, not the copied ones.
            Assert.Equal(5, show.Items.Count);
            Assert.Equal(new[] { "FireworkCue6", "Stepper7" }, pasted.Select(c => c.GetType().Name + c.StartTime));
            Assert.Empty(pasted.Intersect(copied));
        }
    }

    [Fact]
    public void SnappingAStepperToMusicPutsItOnTheBeatsOfItsPhrase()
    {
        Stepper stepper = Steps(11.2f, 1.7f);
        // The second phrase runs from 18 s to 22 s with 8 beats, one every 0.5 s. The first runs
        // from 10 s to 14 s with one beat a second.
        Choreography show = Show(stepper, Music(10f, // beats each second from 10 s, each half second from 18 s
            new PhraseInfo { StartTime = 0f, EndTime = 4f, NrOfBeats = 4 }, new PhraseInfo { StartTime = 8f, EndTime = 12f, NrOfBeats = 8 }));
        var command = new SnapStepperToMusicCommand();
        var item = new ToolStripMenuItem();
        command.Bind(item, host);
        // Without this the command has no cues to act on.
        show.ChViewstate.AddSelectionChangedHandler(command.SetCues); // as the hub follows the selection
        show.ChViewstate.Selection.SetCue(stepper);

        item.PerformClick();

        // Start 11.2 snaps to the beat at 11 and end 12.9 to 13. That gives a length of 2 and
        // shots at 11, 12 and 13.
        Assert.Equal(new[] { 11f, 2f, 3f }, new[] { stepper.StartTime, stepper.FireDuration, stepper.Count }); // a shot per beat
    }
}
