/// <summary>
/// Render item whose Shape method returns a ScaledParticle.
/// </summary>
internal interface RenderItem
{
	ScaledParticle Shape();
}
