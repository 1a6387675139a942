/*
 * Models a front, a line or a single point in the scene onto which cue positions are mapped.
 * Transform maps an input X in the MinInputX..MaxInputX range linearly onto the segment from
 * StartPosition to EndPosition and adds the input's Y; UnTransform inverts the X part. Endpoint
 * heights do not come from the stored vectors: the position getters replace Y with values derived
 * from the manual-height switches. Changes to positions and heights raise PositionsChanged, which
 * DelayUpdate can hold back and merge into one event. Name and type changes raise PropertyChanged
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using SlimDX;
using ZalraLix;
using ZalraLix.UI;


namespace ZalraLix.Choreography_Data_Model
{
    public class Front : BaseModel, IMySerializable, System.ComponentModel.INotifyPropertyChanged {
        public enum FrontTypeEnum {
            [LdAttribute("FrontType_Line")]
            Line,
            [LdAttribute("FrontType_Point")]
            Point
        }

        private Front.FrontTypeEnum frontType;

        private System.ComponentModel.PropertyChangedEventHandler propertyChanged;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public Front()
        {
            // The default input range and endpoints both span -250 to 250 on X. With manual
            // heights off, Transform therefore maps input X onto world X one to one.
            MinInputX = -250f;
            MaxInputX = 250f;
            Name = L.Get("([Noname])", String.Empty);
            this.StartPosition = new Vector3(-250f, 0, 0);
            this.EndPosition = new Vector3(250f, 0, 0);
        }

        private static IList<string> GetFrontTypeDescriptions()
        {
            return new ZalraLixShared.DescriptionAttributes<FrontTypeEnum>().Descriptions;
        }

        public FrontTypeEnum FrontType
        {
            get { return frontType; }
            set
            {
                if (frontType != value)
                {
                    frontType = value;
                    // Switching to Point collapses the end onto the start and turns off the
                    // separate endpoint height, so both ends share one height.
                    if (value == FrontTypeEnum.Point)
                    {
                        this.EndPosition = this.StartPosition;

                        this.EnableManualEndpointHeight = false;
                    }
                    UiHelpers.RaisePropertyChanged(propertyChanged, "_FrontType");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                System.ComponentModel.PropertyChangedEventHandler original;
                System.ComponentModel.PropertyChangedEventHandler newValue;
                do
                {
                    original = propertyChanged;
                    newValue = (System.ComponentModel.PropertyChangedEventHandler)Delegate.Combine(original, value);
                } while (System.Threading.Interlocked.CompareExchange(ref propertyChanged, newValue, original) != original);
            }
            remove
            {
                System.ComponentModel.PropertyChangedEventHandler original;
                System.ComponentModel.PropertyChangedEventHandler newValue;
                do
                {
                    original = propertyChanged;
                    newValue = (System.ComponentModel.PropertyChangedEventHandler)Delegate.Remove(original, value);
                } while (System.Threading.Interlocked.CompareExchange(ref propertyChanged, newValue, original) != original);
            }
        }

        private Action positionsChanged;

        private bool positionsChangePending;

        /// <summary>
        /// Raised by OnPositionsChanged for any change to positions or heights, and once when
        /// DelayUpdate is released with changes pending.
        /// </summary>
        public event Action PositionsChanged
        {
            add
            {
                Action original;
                Action value2;
                do
                {
                    original = positionsChanged;
                    value2 = (Action)Delegate.Combine(original, value);
                } while (System.Threading.Interlocked.CompareExchange(ref positionsChanged, value2, original) != original);
            }
            remove
            {
                Action original;
                Action value2;
                do
                {
                    original = positionsChanged;
                    value2 = (Action)Delegate.Remove(original, value);
                } while (System.Threading.Interlocked.CompareExchange(ref positionsChanged, value2, original) != original);
            }
        }

        private Vector3 startPosition;

        public Vector3 StartPosition
        {
            get
            {
                // The stored Y is ignored; the height is EffectiveStartpointHeight, which is 0
                // unless manual height is on.
                return new Vector3(startPosition.X, EffectiveStartpointHeight, startPosition.Z);
            }
            set
            {
                startPosition = value;
                // For a Point front the end follows the start. The backing field is written
                // directly, so EndPosition's setter and its own notification are not triggered.
                if (FrontType == FrontTypeEnum.Point)
                {
                    endPosition = StartPosition;
                }
                OnPositionsChanged();
            }
        }

        private Vector3 endPosition;

        public Vector3 EndPosition
        {
            get
            {
                // The stored Y is ignored here as well; the height comes from
                // effectiveEndpointHeight.
                return new Vector3(endPosition.X, effectiveEndpointHeight, endPosition.Z);
            }
            set
            {
                endPosition = value;
                // Mirror of the StartPosition setter: for a Point front the start follows the end
                // through its backing field.
                if (FrontType == FrontTypeEnum.Point)
                {
                    startPosition = EndPosition;
                }
                OnPositionsChanged();
            }
        }

        private void OnPositionsChanged()
        {
            // While updates are delayed, only a flag is set; DelayUpdate fires one event when it
            // is released.
            if (delayUpdate)
            {
                positionsChangePending = true;
                return;
            }
            ExtensionMethodsShared.Fire(positionsChanged);
        }

        private bool enableManualHeight;

        public bool EnableManualHeight
        {
            get { return enableManualHeight; }
            set
            {
                if (enableManualHeight != value)
                {
                    enableManualHeight = value;
                    OnPositionsChanged();
                }
            }
        }

        private bool enableManualEndpointHeight;

        public bool EnableManualEndpointHeight
        {
            get { return enableManualEndpointHeight; }
            set
            {
                if (enableManualEndpointHeight != value)
                {
                    enableManualEndpointHeight = value;
                    OnPositionsChanged();
                }
            }
        }

        private float startpointHeight;

        public float StartpointHeight
        {
            get { return startpointHeight; }
            set {
                if (startpointHeight != value)
                {
                    startpointHeight = value;
                    OnPositionsChanged();
                }
            }
        }

        private float endpointHeight;

        public float EndpointHeight
        {
            get { return endpointHeight; }
            set
            {
                if (endpointHeight != value)
                {
                    endpointHeight = value;
                    OnPositionsChanged();
                }
            }
        }

        public float EffectiveStartpointHeight
        {
            get
            {
                if (enableManualHeight)
                    return startpointHeight;
                else
                    return 0f;
            }
        }

        public float effectiveEndpointHeight
        {
            get
            {
                // With manual height on but no separate endpoint height, the end uses the start
                // height; for example, startpointHeight 12 gives 12 at both ends. With manual
                // height off, both ends are at 0.
                if (enableManualHeight)
                {
                    if (enableManualEndpointHeight)
                        return endpointHeight;
                    else
                        return startpointHeight;
                }
                else
                    return 0f;
            }
        }

        private Vector3 GetCenter()
        {
            return (StartPosition + EndPosition) * 0.5f;
        }

        [System.Xml.Serialization.XmlIgnore]
        private bool delayUpdate;

        public bool DelayUpdate
        {
            get { return delayUpdate; }
            set
            {
                if (delayUpdate != value)
                {
                    delayUpdate = value;
                    // Turning the delay off fires a single PositionsChanged if any changes arrived
                    // meanwhile, however many there were. Turning it on fires nothing.
                    if (!delayUpdate && positionsChangePending)
                    {
                        positionsChangePending = false;
                        ExtensionMethodsShared.Fire(positionsChanged);
                    }
                }
            }
        }

        private string name;

        public string Name
        {
            get { return name; }
            set
            {
                // Both the base OnChanged notification and PropertyChanged run, and only when the
                // name actually differs.
                if (name != value)
                {
                    name = value;
                    OnChanged();
                    if (propertyChanged != null)
                    {
                        propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("_Name"));
                    }
                }
            }
        }

        public Plane Plane
        {
            get
            {
                Vector3 a = EndPosition - StartPosition;
                // Below a squared length of 0.001 the endpoints count as one point, as for a Point
                // front, and a horizontal plane through the start with an upward normal is
                // returned.
                if (a.LengthSquared() > 0.001)
                {
                    // Rotates the start-to-end direction a quarter turn about the vertical axis to
                    // get the third point that defines the plane.
                    Vector3 b = Vector3.TransformCoordinate(a, Matrix.RotationY((float)Math.PI / 2));
                    return new Plane(StartPosition, EndPosition, new Vector3(b.X, StartPosition.Y, b.Z));
                }
                else
                {
                    return new Plane(StartPosition, new Vector3(0, 1, 0));
                }
            }
        }

        private float minInputX;

        [System.Xml.Serialization.XmlIgnore]
        public float MinInputX
        {
            get { return minInputX; }
            protected set { minInputX = value; }
        }

        private float maxInputX;

        [System.Xml.Serialization.XmlIgnore]
        public float MaxInputX
        {
            get { return maxInputX; }
            protected set { maxInputX = value; }
        }

        private int id;
        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        public virtual Vector3 Transform(Vector3 position)
        {
            // An empty input range would divide by zero below, so MaxInputX is widened by 0.1. The
            // new value stays stored.
            if (MinInputX == MaxInputX) {
                MaxInputX += 0.1f;
            }
            // u is the input's fraction of the range and is not clamped here. With the default
            // range -250..250, X = 0 gives 0.5 (the midpoint) and X = 250 gives 1 (EndPosition).
            float u = (position.X - MinInputX) / (MaxInputX - MinInputX);
            Vector3 v = Vector3.Lerp(StartPosition, EndPosition, u);
            // The input's Y is added on top of the height interpolated between the endpoints.
            v.Y += position.Y;
            return v;
        }

        public float InterpolateManaulHeight(float normalizedX)
        {
            // Anchors EffectiveStartpointHeight at 0 and effectiveEndpointHeight at 1, and passes
            // normalizedX as the position between them.
            return SlimEngine.MyMath.Lerp(0, EffectiveStartpointHeight, 1f, effectiveEndpointHeight, normalizedX);
        }

        public virtual Vector3 UnTransform(Vector3 transformedPosition)
        {
            Vector3 result;
            // Reverses Transform along X only. With the default endpoints and range, transformed X
            // 125 gives w = 375 / 500 = 0.75 and x = 0.75 * 500 - 250 = 125. Y is passed through
            // unchanged and Z is reset to 0.
            float w = (transformedPosition.X - StartPosition.X) / (EndPosition.X - StartPosition.X);
            float x = w * (MaxInputX - MinInputX) + MinInputX;
            result.X = x;
            result.Y = transformedPosition.Y;
            result.Z = 0;
            return result;
        }

        public virtual Vector3 Interpolate(Vector3 transformedPositionA, Vector3 transformedPositionB, float stepNormalized)
        {
            // A straight linear blend of positions that are already transformed; it is virtual, so
            // subclasses can replace it.
            return Vector3.Lerp(transformedPositionA, transformedPositionB, stepNormalized);
        }

        public override void OnDeserialized(DeserializationArgs args)
        {
            base.OnDeserialized(args);
        }

        public override string ToString()
        {
            // The constructor sets a default name, which backs the assertion that the result is
            // not null.
            string a = Name;
            Contract.Assert(a != null);
            return a;
        }

        void IMySerializable.BeforeSerialized(SerializationArgs a)
        {
        }
    }
}
