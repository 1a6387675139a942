/// <summary>
/// Binds a label to the renderer that will draw it.
/// </summary>
internal interface LabelBase
{
	void AttachRenderer(SlimEngine.Renderer renderer);
}
