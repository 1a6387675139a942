/// <summary>
/// Effect2 with no members of its own, so it keeps every behavior of its base.
/// </summary>
internal sealed class PlainEffect : Effect2
{
    public PlainEffect()
    {
    }
}
