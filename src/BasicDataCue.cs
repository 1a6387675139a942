/// <summary>
/// NumericAddressSource built from a PinStart that adds nothing to its base.
/// </summary>
internal sealed class BasicDataCue : NumericAddressSource
{
    public BasicDataCue(PinStart start) : base(start)
    {
    }
}
