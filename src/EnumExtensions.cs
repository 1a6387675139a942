internal static class EnumExtensions
{
    /// <summary>
    /// Method to strictly cast the enum without complaints.
    /// </summary>
    public static int ToInt(ov type)
    {
        // Returns the underlying integer value of the enum.
        return (int)type;
    }
}
