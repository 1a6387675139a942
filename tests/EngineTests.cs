using System;
using System.Windows.Forms;
using SlimDX;
using SlimDX.Direct3D9;
using SlimEngine;
using Xunit;

public class EngineTests
{
    [Fact]
    public void MathInterpolatesAndClamps()
    {
        // Points (0,0), (1,10), (2,30): 1.5 lies halfway between 10 and 30, which gives 20.
        Assert.Equal(20f, MyMath.PiecewiseLinearInterpolation(1.5f, 0f, 0f, 1f, 10f, 2f, 30f));
        // Beyond the last point the last value holds. Before the first point, the first value
        // holds.
        Assert.Equal(30f, MyMath.PiecewiseLinearInterpolation(5f, 0f, 0f, 1f, 10f, 2f, 30f));
        Assert.Equal(0f, MyMath.PiecewiseLinearInterpolation(-1f, 0f, 0f, 1f, 10f));
        // A lone coordinate is not an x,y pair and is rejected.
        Assert.Throws<ArgumentException>(() => MyMath.PiecewiseLinearInterpolation(1f, 0f));
        // 1 is halfway from 0 to 2, so the result is halfway from 10 to 20.
        Assert.Equal(15f, MyMath.Lerp(0f, 10f, 2f, 20f, 1f));
        Assert.Equal(3f, MyMath.Clamp(7f, 1f, 3f));
    }

    [Fact]
    public void SeededRandomRepeatsAndStaysInRange()
    {
        MyRandom.Init(5);
        float first = MyRandom.GetFloat(0f, 1f);
        Vector3 onSphere;
        MyRandom.GetVector3OnRadius(4f, 0.5f, out onSphere);
        // The same seed must give the same sequence again.
        MyRandom.Init(5);
        Assert.Equal(first, MyRandom.GetFloat(0f, 1f));
        Assert.InRange(onSphere.Length(), 3.99f, 4.01f);
        for (int i = 0; i < 100; i++)
            Assert.InRange(MyRandom.GetInt(2, 5), 2, 5);
    }

    [Fact]
    public void GlobalTimerAdvances()
    {
        var timer = new GlobalTimer();
        // Sleeping 30 ms lets timer resolution still measure at least 0.02 s. The 5 s upper bound
        // is loose on purpose.
        System.Threading.Thread.Sleep(30);
        timer.Frame();
        Assert.InRange(timer.FrameTime, 0.02, 5.0);
        ITimer child = timer.CreateChild(2, 0);
        Assert.True(child.CurrentTimeExact > 0);
    }

    [Fact]
    public void FrameworkRunsFramesUntilTheFormCloses()
    {
        using (var form = new Form())
        {
            var app = new CountingApplication(form);
            // Run must return once the form closes on the third frame, after Terminate has been
            // called.
            new Framework(form, app).Run();
            Assert.True(app.Frames >= 3);
            Assert.True(app.Terminated);
        }
    }

    [Fact]
    public void GeometryIsFilledAndReadBackAndCameraUnprojects()
    {
        using (var form = new Form { Width = 320, Height = 240 })
        {
            MyDevice.Init();
            MyDevice device = MyDevice.CreateDefaultWindowed(form, false, true);
            var camera = new Camera(new Vector3(0, 5, -20), Vector3.Zero);
            var renderer = new Renderer(device, form, camera);
            var pool = new ResourcePool(renderer);
            Geometry<PositionVertex> geometry = pool.CreateGeometry<PositionVertex>(3, Usage.None, PrimitiveType.TriangleList);
            geometry.SetData(new[] { new PositionVertex(1, 2, 3), new PositionVertex(4, 5, 6), new PositionVertex(7, 8, 9) });

            // Three vertices as a triangle list make one triangle.
            Assert.Equal(1, geometry.PrimitiveCount);
            // 3 vertices × 3 floats × 4 bytes is 36 bytes.
            var bytes = new byte[36];
            geometry.VertexBuffer.Lock(0, 0, LockFlags.ReadOnly).Read(bytes, 0, 36);
            geometry.VertexBuffer.Unlock();
            var read = new float[9];
            Buffer.BlockCopy(bytes, 0, read, 0, 36);
            Assert.Equal(new float[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 }, read);

            Vector3 world = new Vector3(2, 1, 3);
            Viewport vp = device.Viewport;
            // Projecting with the renderer's own view-projection and viewport lets Unproject
            // round-trip to within 0.01.
            Vector3 screen = Vector3.Project(world, vp.X, vp.Y, vp.Width, vp.Height, vp.MinZ, vp.MaxZ, camera.GetViewProjection(renderer.BackBufferWidth, renderer.BackBufferHeight));
            Vector3 back = renderer.Unproject(screen);
            Assert.InRange((back - world).Length(), 0f, 0.01f);
        }
    }

    private sealed class CountingApplication : IApplication
    {
        private readonly Form form;
        public int Frames;
        public bool Terminated;

        public CountingApplication(Form form)
        {
            this.form = form;
        }

        public bool Init()
        {
            return true;
        }

        public void Frame()
        {
            // The form closes on the third frame, which ends the Framework's run loop.
            if (++Frames == 3)
                form.Close();
        }

        public void Terminate()
        {
            Terminated = true;
        }
    }
}
