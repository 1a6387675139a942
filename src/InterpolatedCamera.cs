/// <summary>
/// Blends between two cameras over a fixed duration on a child of the given timer. GetCurrentCamera
/// divides the child's frame timestamp by the duration and passes that fraction, unclamped, to
/// StartCamera.Interpolate.
/// </summary>
internal sealed class InterpolatedCamera
{
    private SlimEngine.ITimer timer;
    public ZalraLix.Camera_System.Camera StartCamera;
    public ZalraLix.Camera_System.Camera EndCamera;
    private float duration;
    public InterpolatedCamera(ZalraLix.Camera_System.Camera start, ZalraLix.Camera_System.Camera end, SlimEngine.ITimer parentTimer, float duration)
    {
        timer = parentTimer.CreateChild();
        StartCamera = start;
        EndCamera = end;
        this.duration = duration;
    }
    public ZalraLix.Camera_System.Camera GetCurrentCamera()
    {
        float progress = (float)(timer.FrameTimestamp / duration);
        return StartCamera.Interpolate(EndCamera, progress);
    }
}
