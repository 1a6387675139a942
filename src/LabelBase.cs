/// <summary>
/// Label that is drawn through a SlimEngine Renderer passed to Render.
/// </summary>
internal interface LabelBase
{
	void Render(SlimEngine.Renderer renderer);
}
