/// <summary>
/// Exclusive module whose GetOrder always returns the fixed value 32.
/// </summary>
internal sealed class DefaultOptions : ModuleBase
{
    #region Constructors and Destructors

    public DefaultOptions()
    {
        isExclusive = true;
    }

    #endregion

    public override int GetOrder()
    {
        return 32;
    }
}
