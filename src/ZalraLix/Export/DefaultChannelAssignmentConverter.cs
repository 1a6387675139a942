/*
 * Channel assignment converter that passes false to its base and offers a localized not-available
 * message as its default.
 */
namespace ZalraLix.Export
{
    public class DefaultChannelAssignmentConverter : ChannelAssignmentConverter
    {
        public DefaultChannelAssignmentConverter() 
            : base(false) { }

        internal override string GetDefaultAssignment() { return L.Loc("StandardProtocolNotAvailable"); }
    }
}
