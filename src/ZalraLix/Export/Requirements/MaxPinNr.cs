namespace ZalraLix.Export.Requirements
{
    public class MaxPinNr : ChannelNumberLimit
    {
        public MaxPinNr(int limit)
            : base(limit)
        {
        }

        public override string Description
        {
            get { return L.Loc("Pin numbers must not be higher than {0}.").MyFormat(Limit); }
        }

        internal override bool Accepts(ChannelAssignment assignment)
        {
            // An unassigned pin passes. The limit itself is allowed, so limit 16 accepts 16 and
            // rejects 17.
            return !assignment.Pin.IsAssigned || assignment.Pin.IntRepresentation <= Limit;
        }
    }
}
