/*
 * Base for requirements that carry a replaceable channel assignment converter.
 */
namespace ZalraLix.Export.Requirements
{
    public abstract class RequirementOfChannels : Requirement
    {
        public ChannelAssignmentConverter CAConverter = new DefaultChannelAssignmentConverter();
    }
}
