/*
 * A movable marker for one end of an auto sequence: a position stored relative to an optional
 * Front, plus a mortar rotation. The setters for position, rotation, angle, front and editability
 * call OnChanged, and AutoSequence subscribes its rebuild to the Changed event. Setting
 * DelayUpdate to true suppresses those calls, and setting it back to false raises a single
 * OnChanged, so several edits can be batched. Moves of the attached front's positions call
 * OnChanged directly, whatever DelayUpdate says.
 */
namespace ZalraLix
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Serialization;
    
    using SlimDX;

    using ZalraLix.Choreography_Data_Model;
    using ZalraLix.UI;
    using ZalraLix.UI.GenericUI;

    using ZalraLix.Graphics;
    
    using ZalraLix.UI.Export;
    
    [Serializable]
    public class AutoSequenceBounds : BaseModel, IMySerializable, ICue3D, IFrontElement, IGraphicsObject, IAngled
    {
        /// <summary>
        /// Raised whenever Front switches to a different object, before OnChanged.
        /// </summary>
        public event System.Action FrontChanged;

        [NonSerialized]
        [XmlIgnore]
        bool canUserEdit = true;
        [XmlIgnore]
        [Browsable(false)]
        public bool CanUserEdit
        {
            get
            {
                return this.canUserEdit;
            }
            // Notifies even when the value is unchanged, unless updates are delayed.
            set
            {
                this.canUserEdit = value;
                if (!this.delayUpdate)
                {
                    this.OnChanged();
                }
            }
        }

        public float Angle
        {
            get
            {
                return MortarRotation.AngleZ;
            }
            // Only angles with magnitude below 0.92 × π/2 ≈ 1.445 rad (about 82.8°) are accepted,
            // and larger ones are ignored. The X and Y angles are kept and only Z is replaced.
            set
            {
                if (Math.Abs(value) < 0.92f * (float)Math.PI / 2f)
                {
                    MortarRotation = new MortarRotation3(MortarRotation.AngleX, MortarRotation.AngleY, value);
                    if (!this.delayUpdate)
                    {
                        OnChanged();
                    }
                }
            }
        }

        [Context("cue_editor")]
        [UI.GenericUI.RefreshOnBaseModelChanged]
        [Recurse(Immutable = true)]
        public MortarRotation3 MortarRotation
        {
            get
            {
                return mortarRot;
            }
            // Notifies only on an actual change.
            set
            {
                if (this.mortarRot != value)
                {
                    this.mortarRot = value;
                    if (!this.delayUpdate)
                    {
                        OnChanged();
                    }
                }
            }
        }

        public Matrix MortarRotationMatrix
        {
            get
            {
                return MortarRotation.Matrix;
            }
        }
        Vector3 position;

        public Vector3 Position
        {
            get
            {
                return position;
            }
            // Rejected without notice unless GlobalSettings.IsInsideFront accepts it for the
            // current Front, so Front should be set before Position.
            set
            {
                if (GlobalSettings.IsInsideFront(value, this.Front))
                {
                    position = value;
                    if (!this.delayUpdate)
                    {
                        OnChanged();
                    }
                }
            }
        }
        [XmlIgnore]
        bool delayUpdate;
        [XmlIgnore]
        public bool DelayUpdate
        {
            // Write-only. Clearing it always raises one OnChanged, even if nothing changed in the
            // meantime.
            set
            {
                this.delayUpdate = value;
                if (!this.delayUpdate)
                {
                    OnChanged();
                }
            }
        }
        [XmlIgnore]
        Front front;
        public Front Front
        {
            get
            {
                return front;
            }
            // Swaps the PositionsChanged subscription from the old front to the new one, so only
            // the current front's moves notify; assigning the same front does nothing.
            set
            {
                if (front != value)
                {
                    if (front != null)
                    {
                        front.PositionsChanged -= frontPositionsChanged;
                    }
                    this.front = value;
                    this.FrontChanged.Fire();
                    if (!this.delayUpdate)
                    {
                        OnChanged();
                    }
                    if (front != null)
                    {
                        front.PositionsChanged += frontPositionsChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Notifies regardless of DelayUpdate.
        /// </summary>
        private void frontPositionsChanged()
        {
            OnChanged();
        }

        /// <summary>
        /// A value of 0 counts as unset for SetFrontIdIfUnset.
        /// </summary>
        public int FrontID
        {
            get;
            set;
        }

        MortarRotation3 mortarRot;

        /// <summary>
        /// Builds a rotation from Angle when the default rotation is not initialized.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public AutoSequenceBounds()
            : base()
        {
            this.addMissingValues();
        }

        /// <summary>
        /// Repairs the rotation before the base handler runs.
        /// </summary>
        public override void OnDeserialized(DeserializationArgs args)
        {
            this.addMissingValues();
            base.OnDeserialized(args);
        }        

        public Cue3DType Type
        {
            get
            {
                return Cue3DType.SequenceMarker;
            }
        }

        public float Radius
        {
            get
            {
                return 0.1f;
            }
        }

        /// <summary>
        /// Checks if values are incomplete (due to loading an old file) and fixes them.
        /// </summary>
        private void addMissingValues()
        {
            // Rebuilds the rotation from Angle, which itself reads AngleZ of the current rotation.
            if (!this.MortarRotation.InitializedCheck)
            {
                this.MortarRotation = ZalraLix.Choreography_Data_Model.MortarRotation3.FromAngle(this.Angle);
            }
        }

        internal void SetFrontIdIfUnset(int frontId)
        {
            if (this.FrontID == 0) {this.FrontID = frontId;}
        }

        /// <summary>
        /// Front is copied first so that the Position check runs against the copied front. The
        /// rotation is cloned, not shared. Each setter may notify unless updates are delayed.
        /// </summary>
        internal void CopyFrom(AutoSequenceBounds other)
        {
            Front = other.Front;
            Position = other.Position;
            CanUserEdit = other.CanUserEdit;
            MortarRotation = other.MortarRotation.Clone();
        }
        /// <summary>
        /// Converts through Front.Transform and Front.UnTransform when a Front is set, and passes
        /// the stored Position through otherwise. Writes go through Position, so its inside-front
        /// check applies.
        /// </summary>
        [XmlIgnore]
        public Vector3 TransformedPosition
        {
            get
            {
                if (this.Front == null)
                {
                    return this.Position;
                }
                else
                {
                    return this.Front.Transform(this.Position);
                }
            }
            set
            {
                if (this.Front == null)
                {
                    this.Position = value;
                }
                else
                {
                    this.Position = this.Front.UnTransform(value);
                }
            }
        }

        /// <summary>
        /// Markers report no mortar diameter and no user-defined height.
        /// </summary>
        public float MortarDiameter
        {
            get {return 0;}
        }
        /// <summary>
        /// True without a front, or when the front has manual height disabled; the GUI variant
        /// depends only on having no front.
        /// </summary>
        public bool AddEnvironmentHeightForFiring
        {
            get {return this.Front == null || !this.Front.EnableManualHeight;}
        }
        public bool AddEnvironmentHeightInGUI
        {
            get { return this.Front == null; }
        }
        public float UserDefinedHeight
        {
            get { return 0f; }
        }
    }
}
