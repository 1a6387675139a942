/// <summary>
/// Processing flags for the main 3D view: the editing overlay (fronts and firing system) is drawn
/// on top of the show.
/// </summary>
internal class MainViewCameraTarget : ProcessingFlags
{
    public MainViewCameraTarget()
    {
        this.showGrid = true;
    }
}
