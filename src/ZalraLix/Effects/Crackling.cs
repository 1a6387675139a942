/*
 * Defines the crackling, popping-flowers effect node. Its star count, star size range, lifetime
 * range and illumination time range are not serialized and are set only in the constructor. Color
 * and EnergyInfo are the editable, serialized settings. GetMaxLifetime hands MaxLifetime to the
 * base class. GetTags adds this effect's tags ahead of the base tags. InitNew resets the energy
 * info before running the base initialisation.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ZalraLix;
using SlimDX;
using SlimEngine;
using ZalraLix.UI;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Windows.Forms;

namespace ZalraLix.Effects
{
    [ZalraLix.UI.Ld("CracklingPoppingFlowers"), Serializable]
    public class Crackling : BaseEffectNode, IEnergyDependent, INotifyPropertyChanged
    {
        

        /// <summary>
        /// Sets the defaults for this effect. Properties marked XmlIgnore keep these values after
        /// an XML load, because XmlSerializer builds the object through this constructor.
        /// </summary>
        public Crackling()
        {
            StarCount = 60;
            MinStarSize = 2f;
            MaxStarSize = 3f;
            MinLifetime = 0.18f;
            MaxLifetime = 0.25f;
            IlluminationTimeRange = 0.28f;
            
            UIText =L.Loc( TW.EffectNames.CracklingPoppingFlowers);
            Color = BurnColor.Tail;
            EnergyInfo = new EnergyDependentOnParentInfo(24);
        }
        /// <summary>
        /// Mapping returns this static array itself, not a copy, so writing to its elements changes
        /// it for every Crackling.
        /// </summary>
        internal static float[] MappingValues = new float[] {
            35, 15f/2, 137, 56f/2, 200, 68f/2, 373, 90f/2
        };

        [XmlIgnore]
        public int StarCount { get; private set; }

        [XmlIgnore]
        public float MinStarSize { get; set; }

        [XmlIgnore]
        public float MaxStarSize { get; set; }

        [UI.Recurse]
        public EnergyDependentOnParentInfo EnergyInfo { get; set; }

        public float[] Mapping { get { return MappingValues; } }

        [XmlIgnore]
        public float MinLifetime { get; set; }
        
        [XmlIgnore]
        public float MaxLifetime { get; set; }
        

        [BurnColorSelector.GenericUI, Priority(-10), LocDisplayName("Color")]
        public BurnColor Color {get;set;}

        [XmlIgnore]
        public static float Brightness { get { return 0.06f; } }

        [XmlIgnore]
        public float IlluminationTimeRange { get; set; }

        [XmlIgnore]
        public static float Mass { get { return 0; } }

        /// <summary>
        /// Reports the upper end of the lifetime range, so any lifetime drawn between MinLifetime
        /// and MaxLifetime ends within it.
        /// </summary>
        internal override float GetMaxLifetime()
        {
            return MaxLifetime;
        }

        protected override void GetTags(TagCollection list)
        {
            // This effect's two tags are added before base.GetTags runs, so they come ahead of
            // whatever the base class adds.
            list.Add(Tags.Redness1, Tags.SoundCrackle);
            base.GetTags(list);
        }
        #region INotifyPropertyChanged Members

        private PropertyChangedEventHandler propertyChangedHandler;
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Subscribers are merged into the private field, which is the one RaisePropertyChanged
            // reads.
            add { propertyChangedHandler = (PropertyChangedEventHandler)System.Delegate.Combine(propertyChangedHandler, value); }
            remove { propertyChangedHandler = (PropertyChangedEventHandler)System.Delegate.Remove(propertyChangedHandler, value); }
        }
        void RaisePropertyChanged(string name)
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            PropertyChangedEventHandler propertyChanged = propertyChangedHandler;
            if (propertyChanged != null)
                propertyChanged(this, new PropertyChangedEventArgs(name));
        }

        #endregion

        public override void InitNew(MyTreeNode<BaseEffectNode>.TraversalStack s)
        {
            // The energy type is reset before base.InitNew, so the base initialisation works with
            // the cleared state.
            EnergyInfo.ResetEnergyType();
            base.InitNew(s);
        }
    }


}
