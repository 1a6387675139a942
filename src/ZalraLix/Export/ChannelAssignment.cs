using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ZalraLix.Export
{
    /// <summary>
    /// The firing channel of a cue: a module and a pin on it. An automatic assignment is given
    /// anew at every export; a fixed one, set by the user, is kept. Two assignments are equal when
    /// module and pin are equal, whether fixed or not; they sort by module, then by pin.
    /// </summary>
    public class ChannelAssignment : INotifyPropertyChanged, IComparable
    {
        private IAddress module = new NullAddress();
        private IAddress pin = new NullAddress();
        private bool isFixed;

        public event PropertyChangedEventHandler PropertyChanged;

        [XmlIgnore]
        public IAddress Module
        {
            get { return module; }
            set
            {
                module = value ?? new NullAddress();
                OnPropertyChanged("Module");
            }
        }

        [XmlIgnore]
        public IAddress Pin
        {
            get { return pin; }
            set
            {
                pin = value ?? new NullAddress();
                OnPropertyChanged("Pin");
            }
        }

        /// <summary>
        /// The module number as stored in the show file; empty when no module is assigned.
        /// </summary>
        [Browsable(false)]
        public int? ModuleNr
        {
            get { return ToNumber(module); }
            set { Module = FromNumber(value); }
        }

        /// <summary>
        /// The pin number as stored in the show file; empty when no pin is assigned.
        /// </summary>
        [Browsable(false)]
        public int? PinNr
        {
            get { return ToNumber(pin); }
            set { Pin = FromNumber(value); }
        }

        public bool IsFixed
        {
            get { return isFixed; }
            set
            {
                isFixed = value;
                OnPropertyChanged("IsFixed");
            }
        }

        /// <summary>
        /// True when a module or a pin is given; firing systems without modules use pins alone.
        /// </summary>
        public bool IsAssigned
        {
            get { return module.IsAssigned || pin.IsAssigned; }
        }

        /// <summary>
        /// The user has set this channel: later exports keep it.
        /// </summary>
        public void AnnounceFixed()
        {
            IsFixed = true;
        }

        public void UnFix()
        {
            IsFixed = false;
        }

        /// <summary>
        /// Removes module and pin and unfixes, so the next export assigns the cue automatically.
        /// </summary>
        public void ClearAssignment()
        {
            Module = new NullAddress();
            Pin = new NullAddress();
            IsFixed = false;
        }

        /// <summary>
        /// Removes module and pin of an automatic assignment; the fixed state is left as it is.
        /// </summary>
        public void ResetAutomatically()
        {
            Module = new NullAddress();
            Pin = new NullAddress();
        }

        /// <summary>
        /// Prepares the assignment for the pin assigner: an automatic one is emptied so it gets
        /// a new channel, a fixed one stays.
        /// </summary>
        public void FixAssignment()
        {
            if (!IsFixed)
                ResetAutomatically();
        }

        /// <summary>
        /// A fixed copy of this assignment when it is fixed, otherwise null. The copy does not
        /// change when this assignment changes, so it can serve as a dictionary key.
        /// </summary>
        public ChannelAssignment FixedGetFixedOnly()
        {
            if (!IsFixed)
                return null;
            var copy = new ChannelAssignment();
            copy.module = module;
            copy.pin = pin;
            copy.isFixed = true;
            return copy;
        }

        public override bool Equals(object obj)
        {
            var other = obj as ChannelAssignment;
            return other != null && module.Equals(other.module) && pin.Equals(other.pin);
        }

        public override int GetHashCode()
        {
            return module.GetHashCode() * 397 ^ pin.GetHashCode();
        }

        public int CompareTo(object obj)
        {
            var other = obj as ChannelAssignment;
            if (other == null)
                return 1;
            int result = module.CompareTo(other.module);
            if (result != 0)
                return result;
            return pin.CompareTo(other.pin);
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private static int? ToNumber(IAddress address)
        {
            if (!address.IsAssigned)
                return null;
            return address.IntRepresentation;
        }

        private static IAddress FromNumber(int? number)
        {
            if (number.HasValue)
                return new NumericAddress(number.Value);
            return new NullAddress();
        }
    }
}
