namespace ZalraLix.Export
{
    /// <summary>
    /// Channels of the Pyrosure systems (BluBox, Pyro N Go), written "module,pin".
    /// </summary>
    public class PyrosureChannelAssignmentConverter : ChannelAssignmentConverter
    {
        public PyrosureChannelAssignmentConverter()
            : base(false)
        {
        }

        /// <summary>
        /// An example of the format: module 1, pin 1.
        /// </summary>
        internal override string GetDefaultAssignment()
        {
            return "1" + DefaultSeparator + "1";
        }
    }
}
