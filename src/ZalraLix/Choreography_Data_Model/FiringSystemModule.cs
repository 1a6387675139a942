/*
 * Describes one module of a firing system: its number, channel count, position and the fronts it
 * serves, for display and editing through property attributes. Property setters raise
 * PropertyChanged, whose handlers are stored with a lock-free combine-and-retry loop. The front
 * assignment is kept twice: ConnectedFrontIDs is serialized, while ConnectedFronts and
 * Specification are excluded from XML. InitLists must run before either list is used. The
 * constructor runs it, and it can be repeated after loading without replacing lists already
 * present.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.Collections.Generic;
using ZalraLix.Export;
using ZalraLix.UI;
using ZalraLix.UI.GenericUI;
using SlimDX;

namespace ZalraLix.Choreography_Data_Model
{
    public class FiringSystemModule : System.ComponentModel.INotifyPropertyChanged, ZalraLix.Choreography_Data_Model.IObjectInSpace
    {
        private SlimDX.Vector3 absolutePosition;
        private int nrChannels;
        private int nr;
        private BoxAssignmentModeEnum assignmentMode;
        private PropertyChangedEventHandler propertyChanged;
        private List<int> connectedFrontIDs;
        private BindingList<Front> connectedFronts;
        private ModuleSpecification specification;

        public FiringSystemModule()
        {
            // Defaults for a new module: 70 channels and module number 1.
            NrChannels = 70;
            Nr = 1;
            InitLists();
        }

        /// <summary>
        /// These attributes tie editing of this property to the AssignmentMode value AnyNearby, and
        /// give the XY editor a range of -1000 to 1000 on both axes.
        /// </summary>
        [ZalraLix.UI.GenericUI.RefreshOnPropertyChangedAttribute]
        [ZalraLix.UI.GenericUI.Vector2EditorAttribute(-1000f, 1000f, -1000f, 1000f)]
        [ZalraLix.UI.LocDisplayNameAttribute("PositionXY")]
        [ZalraLix.UI.EnableOnValueMatchAttribute("AssignmentMode", new object[] {
                    BoxAssignmentModeEnum.AnyNearby})]
        public SlimDX.Vector3 AbsolutePosition
        {
            get { return absolutePosition; }
            set
            {
                // Unlike the other setters, this one notifies only when the value actually
                // changes.
                if (absolutePosition != value)
                {
                    absolutePosition = value;
                    OnPropertyChanged("_AbsolutePosition");
                }
            }
        }

        [ZalraLix.UI.PriorityAttribute(-10)]
        [ZalraLix.UI.GenericUI.ModuleChannelCountEditorAttribute()]
        [ZalraLix.UI.GenericUI.RefreshOnPropertyChangedAttribute]
        public int NrChannels
        {
            get { return nrChannels; }
            set
            {
                // Notifies on every assignment, even when the value is the same as before.
                nrChannels = value;
                OnPropertyChanged("numberOfChannels");
            }
        }

        [ZalraLix.UI.PriorityAttribute(-20)]
        [ZalraLix.UI.GenericUI.IntTextboxAttribute()]
        [ZalraLix.UI.LocDisplayNameAttribute("ModuleNr")]
        [ZalraLix.UI.GenericUI.RefreshOnPropertyChangedAttribute]
        public int Nr
        {
            get { return nr; }
            set
            {
                nr = value;
                OnPropertyChanged("_nr");
            }
        }

        [ZalraLix.UI.LocDisplayNameAttribute("Module_UseFor")]
        [ZalraLix.UI.GenericUI.RefreshOnPropertyChangedAttribute]
        [ZalraLix.UI.PriorityAttribute(10)]
        [ZalraLix.UI.EnumEditorAttribute]
        public BoxAssignmentModeEnum AssignmentMode
        {
            get { return assignmentMode; }
            set
            {
                assignmentMode = value;
                OnPropertyChanged("assignmentMode");
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public List<int> ConnectedFrontIDs
        {
            get { return connectedFrontIDs; }
            set { connectedFrontIDs = value; }
        }

        /// <summary>
        /// Shown only for the AssignmentMode value OnlySpecific. The list holds Front objects
        /// rather than IDs and is not written to XML.
        /// </summary>
        [ZalraLix.UI.SelectMultipleAttribute("pb:AllFronts")]
        [ZalraLix.UI.PriorityAttribute(15)]
        [System.ComponentModel.DisplayName("")]
        [ZalraLix.UI.ShowOnValueMatchAttribute("AssignmentMode", new object[] {
                    BoxAssignmentModeEnum.OnlySpecific})]
        [System.Xml.Serialization.XmlIgnore]
        public BindingList<Front> ConnectedFronts
        {
            get { return connectedFronts; }
            private set { connectedFronts = value; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public ZalraLix.Export.ModuleSpecification Specification
        {
            get { return specification; }
            set { specification = value; }
        }

        public void InitLists()
        {
            // Only null lists are replaced, so existing contents survive repeated calls.
            if (ConnectedFrontIDs == null)
            {
                ConnectedFrontIDs = new List<int>();
            }
            if (ConnectedFronts == null)
            {
                ConnectedFronts = new BindingList<Front>();
            }
        }

        public override string ToString()
        {
            // Builds the display text from localized labels, the module number and the channel
            // count.
            string a = L.Loc("_MODULE") + "  " + Nr + "  Channels:"
                        + NrChannels + "  " + L.Loc("Module_UseFor_Value") + "=";
            Contract.Assert(a != null);
            return a;
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Skips creating event arguments when nobody is subscribed.
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Lock-free add: the loop retries until CompareExchange confirms that no other
                // thread changed propertyChanged in between.
                System.ComponentModel.PropertyChangedEventHandler original;
                System.ComponentModel.PropertyChangedEventHandler newValue;
                do
                {
                    original = propertyChanged;
                    newValue = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine((System.Delegate)original, (System.Delegate)value);
                } while (System.Threading.Interlocked.CompareExchange(ref propertyChanged, newValue, original) != original);
            }
            remove
            {
                System.ComponentModel.PropertyChangedEventHandler original;
                System.ComponentModel.PropertyChangedEventHandler newValue;
                do
                {
                    original = propertyChanged;
                    newValue = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove((System.Delegate)original, (System.Delegate)value);
                } while (System.Threading.Interlocked.CompareExchange(ref propertyChanged, newValue, original) != original);
            }
        }

        public IAddress Address
        {
            get
            {
                // Builds a new NumericAddress from Nr on each read, so it always reflects the
                // current number.
                return new NumericAddress(Nr);
            }
        }
    }
}
