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
            for (double end = FrameTimestamp + seconds; FrameTimestamp < end; frame()) FrameTimestamp += FrameTime;
        }
    }

    static void WithShow(Action<FireworkShow, Clock> test)
    {
        TestProgram.Start();
        using (var view = new RenderingControl())
        {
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
        float delay = effect.GetDescendantsByType<BurstingCharge>()[0].Delay;
        show.LoadEffect(effect, new Mortar());
        Action frame = () => show.UpdateEffects(false, ViewSettings.Empty, null, false, false);
        clock.Run(delay * 0.75, frame);
        Assert.False(show.GetRenderer().HasPendingEffects());
        Assert.Equal(1, show.GetEffectCount());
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
        var burst = (BurstEffectNode)node.Children[0].Children[0];
        var late = (BurstEffectNode)burst.Children[1].Children[0];
        float t = burst.GetDelay(), height = 30 * t - 4.905f * t * t;
        foreach (var stars in new[] { burst.Children[0], late.Children[0] })
            Assert.InRange(((IParticleSource)stars).GetParticles().Vertices[0].Position.Y, height - 0.05f, height + 0.05f);
        Action frame = () => node.Update(show);
        clock.Run(t - 0.1, frame);
        Assert.False(burst.IsTriggered());
        clock.Run(0.2, frame);
        Assert.True(burst.IsTriggered());
        Assert.False(late.IsTriggered() || node.AreAllNodesEnabled());
        clock.Run(1.5, frame);
        Assert.True(late.IsTriggered() && node.AreAllNodesEnabled());
    });

    [Fact]
    public void MineSunAndBengalEachPutParticlesIntoTheShow()
    {
        var mine = new Mine();
        mine.AddChild(new Stars { Distribution = MineDistribution.Default });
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
        var burst = new BurstEffectNode(new BurstingCharge { Energy = 50 }, null, new UpdateContext());
        Func<StarDistribution, ParticleVertex[]> fire = shape =>
        {
            var v = new StarsEffectNode(new Stars { Count = 7, Distribution = shape }, burst).GetParticles().Vertices;
            Assert.Equal(7, v.Length);
            Assert.All(v, p => Assert.InRange(p.Velocity.Length(), 5f, 200f));
            return v;
        };
        fire(new SphericalDistribution());
        Assert.All(fire(new HemisphereDistribution()), p => Assert.True(p.Velocity.Y >= 0));
        Assert.All(fire(new MineDistribution()), p => Assert.True(p.Velocity.Y >= 0.93f * p.Velocity.Length()));
        var heart = fire(new HeartDistribution());
        Assert.Equal(-heart[0].Velocity.X, heart[1].Velocity.X);
        Assert.Equal(heart[0].Velocity, heart[6].Velocity);
    }

    static void InFolder(Action<string, Failures> test)
    {
        TestProgram.Start();
        string dir = Path.Combine(Path.GetTempPath(), "EffectsTests" + Guid.NewGuid().ToString("N")) + "/";
        Directory.CreateDirectory(dir);
        try { test(dir, new Failures()); }
        finally { Directory.Delete(dir, true); }
    }

    static FireworkEffectLibrary Load(Failures errors, string dir, params LibraryLocation[] presets) =>
        new FireworkEffectLibrary(presets.Append(new LibraryLocation(dir, false)).ToList(), dir, errors);

    // The effect editor's new effect, as Tools > effect editor starts it: OK with an empty name is
    // refused by the name popup, OK with a name saves a default shell as <author>/<name>.fwe.
    [Fact]
    public void NewEffectIsNamedInThePopupAndSaved() => InFolder((dir, errors) =>
    {
        var library = Load(errors, dir);
        var show = new FireworkShow(library, GlobalSettings.GetInstance(), false, IntPtr.Zero, null, false);
        bool refused = false;
        int clicks = 0;
        string log = null;
        var timer = new System.Windows.Forms.Timer { Interval = 200 };
        timer.Tick += (s, e) =>
        {
            var popup = Application.OpenForms.OfType<UserEffectNamePopup>().FirstOrDefault();
            if (popup == null) return;
            Func<string, Control> field = n => (Control)typeof(ZalraLix.UI.Effect_Editing.BaseIdentifierPopup).GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(popup);
            field("lbAuthor").Text = "Tester";
            field("tbName").Text = clicks == 0 ? "" : "Comet";
            Dialogs.FlushLog();
            popup.ValidateChildren(); // as the focus leaving the boxes for OK does
            ((Button)field("btnOK")).PerformClick();
            if (clicks++ > 0)
                return;
            log = typeof(Dialogs.LogFile).GetField("pending", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Dialogs.Log).ToString();
            refused = popup.Visible;
        };
        timer.Start();
        using (var editor = new EffectEditorForm(show, null, false, System.Drawing.Size.Empty))
        {
            Assert.True(editor.PrepareNewEffect());
            Assert.True(editor.Width >= 800 && editor.Height >= 600);
        }
        timer.Dispose();
        Assert.True(refused);
        Assert.Contains("Name and Author fields must not be empty.", log);
        Assert.True(File.Exists(dir + "Tester/Comet.fwe"));
        Assert.NotNull(Load(new Failures(), dir).Find(new EffectIdentifier("Comet", "Tester")).GetDescendantsByType<Shell>().FirstOrDefault());
    });

    [Fact]
    public void LibraryAddsRenamesSavesAndReloadsAnEffect() => InFolder((dir, errors) =>
    {
        FireworkEffect effect = FireworkEffect.NewDefaultShell();
        effect.Identifier = new EffectIdentifier("Peony", "Tester");
        effect.GetDescendantsByType<Stars>()[0].Count = 33;
        var library = Load(errors, dir);
        library.SaveDefault(effect, false);
        string first = effect.FileName;
        Assert.True(File.Exists(first));
        library.Rename(effect, new EffectIdentifier("Willow", "Tester"));
        Assert.False(File.Exists(first));
        Assert.Single(library.Items);

        var reloaded = Load(errors, dir);
        Assert.Empty(errors);
        Assert.Null(reloaded.Find("Tester", "Peony"));
        Assert.Equal(33, reloaded.Find("tester", "WILLOW").GetDescendantsByType<Stars>()[0].Count);
    });

    [Fact]
    public void BrokenEffectFileGoesToTheLoadErrorsAndPresetsAreReadOnly() => InFolder((dir, errors) =>
    {
        File.WriteAllText(dir + "broken.fwe", "<FireworkEffect><Children>");
        FireworkEffect gold = FireworkEffect.NewDefaultShell();
        gold.FileName = dir + "preset/gold.fwe";
        SerializeHelper.SaveToFile(gold);

        var presets = Load(errors, dir + "user/", new LibraryLocation(dir + "preset/", true));
        Assert.Empty(errors);
        Assert.True(presets.Items.Single().ReadOnly);
        Assert.Single(Load(errors, dir).Items);
        Assert.Equal(dir + "broken.fwe", errors.Single().GetFilePath());
    });
}
