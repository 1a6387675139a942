/*
 * Holds several effect node types and two helpers. Crossette is a star effect that accepts only
 * StarTails children; its speed comes from an EnergyDependentOnParentInfo that starts and resets
 * to automatic. On load, a non-unit Distribution.Speed is moved into the manual energy value.
 * DynamicImageList wraps a WinForms ImageList and rebuilds it to apply a fixed color depth and
 * size. Eruption lasts its Duration plus its children's duration and creates a Stars child with an
 * eruption distribution when new. FadeInfo evaluates a Hermite curve from four coefficients, and
 * Farfalle only sets default values on its base.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using ZalraLix.UI.Effect_Editing;
using System.ComponentModel;
using ZalraLix.UI;
using System.Diagnostics.Contracts;
namespace ZalraLix.Effects
{
    [VisibleForCountDown(-3)]
    [LdAttribute("Crossette")]
    [IncludeOtherEditor(typeof(StarNodeEditor))]
    public class Crossette : Stars, ICakeNewShotCallback
    {
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public Crossette() : base()
        {
            UpdateUIText();
            ShowDistributionControls = false;
            ShowCountControls = false;
            // The manual speed defaults to 1 here, instead of the parameterless default of 24.
            EnergyInfo = new EnergyDependentOnParentInfo(1);
        }


        public override bool AcceptsChild(Type childType)
        {
            return childType == typeof(StarTails);
        }

        protected override void GetTags(TagCollection list)
        {
            list.Add("Audio", "Crossette");
            base.GetTags(list);
        }

        public override void InitNew(Effects.MyTreeNode<Effects.BaseEffectNode>.TraversalStack s)
        {
            // Only the energy type is reset; ManualEnergy keeps whatever value it had.
            EnergyInfo.ResetEnergyType();
        }

        private EnergyDependentOnParentInfo energyInfo;
        [Recurse]
        public EnergyDependentOnParentInfo EnergyInfo
        {
            get { return this.energyInfo; }
            set { this.energyInfo = value; }
        }

        protected override void UpdateUIText()
        {
            UIText = L.Loc("Crossette") + " (" + Color.ToString() + ")";
        }

        public float[] Mapping { get { return Crackling.MappingValues; } }

        public override void OnDeserialized(DeserializationArgs args)
        {
            //Speed migration code.
            if (Distribution.Speed != 1)
            {
                // Example: a stored speed of 0.5 becomes manual energy 50, and speed returns to 1,
                // so a file already migrated is not changed again.
                EnergyInfo.ManualEnergy = 100 * Distribution.Speed;
                Distribution.Speed = 1;
            }

            base.OnDeserialized(args);
        }
    }

    public class DynamicImageList:IDisposable
	{
		private ColorDepth _cd;
		private Size _imgSize;
		private ImageList _imageList;
		public System.Windows.Forms.ImageList InternalImageList { get { return _imageList; } }

		public DynamicImageList(ColorDepth cd, Size imgSize)
		{
			_cd = cd;
			_imgSize = imgSize;
			Recreate();
		}
		private void SetInternalImageList(ImageList value)
		{
			_imageList = value;
		}
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "dummy")]
		public int Add(Image img)
		{
			InternalImageList.Images.Add(img);
            // Reading Handle forces the native image list to be created so the added image is
            // loaded now; the pointer itself is not used.
            IntPtr ptr = InternalImageList.Handle; // ensure it is loaded
			// The returned index relies on Add appending the image at the end.
			return InternalImageList.Images.Count - 1;
		}
		public Image this[int index] { get { return InternalImageList.Images[index]; } }
		public void ReplaceAt(int index, Image newImg)
		{
			InternalImageList.Images[index] = newImg;
		}
		internal void Recreate()
		{
            // The old list is disposed before being replaced, so image indexes handed out earlier
            // no longer refer to any image.
            if (InternalImageList != null)
                InternalImageList.Dispose();
			SetInternalImageList(new ImageList());
			InternalImageList.ColorDepth = _cd;
			InternalImageList.ImageSize = _imgSize;
		}
		internal void RemoveImageAt(int index)
		{
			InternalImageList.Images.RemoveAt(index);
		}
        public void Dispose()
        {
            // Dispose leaves a fresh empty ImageList behind rather than null, so the object stays
            // usable afterwards.
            Recreate();
        }
    }
    public class EnergyDependentOnParentInfo : INotifyPropertyChanged
    {
        public EnergyDependentOnParentInfo(): this(24)
        {
        }
        public EnergyDependentOnParentInfo(float manualSpeedDefault)
        {
            ManualEnergy = manualSpeedDefault;
            EnergyType = EnergyTypeEnum.Auto_Speed;
        }

        [LocDisplayName("Speed")]
        [EnableOnValueMatch("EnergyType", EnergyTypeEnum.Manual_Speed)]
        public float ManualEnergy { get; set; }

        private EnergyTypeEnum energyType;
        [EnumEditor]
        [LocDisplayName("")]
        public EnergyTypeEnum EnergyType
        {
            get { return this.energyType; }
            // PropertyChanged is raised only on an actual change of EnergyType; ManualEnergy
            // raises no event.
            set { if (energyType != value) {
                energyType = value; UiHelpers.RaisePropertyChanged(PropertyChanged, "EnergyType");
            }}
        }

        public enum EnergyTypeEnum
        {
            Manual_Speed,
            Auto_Speed
        }

        public event PropertyChangedEventHandler PropertyChanged;
        internal void ResetEnergyType()
        {
            EnergyType = EnergyTypeEnum.Auto_Speed;
        }
    }

    [LdAttribute("Eruption")]
    [VisibleForCountDown(-3)]
    public class Eruption : BaseEffectNode
    {
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public Eruption() : base()
        {
            Duration = 3;
            Speed = 50;
        }

        /// <summary>
        /// The display name is localized once, when the type is first used.
        /// </summary>
        private static readonly string displayName = L.Loc("Eruption");
        private float duration;
        public float Duration
        {
            get { return this.duration; }
            // Duration and StartupTime refresh UIText when set; Speed does not.
            set { this.duration = value; UpdateUIText(); }
        }
        private float startupTime;
        public float StartupTime
        {
            get { return this.startupTime; }
            set { this.startupTime = value; UpdateUIText(); }
        }
        private float speed;
        public float Speed
        {
            get { return this.speed; }
            set { this.speed = value; }
        }

        protected override void UpdateUIText()
        {
            UIText = displayName + " (" + Duration.ToString("0.0") + "s)";
        }

        public override bool AcceptsChild(Type childType)
        {
            return childType == typeof(Stars);
        }

        public override void InitNew(Effects.MyTreeNode<Effects.BaseEffectNode>.TraversalStack s)
        {
            AddChild(new Stars() { Distribution = new EruptionDistribution() });
            // StartupTime becomes 20% of Duration; the default 3 s gives 0.6 s.
            StartupTime = Duration * .2f;
        }

        internal override float GetDuration()
        {
            // Adds the eruption's own Duration to the duration the base reports.
            return Duration + base.GetDuration();
        }

        protected override void GetTags(TagCollection list)
        {
            list.Add("Eruption", "Eruption");
            base.GetTags(list);
        }

        internal float GetHalfDuration()
        {
            return Duration / 2;
        }

        internal float GetBurstCharge()
        {
            // Returns the children's flight time at this eruption's Speed.
            return BurstingCharge.GetParticleFlightTime(Children, Speed);
        }
    }
    public class EruptionDistribution : VerticalUpwardsDistribution
    {
        public EruptionDistribution() { }

        public override string ToString()
        {
            var baseLoc = L.Loc("Eruption");
            Contract.Assume(baseLoc != null);
            return baseLoc;
        }
    }
    public class FadeInfo : IFadeInfo
    {
        private float coefficient1;
        public float Coefficient1
        {
            get { return this.coefficient1; }
            set { this.coefficient1 = value; }
        }
        private float coefficient2;
        public float Coefficient2
        {
            get { return this.coefficient2; }
            set { this.coefficient2 = value; }
        }
        private float coefficient3;
        public float Coefficient3
        {
            get { return this.coefficient3; }
            set { this.coefficient3 = value; }
        }
        private float coefficient4;
        public float Coefficient4
        {
            get { return this.coefficient4; }
            set { this.coefficient4 = value; }
        }
        public override float GetValue(float x)
        {
            // Passes x and the four coefficients, in order, to CueItem.Hermite; what each
            // coefficient means is defined by that method.
            return CueItem.Hermite(x, Coefficient1, Coefficient2, Coefficient3, Coefficient4);
        }
    }
    [VisibleForCountDown(-3)]
    [LdAttribute("Farfalle")]
    public class Farfalle : WhistleTourbillonEtc
    {
        public Farfalle() : base(false)
        {
            Density = 160;
            RotSpeed = 0;
            UIText = L.Loc("Farfalle"); 
            NrNozzles = 2;
            RandomVelocity = 2;
            Count = 40;
        }
    }
}
