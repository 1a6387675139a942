namespace ZalraLix.Export
{
    /// <summary>
    /// The address of a module or pin that is not assigned. Its text is the one that
    /// ChannelAssignmentConverter reads back as unassigned.
    /// </summary>
    public sealed class NullAddress : IAddress
    {
        public bool IsAssigned
        {
            get { return false; }
        }

        public int IntRepresentation
        {
            get { return 0; }
        }

        public string GetName()
        {
            return string.Empty;
        }

        public override string ToString()
        {
            return "Not Assigned";
        }

        /// <summary>
        /// All unassigned addresses are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is NullAddress;
        }

        public override int GetHashCode()
        {
            return -1;
        }

        public int CompareTo(object obj)
        {
            var other = obj as IAddress;
            if (other == null || !other.IsAssigned)
                return 0;
            return -1;
        }
    }
}
