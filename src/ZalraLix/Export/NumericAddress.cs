using System;
using System.Globalization;

namespace ZalraLix.Export
{
    /// <summary>
    /// An assigned address given by its number, for example module 3 or pin 12.
    /// </summary>
    public sealed class NumericAddress : IAddress
    {
        private readonly int nr;

        public NumericAddress(int nr)
        {
            this.nr = nr;
        }

        public bool IsAssigned
        {
            get { return true; }
        }

        public int IntRepresentation
        {
            get { return nr; }
        }

        public string GetName()
        {
            return ToString();
        }

        public override string ToString()
        {
            return nr.ToString(CultureInfo.InvariantCulture);
        }

        public override bool Equals(object obj)
        {
            var other = obj as NumericAddress;
            return other != null && other.nr == nr;
        }

        public override int GetHashCode()
        {
            return nr;
        }

        /// <summary>
        /// Orders by number; an unassigned address comes before every number.
        /// </summary>
        public int CompareTo(object obj)
        {
            var other = obj as IAddress;
            if (other == null)
                return 1;
            if (!other.IsAssigned)
                return 1;
            return nr.CompareTo(other.IntRepresentation);
        }
    }
}
