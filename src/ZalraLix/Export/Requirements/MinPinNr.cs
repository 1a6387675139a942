namespace ZalraLix.Export.Requirements
{
    public class MinPinNr : ChannelNumberLimit
    {
        public MinPinNr(int limit)
            : base(limit)
        {
        }

        public override string Description
        {
            get { return L.Loc("Pin numbers must be at least {0}.").MyFormat(Limit); }
        }

        internal override bool Accepts(ChannelAssignment assignment)
        {
            // An unassigned pin passes. The limit itself is allowed, so limit 1 accepts 1 and
            // rejects 0.
            return !assignment.Pin.IsAssigned || assignment.Pin.IntRepresentation >= Limit;
        }
    }
}
