using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SlimDX;
using SlimEngine;
using Xunit;
using ZalraLix;
using ZalraLix.Effects;
using ZalraLix.UI;

public class EffectsTests
{
    sealed class Clock : ITimer
    {
        public double FrameTimestamp { get; private set; }
        public double FrameTime { get; private set; }
        public double CurrentTimeExact => FrameTimestamp;
        public float Speed => 1f;
        public ITimer CreateChild() => CreateChild(1, 0);
        public ITimer CreateChild(double speed, double start) => new SlimEngine.Timer(this, FrameTimestamp - start, speed);
        public void Run(double seconds, Action frame)
        {
            for (double end = FrameTimestamp + seconds; FrameTimestamp < end; frame())
                FrameTimestamp += FrameTime = 1 / 30.0;
        }
    }

    static void Init()
    {
        L.IsInUnitTestMode = true;
        if (GlobalSettings.ApplicationDirectory == null) GlobalSettings.InitializePaths();
        GC.SuppressFinalize(new GlobalSettings()); // its finalizer writes the settings file in the home folder
    }

    static void WithShow(Action<FireworkShow, Clock> test)
    {
        Init();
        using (var form = new Form())
        {
            var view = new RenderingControl { Dock = DockStyle.Fill };
            form.Controls.Add(view);
            var show = new FireworkShow(null, GlobalSettings.GetInstance(), false, form.Handle, null, false);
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
    public void ShellFlightPlacesItsBurstsAndSubshellsBurstThereLater() => WithShow((show, clock) =>
    {
        // Without diameter there is no drag: height = 30 t - g t² / 2.
        var shell = new Shell { Diameter = 0, LiftingCharge = 0, StartVelocity = new Vector3(0, 30, 0) };
        var charge = (BurstingCharge)shell.AddChild(new BurstingCharge { Delay = 2 });
        charge.AddChild(new Stars());
        charge.AddChild(new SubShells()).AddChild(new BurstingCharge { Delay = 1 }).AddChild(new Stars());
        var node = FireworkEffectNode.Create(show, new FireworkEffect(shell), clock, new Mortar(), new HeightAdapter(FixedHeightTerrain.ZeroHeight));
        var burst = (BurstEffectNode)node.Children[0].Children[0];
        var late = (BurstEffectNode)burst.Children[1].Children[0];
        float t = burst.GetDelay(), height = 30 * t - 4.905f * t * t;
        foreach (Effect2 stars in new[] { burst.Children[0], late.Children[0] })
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
    public void StarsTakeTheirCountAndTheBurstEnergyInEveryDistribution()
    {
        Init();
        var burst = new BurstEffectNode(new BurstingCharge { Energy = 50 }, null, new UpdateContext());
        var shapes = new Dictionary<StarDistribution, Func<ParticleVertex[], bool>>
        {
            { new SphericalDistribution(), v => true },
            { new HemisphereDistribution(), v => v.All(p => p.Velocity.Y >= 0) },
            { new MineDistribution(), v => v.All(p => p.Velocity.Y >= 0.93f * p.Velocity.Length()) },
            { new HeartDistribution(), v => v[1].Velocity.X == -v[0].Velocity.X && v[6].Velocity == v[0].Velocity },
        };
        foreach (var shape in shapes)
        {
            var stars = new StarsEffectNode(new Stars { Count = 7, Distribution = shape.Key }, burst).GetParticles().Vertices;
            Assert.Equal(7, stars.Length);
            Assert.All(stars, p => Assert.InRange(p.Velocity.Length(), 5f, 200f));
            Assert.True(shape.Value(stars), shape.Key.GetType().Name);
        }
    }

    static string NewFolder() => Path.Combine(Path.GetTempPath(), "fx" + Guid.NewGuid().ToString("N")) + "/";

    static FireworkEffectLibrary Load(List<FireworkEffectLibrary.LoadFailure> errors, string dir, string preset = null)
    {
        var places = new List<LibraryLocation> { new LibraryLocation(dir, false) };
        if (preset != null) places.Add(new LibraryLocation(preset, true));
        return new FireworkEffectLibrary(places, dir, errors);
    }

    [Fact]
    public void LibraryAddsRenamesSavesAndReloadsAnEffect()
    {
        string dir = NewFolder();
        try
        {
            var errors = new List<FireworkEffectLibrary.LoadFailure>();
            var library = Load(errors, dir);
            Assert.Empty(library.Items);
            FireworkEffect effect = FireworkEffect.NewDefaultShell();
            effect.Identifier = new EffectIdentifier("Peony", "Tester");
            effect.GetDescendantsByType<Stars>()[0].Count = 33;
            library.SaveDefault(effect, false);
            string first = effect.FileName;
            Assert.True(File.Exists(first));

            library.Rename(effect, new EffectIdentifier("Willow", "Tester"));
            Assert.False(File.Exists(first));
            Assert.Single(library.Items);

            var reloaded = Load(errors, dir);
            Assert.Empty(errors);
            Assert.Null(reloaded.Find("Tester", "Peony"));
            FireworkEffect back = reloaded.Find("tester", "WILLOW");
            Assert.IsType<Shell>(back.GetFirstChild());
            Assert.Equal(33, back.GetDescendantsByType<Stars>()[0].Count);
        }
        finally { Directory.Delete(dir, true); }
    }

    [Fact]
    public void BrokenEffectFileGoesToTheLoadErrorsAndPresetsAreReadOnly()
    {
        string dir = NewFolder();
        try
        {
            Directory.CreateDirectory(dir);
            File.WriteAllText(dir + "broken.fwe", "<FireworkEffect><Children>");
            FireworkEffect good = FireworkEffect.NewDefaultShell();
            good.Identifier = new EffectIdentifier("Gold", "Maker");
            good.FileName = dir + "preset/gold.fwe";
            SerializeHelper.SaveToFile(good);

            var errors = new List<FireworkEffectLibrary.LoadFailure>();
            var presets = Load(errors, dir + "user/", dir + "preset/");
            Assert.Empty(errors);
            Assert.True(presets.Find("Maker", "Gold").ReadOnly);
            Assert.Empty(presets.GetUserEditableEffects());

            Assert.Single(Load(errors, dir).Items);
            Assert.Equal(dir + "broken.fwe", errors.Single().GetFilePath());
        }
        finally { Directory.Delete(dir, true); }
    }
}
