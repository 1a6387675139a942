/// <summary>
/// Exception that carries an English name, a localized name and a short code, which GetCode
/// returns.
/// </summary>
internal sealed class ShortCodedEntry : DetailedException
{
    public ShortCodedEntry(string nameEng, string nameLoc, short shStype) : base(nameEng, nameLoc)
    {
        this.code = shStype;
    }

    public short GetCode()
    {
        return this.code;
    }

    private short code;
}
