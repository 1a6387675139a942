namespace ZalraLix.Export.Requirements
{
    public class MaxModuleNr : ChannelNumberLimit
    {
        public MaxModuleNr(int limit)
            : base(limit)
        {
        }

        public override string Description
        {
            get { return L.Loc("Module numbers must not be higher than {0}.").MyFormat(Limit); }
        }

        internal override bool Accepts(ChannelAssignment assignment)
        {
            // An unassigned module passes. The limit itself is allowed, so limit 8 accepts 8 and
            // rejects 9.
            return !assignment.Module.IsAssigned || assignment.Module.IntRepresentation <= Limit;
        }
    }
}
