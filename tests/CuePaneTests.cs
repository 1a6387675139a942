/*
 * Runs the real main window in the program's Framework loop for each test, and on the third frame
 * hands the nested Program to the test's checks. The checks add cues to the show, select them, and
 * drive the pane's editors, which they find by walking the control tree. A WinForms timer ticks
 * every 200 ms and closes every other form that opens, recording its name, unless it is a beat
 * editor and Dialog is set, in which case it steps that editor. Exceptions from checks or Dialog
 * are kept and rethrown after the loop ends, so a failing check still lets the window close.
 * Private members of MainForm are reached by reflection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SlimDX;
using SlimEngine;
using Xunit;
using ZalraLix;
using ZalraLix.Camera_System;
using ZalraLix.Choreography_Data_Model;
using ZalraLix.Effects;
using ZalraLix.UI;
using ZalraLix.UI.Cam;
using ZalraLix.UI.GenericUI;

// The pane beside the 3D view, the view's camera and the beat editor, in the running program.
public class CuePaneTests
{
    /// <summary>
    /// The library effect identifier that the stepper and firework cue tests add and then resolve.
    /// </summary>
    readonly EffectIdentifier shell = new EffectIdentifier("Shell", "Pane");

    // Runs the program's window; at its third frame the checks run, then the window closes.
    sealed class Program : IApplication
    {
        readonly RenderWindow window = new RenderWindow(false, new Size(640, 480), GlobalSettings.GetInstance());
        readonly Action<Program> checks;
        /// <summary>
        /// A temporary file that Finish saves the show into; the constructor deletes it after the
        /// run.
        /// </summary>
        readonly string saved = System.IO.Path.GetTempFileName();
        /// <summary>
        /// Counts frames so that the checks run once, in the third frame.
        /// </summary>
        int frames;
        /// <summary>
        /// Set by the timer once Dialog reports done; a later tick calls Finish when only the main
        /// window is still open.
        /// </summary>
        bool finish;
        /// <summary>
        /// The exception from the checks or a Dialog step, rethrown as an xUnit failure after Run
        /// returns.
        /// </summary>
        Exception failure;

        /// <summary>
        /// Blocks until the main window closes: the whole test runs inside this constructor.
        /// </summary>
        public Program(Action<Program> checks)
        {
            this.checks = checks;
            window.commandArgs = new string[0];
            var others = new List<string>();
            var closer = new System.Windows.Forms.Timer { Interval = 200 };
            closer.Tick += (s, e) =>
            {
                // Waits for the beat editor to close before saving and closing the main window;
                // finish is cleared first so that Finish runs only once.
                if (finish && Application.OpenForms.Count == 1)
                {
                    finish = false;
                    Finish();
                }
                // Snapshot with ToArray, because closing a form changes OpenForms and would break
                // an open enumeration.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f != window).ToArray())
                {
                    if (form is BeatEditorForm editor && Dialog != null)
                    {
                        try
                        {
                            // False means the step is not finished, so the editor stays open and
                            // is stepped again on the next tick.
                            if (!Dialog(editor))
                                continue;
                        }
                        catch (Exception x)
                        {
                            // A failing step is kept, and the editor is closed so the main window
                            // can still finish.
                            failure = x;
                            editor.Close();
                        }
                        // Cleared so that no later editor gets driven, and marked for Finish on a
                        // later tick.
                        Dialog = null;
                        finish = true;
                        continue;
                    }
                    others.Add(form.GetType().Name + " " + form.Text); // an error report or a question
                    form.Close();
                }
            };
            closer.Start();
            window.Show();
            // Runs the frame loop until the window closes; only after that are failures and stray
            // forms reported.
            new Framework(window, this).Run();
            closer.Dispose();
            System.IO.File.Delete(saved);
            if (failure != null)
                throw new Xunit.Sdk.XunitException(failure.ToString());
            // Any form other than the main window or the driven beat editor fails the test.
            Assert.Empty(others);
        }

        // Drives the beat editor a step on each tick while it is open; true once it is done.
        public Func<BeatEditorForm, bool> Dialog;

        public MainForm Window => window;
        /// <summary>
        /// Looked up on every access by calling the private GetChoreography, so it always gives the
        /// show the window currently holds.
        /// </summary>
        public Choreography Show => (Choreography)typeof(MainForm).GetMethod("GetChoreography", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, null);
        /// <summary>
        /// The cue pane, reached through the private sessionHost layout manager's session.
        /// </summary>
        public Choreographer Pane => ((MainLayoutManager)Field("sessionHost")).session.FrontsPane;
        public FireworkEffectLibrary Library => (FireworkEffectLibrary)Field("effectLibrary");
        /// <summary>
        /// The position of the renderer's current camera, read after a frame so that camera changes
        /// have been applied.
        /// </summary>
        public Vector3 ViewPosition => window.renderer.GetRenderer().Renderer.CurrentCamera.Position;

        object Field(string name) => typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);

        // A cue clicked in the timeline: the show's selection is that cue.
        public void Click(Cue cue) => Show.ChViewstate.Selection.SetCue(cue);

        public bool Init() => window.Init();

        /// <summary>
        /// Each frame first runs the window's own frame; only the third one also runs the checks.
        /// </summary>
        public void Frame()
        {
            window.Frame();
            if (++frames != 3)
                return;
            try
            {
                checks(this);
            }
            catch (Exception e)
            {
                failure = e;
            }
            // When the checks set Dialog, the timer decides when to finish; otherwise the window
            // closes in this frame.
            if (Dialog == null)
                Finish();
        }

        void Finish()
        {
            // Saved, the changed show is not offered for saving when the window closes.
            Show.FileName = saved;
            Show.SaveToFile();
            window.Close();
        }

        public void Terminate() => window.Terminate();
    }

    /// <summary>
    /// Depth-first: each child is yielded before its own descendants, and the root itself is left
    /// out.
    /// </summary>
    static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(All(k)));

    // The one control of the type that is shown on the pane's selected tab.
    static T Shown<T>(Choreographer pane) where T : Control
    {
        // The first TabControl in the pane's tree is taken as the pane's tabs.
        TabControl tabs = All(pane).OfType<TabControl>().First();
        // Single throws when no control, or more than one control, of the type is visible on that
        // tab.
        return All(tabs.SelectedTab).OfType<T>().Single(c => Visible(c, tabs.SelectedTab));
    }

    /// <summary>
    /// True when c and each parent up to, but not including, top are Visible; c equal to top gives
    /// true.
    /// </summary>
    static bool Visible(Control c, Control top)
    {
        for (; c != top; c = c.Parent)
            if (!c.Visible)
                return false;
        return true;
    }

    /// <summary>
    /// Index 0 is the cue tab and index 1 is the fronts tab, as the tests use them.
    /// </summary>
    static void Select(Choreographer pane, int tab) => All(pane).OfType<TabControl>().First().SelectedIndex = tab;

    // Whole on the cue tab: inside each parent, and within the tab's width less its scroll bar.
    static void Whole(Control c)
    {
        // At each level up to the TabPage, the child's bounds must lie inside its parent's client
        // area.
        for (; !(c.Parent is TabPage); c = c.Parent)
            Assert.True(c.Parent.ClientRectangle.Contains(c.Bounds), c.Name + " " + c.Bounds + " in " + c.Parent.ClientRectangle);
        // The topmost control's right edge must leave room for a vertical scroll bar; for example,
        // with a 400-pixel tab and a 17-pixel bar, Right must be at most 383.
        Assert.InRange(c.Right, 0, c.Parent.ClientSize.Width - SystemInformation.VerticalScrollBarWidth);
    }

    [Fact]
    public void EachCueKindOpensItsOwnEditorOnTheCuePane()
    {
        // Sets up localization, paths and settings once, before the window is built.
        TestProgram.Start();
        new Program(p =>
        {
            // The stepper resolves its shots through the library, so the shell must be in it
            // first.
            p.Library.Add(new FireworkEffect { Identifier = shell });
            var stepper = new Stepper(p.Library, shell, Override.None) { StartTime = 1 };
            var music = new MusicCue("song.wav") { StartTime = 2 };
            var move = new CameraMove { StartTime = 3 };
            var nested = new SubChoreography { StartTime = 4 };
            foreach (Cue cue in new Cue[] { stepper, music, move, nested })
                p.Show.Add(cue);

            // A stepper: its count on the sequence editor rebuilds its shots.
            p.Click(stepper);
            // The stepper's count is on the trackbar named advStart, which starts at 10.
            var counter = All(Shown<AutoSequenceEditor>(p.Pane)).OfType<AdvancedTrackbar>().Single(t => t.Name == "advStart");
            Assert.Equal(10f, counter.FloatValue);
            // Setting the trackbar writes the count through to the stepper, which then holds four
            // items.
            counter.FloatValue = 4f;
            Assert.Equal(4, stepper.Count);
            Assert.Equal(4, stepper.Items.Count);
            stepper.Type = Stepper.TypeEnum.ToCenter;
            stepper.Timing = AutoSequence.TimingEnum.Speed_Up;
            // After the type and timing change, the last shot is expected to start at
            // FireDuration, to three decimals.
            Assert.Equal(stepper.FireDuration, stepper.Items.Max(c => c.StartTime), 3);
            Whole(All(p.Pane).OfType<PositionedCueController>().Last());

            // A music cue: its volume.
            p.Click(music);
            // A new music cue's only trackbar is its volume, at 0.5 by default.
            Assert.Equal(0.5f, All(Shown<MusicCueEditor>(p.Pane)).OfType<AdvancedTrackbar>().Single().FloatValue);
            // Clearing the selection leaves the music editor in the tree, but hidden.
            p.Click(null);
            Assert.False(All(p.Pane).OfType<MusicCueEditor>().Single().Visible);

            // A camera move: its camera; an unlicensed user's helicopter camera is not edited.
            p.Click(move);
            var camera = Shown<SingleCamEditor>(p.Pane);
            // The trackbar is found by its name as it stands.
            var angle = All(camera).OfType<AdvancedTrackbar>().Single(t => t.Name == "-412344925");
            Whole(angle);
            angle.FloatValue = 200f;
            // The angle set on the editor lands on the move's end camera.
            Assert.Equal(200f, ((StandardCamera)move.End).VerticalAngle);
            // Choosing another camera type replaces move.End with an instance of that type.
            All(camera).OfType<SubclassSelectionBox>().Single().SelectedItem = typeof(HelicopterCamera);
            Assert.IsType<HelicopterCamera>(move.End);
            Assert.Single(All(camera).OfType<SorryCam>());

            // A cue with no editor of its own: the generic editor, the cue editor hidden.
            p.Click(nested);
            var cueEditor = All(p.Pane).OfType<CueEditor>().Single();
            Assert.False(cueEditor.Visible);
            Assert.Equal(2, cueEditor.Parent.Controls.OfType<AnythingEditor>().Count(e => e.Visible)); // the cue's and its address's
        });
    }

    [Fact]
    public void TheFrontsTabAddsFiringModulesAndSetsTheSelectedCuesFront()
    {
        TestProgram.Start();
        new Program(p =>
        {
            p.Library.Add(new FireworkEffect { Identifier = shell });
            var cue = new FireworkCue(shell, Override.None, p.Library) { StartTime = 1 };
            p.Show.Add(cue);
            Front second = Choreography.CreateDefaultFront(p.Show.Fronts);
            p.Show.Fronts.Add(second);
            Select(p.Pane, 1);

            // Two adds, then removing the first module, then a third add: the new module is
            // expected to take number 1, after the remaining module 2.
            Button add = All(Shown<FiringSystemModuleListEditor>(p.Pane)).OfType<Button>().Single(b => b.Name == "addButton");
            add.PerformClick();
            add.PerformClick();
            p.Show.Modules.RemoveAt(0);
            add.PerformClick();
            Assert.Equal(new[] { 2, 1 }, p.Show.Modules.Select(m => m.Nr));

            // The front selector on the fronts tab works on the selected cue.
            p.Click(cue);
            var front = Shown<FrontSelector>(p.Pane);
            front.SelectedItem = second;
            Assert.Same(second, cue.Front);
            // Back on the cue tab, its front box shows the front set here.
            Select(p.Pane, 0);
            Assert.Same(second, Shown<FrontSelectionBox>(p.Pane).SelectedItem);
            p.Click(null);
            // With no cue selected, the front selector is disabled.
            Assert.False(front.Enabled);
        });
    }

    // With follow on, the view shows the camera move that holds the camera at the playhead; with
    // follow off, the show's static camera.
    [Fact]
    public void FollowingTheCameraShowsTheCameraMoveAtThePlayhead()
    {
        TestProgram.Start();
        new Program(p =>
        {
            p.Show.Add(new CameraMove { StartTime = 0, MoveDuration = 1, End = new StandardCamera { Distance = 100 } });
            p.Show.Add(new CameraMove { StartTime = 5, MoveDuration = 1, End = new StandardCamera { Distance = 50 } });
            // The playhead at 3 s is after the first move ends (at 1 s) and before the second one
            // starts (at 5 s).
            p.Show.PlaybackPosition = 3;

            // Follow mode: after a frame, the view should sit at the first move's end camera, 100
            // units back along -Z at a height of 1.7.
            p.Window.followCameraItem.PerformClick();
            p.Window.Frame();
            Assert.Equal(new Vector3(0, 1.7f, -100), p.ViewPosition);

            // Static mode: the view uses the show's static camera, which is expected at a distance
            // of 350.
            p.Window.staticCameraItem.PerformClick();
            p.Window.Frame();
            Assert.Equal(new Vector3(0, 1.7f, -350), p.ViewPosition);
        });
    }

    /// <summary>
    /// Reads a private instance field by name; a wrong name throws a NullReferenceException from
    /// GetValue on a null FieldInfo.
    /// </summary>
    static T Part<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

    // A music cue's context entry opens the beat editor; it plays while the program's frames run,
    // and the beats and phrases marked at its cursor go to the cue on OK.
    [Fact]
    public void TheBeatEditorPlaysAMusicCueAndGivesItsMarkedBeatsToTheCue()
    {
        TestProgram.Start();
        // The .wav suffix is added to a fresh temp name, which leaves the empty temp file itself
        // in place.
        string wav = System.IO.Path.GetTempFileName() + ".wav";
        using (var w = new System.IO.BinaryWriter(System.IO.File.Create(wav)))
        {
            // A standard PCM WAV header: the RIFF size is 36 + 32000 data bytes, then a 16-byte
            // fmt chunk with PCM format 1, mono, 8000 Hz, 16000 bytes/s, 2-byte blocks, 16 bits.
            w.Write("RIFF".ToCharArray()); w.Write(36 + 32000); w.Write("WAVEfmt ".ToCharArray());
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
            w.Write("data".ToCharArray()); w.Write(32000);
            // 16000 samples make 2 s of a sawtooth that climbs 0, 400, … 31600 and repeats every
            // 80 samples, that is 100 times a second.
            for (int i = 0; i < 16000; i++) w.Write((short)(i % 80 * 400));
        }
        MusicCue music = null;
        // Counts Dialog calls; the test expects exactly two, one to start playback and one to mark
        // and confirm.
        int step = 0;
        new Program(p =>
        {
            music = new MusicCue(wav) { StartTime = 1 };
            p.Show.Add(music);
            // The timeline panel that shows the new music cue, whose context menu opens the beat
            // editor.
            var panel = All(p.Window).OfType<PageCaching_Placeholder>().Single(c => c.GetCue() == music);
            p.Dialog = editor =>
            {
                var wave = Part<WaveformDisplay>(editor, "waveform");
                Action<string, float> at = (button, time) => { wave.SetPlaybackPosition(time); Part<Button>(editor, button).PerformClick(); };
                // First tick: press play and return false, so that frames run and playback moves
                // before the next tick.
                if (step++ == 0)
                {
                    Part<Button>(editor, "btnPlay").PerformClick();
                    return false;
                }
                // Playback must have advanced at least 0.05 s within the 2 s file.
                Assert.InRange(wave.PlaybackPosition, 0.05f, 2f);
                Part<Button>(editor, "btnPlay").PerformClick();
                at("btnAddPhrase", 0.5f);
                at("btnEndPhrase", 1.5f);
                at("btnAddBeat", 1f);
                at("btnAddBeat", 1.7f);
                // Removing at 1.69 s is expected to take out the beat at 1.7, leaving only the one
                // at 1 s.
                at("btnRemoveBeat", 1.69f);
                Part<Button>(editor, "btnOk").PerformClick();
                return true;
            };
            // Queued so that the checks and this frame return first; the menu item's editor then
            // runs while the timer steps it.
            p.Window.BeginInvoke((Action)Part<ContextMenuStrip>(panel, "contextMenu").Items[0].PerformClick);
        });
        System.IO.File.Delete(wav);
        // Both Dialog steps must have run; a run that never opened the editor would leave step at
        // 0.
        Assert.Equal(2, step);
        var phrase = Assert.IsType<PhraseInfo>(music.Beats.Single(b => b is PhraseInfo));
        Assert.Equal(new[] { 0.5f, 1.5f }, new[] { phrase.StartTime, phrase.EndTime });
        Assert.Equal(1f, Assert.IsType<SingleBeatInfo>(music.Beats.Single(b => !(b is PhraseInfo))).StartTime);
    }
}
