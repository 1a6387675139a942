using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using SlimDX;
using SlimDX.Direct3D9;
using Xunit;
using ZalraLix;
using ZalraLix.Camera_System;
using ZalraLix.Effects;
using ZalraLix.Graphics;
using ZalraLix.UI;

public class RendererTests : IDisposable
{
    /// <summary>
    /// A fresh folder for each test instance. Dispose deletes it with everything in it.
    /// </summary>
    private readonly string dir = Path.Combine(Path.GetTempPath(), "Renderer_" + Guid.NewGuid().ToString("N"));
    private readonly Form form = new Form { ClientSize = new Size(320, 240) };
    private readonly FireworkShow show;
    private readonly SceneRenderer2 renderer;

    public RendererTests()
    {
        TestProgram.Start();
        GC.SuppressFinalize(GlobalSettings.GetInstance()); // its finalizer saves into the home folder
        var library = new FireworkEffectLibrary(new List<LibraryLocation>(), dir + "/", null);
        show = new FireworkShow(library, GlobalSettings.GetInstance(), false, IntPtr.Zero, new LazyThumbnailCache(new Size(16, 16), ColorDepth.Depth24Bit), false);
        var view = new RenderingControl { Dock = DockStyle.Fill };
        form.Controls.Add(view);
        form.Show();
        show.Initialize(view, new ProcessingFlags());
        renderer = show.GetRenderer();
        Directory.CreateDirectory(dir);
    }

    public void Dispose()
    {
        // This disposes the show's current renderer, which after Reinitialize is no longer the one
        // in the field.
        show.GetRenderer().Dispose();
        form.Dispose();
        Directory.Delete(dir, true);
    }

    // Preferences OK with another quality preset: MainForm's handler reinitializes the show, whose
    // new renderer has that preset's settings.
    [Fact]
    public void ReinitializeBuildsTheRendererWithTheNewQualityPreset()
    {
        UserSettings user = GlobalSettings.CurrentUserSettings;
        GraphicsQuality.Preset saved = user.Quality;
        try
        {
            user.Quality = GraphicsQuality.Preset.Low;
            show.Reinitialize(true, ViewSettings.Empty, null, true, true);
            SceneRenderer2 low = show.GetRenderer();
            Assert.NotSame(renderer, low);
            Assert.False(low.GetGraphicsQuality().Bloom);
            user.Quality = GraphicsQuality.Preset.VeryHigh;
            show.Reinitialize(true, ViewSettings.Empty, null, true, true);
            Assert.True(show.GetRenderer().GetGraphicsQuality().MotionBlur && show.GetRenderer().GetGraphicsQuality().Bloom);
        }
        finally
        {
            user.Quality = saved;
        }
    }


    /// <summary>
    /// Each star i moves at (i, 30, 0), so the stars fan out along X. All die at the same time,
    /// life.
    /// </summary>
    private static ParticleData Stars(int count, float life)
    {
        var v = new ParticleVertex[count];
        for (int i = 0; i < count; i++)
            v[i] = new ParticleVertex { Velocity = new Vector3(i, 30, 0), Color = -1, momentOfDeath = life, Mass = 1, Size = 1 };
        return new ParticleData(v, ParticleTypeEnum.Normal, false, new TimedValue(life));
    }

    private void Frame()
    {
        show.UpdateEffects(true, ViewSettings.Empty, null, true, true);
    }

    /// <summary>
    /// The image is disposed before returning because Image.FromFile keeps the file open, and
    /// Dispose must delete the folder.
    /// </summary>
    private Size SaveScreenshot()
    {
        string file = Path.Combine(dir, Guid.NewGuid() + ".png");
        renderer.GetScreenshotFacility().SaveScreenshotToPngFile(file);
        using (Image image = Image.FromFile(file))
            return image.Size;
    }

    [Fact]
    public void LaunchedEffectIsBuiltMovedAndRetired()
    {
        var clock = new SlimEngine.GlobalTimer();
        // The show runs on a child of this clock, and each pass calls clock.Frame() before
        // drawing.
        show.SetTimer(clock.CreateChild(20, 0));
        renderer.SetGraphicsQuality(GraphicsQuality.VideoRenderingQuality); // with smoke
        var launch = new Vector3(10, 100, 0);
        Matrix rotation = Matrix.Identity;
        show.AddParticleData(0f, Stars(50, 20f), launch, rotation, Vector3.Zero);
        ParticleEmitter smoke = ParticleEmitter.CreateRing(launch, 1f, ref rotation);
        renderer.AddSmoke(smoke);
        clock.Frame();
        Frame();
        // The build cost counts particles: 50 stars give 50.
        Assert.Equal(50, renderer.GetTotalBuildCost());
        // The smoke's position after the first frame. The loop checks that it moves away from this
        // at least once before the smoke is retired.
        Vector3 drift = smoke.buffer.Position;
        bool moved = false;
        // At most 1000 passes with 5 ms sleeps, about 5 s, so an effect that never ends fails the
        // asserts instead of hanging.
        for (int i = 0; i < 1000 && (renderer.HasPendingEffects() || smoke.buffer != null); i++)
        {
            Thread.Sleep(5);
            clock.Frame();
            Frame();
            moved |= smoke.buffer != null && smoke.buffer.Position != drift;
        }
        Assert.True(moved);
        Assert.False(renderer.HasPendingEffects());
        Assert.Null(smoke.buffer);
    }

    [Fact]
    public void ScreenshotIsSavedAtTheViewSize()
    {
        // The Screenshot menu item runs FireworkShow.SaveScreenshot once the next frame is drawn.
        Size saved = Size.Empty;
        renderer.AddPostRenderAction(() => saved = SaveScreenshot());
        Frame();
        // The action runs inside the frame, and the file takes the form's client size.
        Assert.Equal(new Size(320, 240), saved);
    }

    [Fact]
    public void ScreenshotsOfOtherTargetsTakeTheirSize()
    {
        // A custom target without a camera is refused.
        Assert.Throws<ArgumentNullException>(() => renderer.BeginCustomTarget(new Size(64, 48), null));
        // A thumbnail (EffectSimulator): drawn into its own target with the effect's camera.
        var camera = new DirectCamera { Position = new Vector3(0, 50, -200), Target = new Vector3(0, 100, 0) };
        renderer.BeginCustomTarget(new Size(64, 48), camera);
        Frame();
        Bitmap thumb;
        renderer.CaptureScreenshot(out thumb);
        Assert.Equal(new Size(64, 48), thumb.Size);
        Assert.Equal(camera.Position, renderer.GetCameraPosition());
        // ScreenshotCapture: the next frame is the view's; its bloom source has half the size.
        Size bloom = Size.Empty;
        bool ok;
        byte[] raw;
        // The handler gets the frame's target. The bloom source is half the view, so 320x240 gives
        // 160x120.
        renderer.AddPostRenderHandler(t => bloom = renderer.GetScreenshotFacility().GetScreenshot(t, ImageFileFormat.Png, out ok, out raw).Size);
        show.AddParticleData(0f, Stars(10, 5f), Vector3.Zero, Matrix.Identity, Vector3.Zero);
        Frame();
        Assert.Equal(new Size(160, 120), bloom);
        // The next screenshot is back at the view size, so the custom target no longer applies.
        Assert.Equal(new Size(320, 240), SaveScreenshot());
    }

    [Fact]
    public void FreeAndStandardCamerasGiveTheirViews()
    {
        var view = renderer.Renderer.CurrentCamera;
        var up = new Vector3(0, 1, 0);
        var move = new CameraMove { End = new StandardCamera { Distance = 200, VerticalAngle = 80 } };
        move.ApplyBlended(renderer, 10f, null);
        // Distance 200 and VerticalAngle 80 give an eye at (0, 1.7, -200) looking at (0, 80, 0).
        Assert.Equal(Matrix.LookAtLH(new Vector3(0, 1.7f, -200), new Vector3(0, 80, 0), up), view.GetView());
        var free = new FreeCamera { Position = new Vector3(0, 10, -100), Focus = new Vector3(0, 10, 0) };
        // Position and focus move together by (5, 2, 10): (0,10,-100) becomes (5,12,-90), and
        // (0,10,0) becomes (5,12,10).
        free.MoveCameraAndFocus(10, 5, 2); // W, D and R held (FreeCameraController)
        move.End = free;
        move.ApplyBlended(renderer, 10f, null);
        Assert.Equal(Matrix.LookAtLH(new Vector3(5, 12, -90), new Vector3(5, 12, 10), up), view.GetView());
    }

    [Fact]
    public void CamerasTurnBlendAndCut()
    {
        var view = renderer.Renderer.CurrentCamera;
        var free = new FreeCamera { Position = Vector3.Zero, Focus = new Vector3(0, 0, 10) };
        free.DragFocus(100, 0);
        Assert.True(free.Focus.X > 0);
        // A huge downward drag stays short of the pole, so focus Y is just under the distance of
        // 10.
        free.DragFocus(0, -10000);
        Assert.InRange(free.Focus.Y, 9.99f, 9.9999f);
        var from = new CameraMove { End = new StandardCamera(), MoveDuration = 2 };
        var to = new CameraMove { End = new StandardCamera { Invert = true, VerticalFov = 1f }, MoveDuration = 2 };
        // At 1 s of a 2 s move the blend is halfway. The FOV goes from π/4 to 1, giving (π/4 + 1)
        // / 2, and the position is the midpoint of two ends mirrored in z.
        to.ApplyBlended(renderer, 1f, from);
        Assert.Equal(new Vector3(0, 1.7f, 0), view.Position);
        Assert.Equal((Math.PI / 4 + 1) / 2, view.VerticalFov, 5);
        to.End = free; // another kind of camera: a cut
        to.ApplyBlended(renderer, 1f, from);
        Assert.Equal(free.Position, view.Position);
        // FireworkShow.CutToEffect with no time to blend ends at the effect's camera.
        var cut = new InterpolatedCamera(new StandardCamera(), new StandardCamera { Invert = true }, show.GetTimer(), 0f);
        cut.GetCurrentCamera().Activate(renderer.cameraBinding);
        Assert.Equal(new Vector3(0, 1.7f, 350), view.Position);
    }
}
