/// <summary>
/// Processing flags for the main 3D view, the editor view: the editing overlay (OverlayRenderer)
/// is drawn over the show.
/// </summary>
internal class MainViewCameraTarget : ProcessingFlags
{
    public MainViewCameraTarget()
    {
        this.showGrid = true;
    }
}
