/*
 * Tests effect simulation and the effect library without the main window. Clock is an ITimer that
 * moves only when a test calls Run, one 1/30 s frame at a time, so effects can be stepped through
 * exact simulated seconds. WithShow builds a FireworkShow on a RenderingControl with that clock,
 * and disposes the scheduler and renderer afterwards. InFolder gives each library test a fresh
 * temp folder, deleted afterwards, and Load builds a library from any preset locations followed by
 * that folder as a writable location. The effect editor test answers its popups and modal windows
 * from a WinForms timer.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SlimDX;
using SlimEngine;
using Xunit;
using ZalraLix;
using ZalraLix.Effects;
using ZalraLix.UI;
using Failures = System.Collections.Generic.List<FireworkEffectLibrary.LoadFailure>;

public class EffectsTests
{
    /// <summary>
    /// Time starts at 0 and moves only inside Run, so nothing advances between calls.
    /// </summary>
    sealed class Clock : ITimer
    {
        public double FrameTimestamp { get; private set; }
        public double FrameTime => 1 / 30.0;
        public double CurrentTimeExact => FrameTimestamp;
        public float Speed => 1f;
        public ITimer CreateChild() => CreateChild(1, 0);
        public ITimer CreateChild(double speed, double start) => new SlimEngine.Timer(this, FrameTimestamp - start, speed);
        public void Run(double seconds, Action frame)
        {
            // Each pass adds one 1/30 s step and then calls frame, until the timestamp reaches
            // end; for example, Run(0.5) from 0 calls frame about 15 times, and each call sees the
            // already advanced time.
            for (double end = FrameTimestamp + seconds; FrameTimestamp < end; frame()) FrameTimestamp += FrameTime;
        }
    }

    static void WithShow(Action<FireworkShow, Clock> test)
    {
        TestProgram.Start();
        using (var view = new RenderingControl())
        {
            // A show with no library; the effects are passed in directly.
            var show = new FireworkShow(null, GlobalSettings.GetInstance(), false, IntPtr.Zero, null, false);
            try
            {
                show.Initialize(view, new ProcessingFlags());
                var clock = new Clock();
                show.SetTimer(clock);
                test(show, clock);
            }
            finally { show.GetScheduler().Dispose(); show.GetRenderer().Dispose(); }
        }
    }

    [Fact]
    public void ShellEffectBurstsIntoStarsAtItsDelayAndEnds() => WithShow((show, clock) =>
    {
        FireworkEffect effect = FireworkEffect.NewDefaultShell();
        // The burst time of the default shell's first bursting charge.
        float delay = effect.GetDescendantsByType<BurstingCharge>()[0].Delay;
        show.LoadEffect(effect, new Mortar());
        Action frame = () => show.UpdateEffects(false, ViewSettings.Empty, null, false, false);
        // At three quarters of the delay the shell is still rising: one effect, and nothing yet
        // handed to the renderer.
        clock.Run(delay * 0.75, frame);
        Assert.False(show.GetRenderer().HasPendingEffects());
        Assert.Equal(1, show.GetEffectCount());
        // By 1.25 times the delay the burst has happened: the effect is gone from the count, and
        // its particles are pending in the renderer.
        clock.Run(delay * 0.5, frame);
        Assert.True(show.GetRenderer().HasPendingEffects());
        Assert.Equal(0, show.GetEffectCount());
    });

    [Fact]
    public void ShellFlightPlacesItsBurstAndSubshellsBurstThereLater() => WithShow((show, clock) =>
    {
        // No diameter, no drag: height = 30 t - g t² / 2.
        var shell = new Shell { Diameter = 0, LiftingCharge = 0, StartVelocity = new Vector3(0, 30, 0) };
        var charge = shell.AddChild(new BurstingCharge { Delay = 2 });
        charge.AddChild(new Stars());
        charge.AddChild(new SubShells()).AddChild(new BurstingCharge { Delay = 1 }).AddChild(new Stars());
        var node = FireworkEffectNode.Create(show, new FireworkEffect(shell), clock, new Mortar(), new HeightAdapter(null));
        // Node tree: shell, then the bursting charge, whose children are the stars (index 0) and
        // the subshells (index 1).
        var burst = (BurstEffectNode)node.Children[0].Children[0];
        var late = (BurstEffectNode)burst.Children[1].Children[0];
        // The value 4.905 is g/2 for g = 9.81; if t were 2, height would be 60 − 19.62 = 40.38 m.
        float t = burst.GetDelay(), height = 30 * t - 4.905f * t * t;
        // Both star sets start at the burst height, within 5 cm, because the subshells start where
        // the burst is.
        foreach (var stars in new[] { burst.Children[0], late.Children[0] })
            Assert.InRange(((IParticleSource)stars).GetParticles().Vertices[0].Position.Y, height - 0.05f, height + 0.05f);
        Action frame = () => node.Update(show);
        // Just before the delay the burst has not fired; 0.2 s later it has, while the subshell's
        // burst, 1 s later, has not.
        clock.Run(t - 0.1, frame);
        Assert.False(burst.IsTriggered());
        clock.Run(0.2, frame);
        Assert.True(burst.IsTriggered());
        Assert.False(late.IsTriggered() || node.AreAllNodesEnabled());
        // After 1.5 s more, the later burst has fired, and with it every node is enabled.
        clock.Run(1.5, frame);
        Assert.True(late.IsTriggered() && node.AreAllNodesEnabled());

        // An eruption right under the moving shell takes the shell's orientation.
        var moving = new Shell { Diameter = 0, LiftingCharge = 0, StartVelocity = new Vector3(0, 30, 0) };
        moving.AddChild(new Eruption { Duration = 1, Speed = 2 }).AddChild(new Stars { Count = 4, Distribution = new EruptionDistribution() });
        node = FireworkEffectNode.Create(show, new FireworkEffect(moving), clock, new Mortar(), new HeightAdapter(null));
        // Only 0.1 s, while the shell is still moving, so the eruption takes its orientation from
        // flight.
        clock.Run(0.1, () => node.Update(show));
        var spark = ((IParticleSource)node.Children[0].Children[0].Children[0]).GetParticles().Vertices[0];
        Assert.False(float.IsNaN(spark.Velocity.X) || float.IsNaN(spark.Position.Y));
    });

    [Fact]
    public void MineSunAndBengalEachPutParticlesIntoTheShow()
    {
        var mine = new Mine();
        mine.AddChild(new Stars { Distribution = MineDistribution.Default });
        // Each root runs in a fresh show, and the root's type name labels a failing assertion.
        foreach (var root in new RootEffectNode[] { mine, new Sun { BurnDuration = 2 }, new Bengal { Duration = 2 } })
            WithShow((show, clock) =>
            {
                show.LoadEffect(new FireworkEffect(root), new Mortar());
                clock.Run(0.5, () => show.UpdateEffects(false, ViewSettings.Empty, null, false, false));
                Assert.True(show.GetRenderer().HasPendingEffects(), root.GetType().Name);
            });
    }

    [Fact]
    public void StarsTakeTheirCountAndTheBurstEnergyInEachDistribution()
    {
        TestProgram.Start();
        // The burst's energy of 50 sets the stars' speeds; the burst itself needs no show.
        var burst = new BurstEffectNode(new BurstingCharge { Energy = 50 }, null, new UpdateContext());
        Func<StarDistribution, ParticleVertex[]> fire = shape =>
        {
            var v = new StarsEffectNode(new Stars { Count = 7, Distribution = shape }, burst).GetParticles().Vertices;
            Assert.Equal(7, v.Length);
            // Each distribution must give exactly the count of seven, with speeds between 5 and
            // 200.
            Assert.All(v, p => Assert.InRange(p.Velocity.Length(), 5f, 200f));
            return v;
        };
        fire(new SphericalDistribution());
        Assert.All(fire(new HemisphereDistribution()), p => Assert.True(p.Velocity.Y >= 0));
        // Mine stars stay in an upward cone, with Y at least 0.93 of their speed, that is, within
        // about 21.6° of vertical.
        Assert.All(fire(new MineDistribution()), p => Assert.True(p.Velocity.Y >= 0.93f * p.Velocity.Length()));
        var heart = fire(new HeartDistribution());
        // The heart's first two stars mirror each other in X.
        Assert.Equal(-heart[0].Velocity.X, heart[1].Velocity.X);
        // With seven stars, the last star repeats the first star's velocity.
        Assert.Equal(heart[0].Velocity, heart[6].Velocity);
    }

    static void InFolder(Action<string, Failures> test)
    {
        TestProgram.Start();
        // The trailing slash lets the tests build paths by string concatenation, such as dir +
        // "broken.fwe".
        string dir = Path.Combine(Path.GetTempPath(), "EffectsTests" + Guid.NewGuid().ToString("N")) + "/";
        Directory.CreateDirectory(dir);
        try { test(dir, new Failures()); }
        finally { Directory.Delete(dir, true); }
    }

    /// <summary>
    /// Presets come first; the test folder goes last as a writable location, and is also the
    /// library's own folder.
    /// </summary>
    static FireworkEffectLibrary Load(Failures errors, string dir, params LibraryLocation[] presets) =>
        new FireworkEffectLibrary(presets.Append(new LibraryLocation(dir, false)).ToList(), dir, errors);

    // The effect editor as MainLayoutManager runs it, one window throughout: a library effect is
    // edited in the preview (Show) and closed with No; then two new effects (the name popup, then
    // ShowDialog), the first popup OK with an empty name refused, the first effect closed unchanged
    // without a question, the second edited and closed with Yes. Each modal editor takes input, and
    // each effect keeps its own name, file and saved edits.
    [Fact]
    public void NewEffectsAreNamedSavedAndCloseAsksToSaveEdits() => InFolder((dir, errors) =>
    {
        var library = Load(errors, dir);
        FireworkEffect nova = FireworkEffect.NewDefaultShell();
        nova.Identifier = new EffectIdentifier("Nova", "Tester");
        library.SaveDefault(nova, false);
        var show = new FireworkShow(library, GlobalSettings.GetInstance(), false, IntPtr.Zero, null, false);
        // The empty name must be refused; Comet and Dart then name the two new effects.
        var names = new System.Collections.Generic.Queue<string>(new[] { "", "Comet", "Dart" });
        // No answers the save question for Nova, and Yes answers it for Dart; any extra box gets
        // Cancel.
        var replies = new System.Collections.Generic.Queue<DialogResult>(new[] { DialogResult.No, DialogResult.Yes });
        var editor = new EffectEditorForm(show, null, false, System.Drawing.Size.Empty);
        Button close = editor.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().Single(b => b.Text == "Close");
        Action edit = () => editor.PreviewControl.Effect.GetDescendantsByType<Stars>()[0].Count = 33;
        bool refused = false, enabled = true, busy = false;
        // Counts modal editor passes: the first (Comet) closes unchanged, the second (Dart) is
        // edited first.
        int modal = 0;
        string log = null, affix = null;
        // Each click runs outside the timer's tick, so that later ticks answer the boxes it opens.
        Action<Form, Action> later = (form, act) => { busy = true; form.BeginInvoke(new Action(() => { act(); busy = false; })); };
        var timer = new System.Windows.Forms.Timer { Interval = 200 };
        timer.Tick += (s, e) =>
        {
            // A message box is spotted as a form whose type is nested in MessageBox.
            Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().DeclaringType == typeof(MessageBox));
            var popup = Application.OpenForms.OfType<UserEffectNamePopup>().FirstOrDefault(f => f.Visible);
            // Boxes are answered before anything else, since they block the click that opened
            // them.
            if (box != null)
                box.DialogResult = replies.Count > 0 ? replies.Dequeue() : DialogResult.Cancel;
            else if (busy)
                return;
            else if (popup != null && names.Count == 0)
                popup.DialogResult = DialogResult.Cancel;
            else if (popup != null)
                later(popup, () =>
                {
                    Func<string, Control> field = n => (Control)typeof(ZalraLix.UI.Effect_Editing.BaseIdentifierPopup).GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(popup);
                    affix = field("lbAffix").Text;
                    field("lbAuthor").Text = "Tester";
                    field("tbName").Text = names.Dequeue();
                    // Flushed so that the pending log holds only what this OK press writes.
                    Dialogs.FlushLog();
                    popup.ValidateChildren(); // as the focus leaving the boxes for OK does
                    ((Button)field("btnOK")).PerformClick();
                    // Only the first attempt, the empty name, is recorded.
                    if (log != null)
                        return;
                    log = typeof(Dialogs.LogFile).GetField("pending", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Dialogs.Log).ToString();
                    // The popup still being visible after OK means the name was refused.
                    refused = popup.Visible;
                });
            else if (editor.Modal && editor.Visible && !(enabled &= close.CanFocus))
                editor.DialogResult = DialogResult.Cancel; // an editor that takes no input: its dialog ends
            else if (editor.Modal && editor.Visible)
            {
                // Only the second modal pass edits, so Comet closes without a question and Dart
                // asks to save.
                if (modal++ > 0)
                    edit();
                later(editor, editor.Close); // as the Close button does
            }
        };
        timer.Start();
        try
        {
            Assert.True(editor.LoadEffect(nova.Identifier));
            editor.Show();
            // The shell's node editor gives its predicted peak height and the time to reach it.
            float apex, height = nova.GetDescendantsByType<Shell>()[0].PredictMaximumHeight(out apex);
            string flight = editor.Controls.Find("lblFlightLabel", true).Single().Text;
            Assert.Contains(height.ToString("0.00") + " m", flight);
            Assert.Contains(apex.ToString("0.000") + " s", flight);
            // Nova is edited and then closed with No, so its file keeps the default count.
            edit();
            close.PerformClick();
            Assert.False(editor.Visible);
            for (int i = 0; i < 2; i++)
            {
                // Each new effect opens the name popup first, then runs modally until the timer
                // closes it.
                Assert.True(editor.PrepareNewEffect());
                editor.ShowDialog();
            }
            Assert.True(editor.Width >= 800 && editor.Height >= 600);
        }
        finally { timer.Dispose(); editor.Dispose(); }
        Assert.True(refused);
        Assert.Contains(GlobalSettings.GetInstance().UserEffectPath, affix);
        Assert.Contains("Name and Author fields must not be empty.", log);
        Assert.True(enabled);
        Assert.Empty(replies);
        Func<string, int> stars = name => Load(errors, dir).Find(new EffectIdentifier(name, "Tester")).GetDescendantsByType<Stars>()[0].Count;
        // Nova and Comet keep the default of 80 stars; only Dart saved the edit to 33.
        Assert.Equal(new[] { 80, 80, 33 }, new[] { "Nova", "Comet", "Dart" }.Select(stars));
        Assert.Equal(new[] { "Comet", "Dart", "Nova" }, library.Items.Select(x => x.Identifier.Name).OrderBy(x => x));
        // All three effects are saved in the author's subfolder.
        Assert.Equal(3, Directory.GetFiles(dir + "Tester").Length);
    });

    [Fact]
    public void LibraryAddsRenamesSavesAndReloadsAnEffect() => InFolder((dir, errors) =>
    {
        FireworkEffect effect = FireworkEffect.NewDefaultShell();
        effect.Identifier = new EffectIdentifier("Peony", "Tester");
        effect.GetDescendantsByType<Stars>()[0].Count = 33;
        var library = Load(errors, dir);
        library.SaveDefault(effect, false);
        // SaveDefault gives the effect a file name in the library folder.
        string first = effect.FileName;
        Assert.True(File.Exists(first));
        // Renaming moves the effect to a new file, deletes the old one, and keeps a single item.
        library.Rename(effect, new EffectIdentifier("Willow", "Tester"));
        Assert.False(File.Exists(first));
        Assert.Single(library.Items);

        var reloaded = Load(errors, dir);
        Assert.Empty(errors);
        // Find takes the author first, then the name; the old name is gone after the reload.
        Assert.Null(reloaded.Find("Tester", "Peony"));
        // Lookup ignores case in both author and name.
        Assert.Equal(33, reloaded.Find("tester", "WILLOW").GetDescendantsByType<Stars>()[0].Count);
    });

    [Fact]
    public void BrokenEffectFileGoesToTheLoadErrorsAndPresetsAreReadOnly() => InFolder((dir, errors) =>
    {
        // Unclosed XML, so this file cannot be read.
        File.WriteAllText(dir + "broken.fwe", "<FireworkEffect><Children>");
        FireworkEffect gold = FireworkEffect.NewDefaultShell();
        gold.FileName = dir + "preset/gold.fwe";
        SerializeHelper.SaveToFile(gold);

        // Loading only the user subfolder and the preset folder reaches neither broken file nor
        // error, and marks the preset read-only.
        var presets = Load(errors, dir + "user/", new LibraryLocation(dir + "preset/", true));
        Assert.Empty(errors);
        Assert.True(presets.Items.Single().ReadOnly);
        // Loading the whole test folder finds the one good effect in its subfolder, and reports
        // broken.fwe as the only failure.
        Assert.Single(Load(errors, dir).Items);
        Assert.Equal(dir + "broken.fwe", errors.Single().GetFilePath());
    });
}
