/// <summary>
/// Processing flags the main view starts with; the same as those it gets back from the other
/// windows.
/// </summary>
internal sealed class RenderCallbacks : MainViewCameraTarget
{
}
