namespace ZalraLix.Export.Requirements
{
    public class MinModuleNr : ChannelNumberLimit
    {
        public MinModuleNr(int limit)
            : base(limit)
        {
        }

        public override string Description
        {
            get { return L.Loc("Module numbers must be at least {0}.").MyFormat(Limit); }
        }

        internal override bool Accepts(ChannelAssignment assignment)
        {
            // An unassigned module passes. The limit itself is allowed, so limit 1 accepts 1 and
            // rejects 0.
            return !assignment.Module.IsAssigned || assignment.Module.IntRepresentation >= Limit;
        }
    }
}
