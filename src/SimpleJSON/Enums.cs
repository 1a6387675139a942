/*
 * Declares three enums for JSON value kinds and for floating-point and integer widths, each member
 * numbered explicitly from zero.
 */
namespace SimpleJSON
{
    public enum FloatSize
    {
        Double = 0,
        Single = 1,
    }

    public enum IntegerSize
    {
        /// <summary>
        /// Members run from widest to narrowest, with unsigned before signed at each width.
        /// </summary>
        UInt64 = 0,
        Int64 = 1,
        UInt32 = 2,
        Int32 = 3,
        UInt16 = 4,
        Int16 = 5,
        UInt8 = 6,
        Int8 = 7,
    }

    public enum JObjectKind
    {
        Object = 0,
        Array = 1,
        String = 2,
        Number = 3,
        Boolean = 4,
        Null = 5,
    }
}
