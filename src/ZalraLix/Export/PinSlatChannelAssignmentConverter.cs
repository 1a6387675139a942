using System.Globalization;

namespace ZalraLix.Export
{
    /// <summary>
    /// Pins on slats: a module has a number of slats of a number of pins each, and a pin is
    /// written "slat x pin", e.g. "3,2x5" for module 3, slat 2, pin 5. Internally the pins of a
    /// module are counted from 0 through its slats (its export module gives the first pin 0), so
    /// with 12 pins per slat "1x1" is pin 0 and "2x5" is pin 16. A plain number is also read as
    /// the counted pin.
    /// </summary>
    public class PinSlatChannelAssignmentConverter : ChannelAssignmentConverter
    {
        private readonly int slats;
        private readonly int pinsPerSlat;

        public PinSlatChannelAssignmentConverter(int slats, int pinsPerSlat)
            : base(true)
        {
            this.slats = slats;
            this.pinsPerSlat = pinsPerSlat;
        }

        internal override bool TryParsePin(string text, out int pin)
        {
            var parts = text.Split(separators[1][0]);
            if (parts.Length != 2)
                return base.TryParsePin(text, out pin);

            int slat, pinOnSlat;
            pin = 0;
            if (!int.TryParse(parts[0], out slat) || !int.TryParse(parts[1], out pinOnSlat))
                return false;
            if (slat < 1 || slat > slats || pinOnSlat < 1 || pinOnSlat > pinsPerSlat)
                return false;
            pin = (slat - 1) * pinsPerSlat + pinOnSlat - 1;
            return true;
        }

        internal override string FormatPinAddress(IAddress address)
        {
            if (!address.IsAssigned || address.IntRepresentation < 0)
                return base.FormatPinAddress(address);
            int index = address.IntRepresentation;
            return (index / pinsPerSlat + 1).ToString(CultureInfo.InvariantCulture) + separators[1]
                + (index % pinsPerSlat + 1).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// An example of the format: the first and the last pin of module 1.
        /// </summary>
        internal override string GetDefaultAssignment()
        {
            return "1" + DefaultSeparator + "1" + separators[1] + "1 - 1" + DefaultSeparator + slats + separators[1] + pinsPerSlat;
        }
    }
}
