namespace ZalraLix.Effects
{
    /// <summary>
    /// The metadata keys the user wants to see for every effect, kept in the user settings.
    /// </summary>
    public class MetadataPreferences
    {
        public MetadataPreferences()
        {
            Pieces = new global::SerializableDictionary<string, MetadataValue>();
        }

        public global::SerializableDictionary<string, MetadataValue> Pieces { get; set; }
    }
}
