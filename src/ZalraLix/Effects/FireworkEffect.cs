using System;
using System.Collections.Generic;
using System.Linq.Bridge;
using SlimDX;
using System.IO;
using System.Xml.Serialization;

using System.Windows.Forms;
using ZalraLix.Camera_System;
using ZalraLix.Online;

namespace ZalraLix.Effects
{
	/// <summary>
	/// Holds the definition of a firework effect.
	/// </summary>
    [Serializable]
    public class FireworkEffect : BaseEffectNode, IFileSerializable, IMySerializable, ILibraryItem
    {
        #region ctor
        /// <summary>
        /// Every new effect starts with an empty name under the default user name, an empty
        /// override table and fresh metadata, so Identifier, Overrides and Metadata are never null
        /// after construction.
        /// </summary>
        public FireworkEffect()
        {
            Identifier = new EffectIdentifier(string.Empty, Properties.Settings.Default.DefaultUserName);
            Overrides = new Dictionary<Override, FireworkEffect>();
            Metadata = new Effects.Metadata();
        }

        /// <summary>
        /// The given node becomes the single root child. AcceptsChild is not consulted here.
        /// </summary>
        public FireworkEffect(BaseEffectNode root)
            : this()
        {
            Children.Add(root);
        }
        #endregion

        #region Properties and fields

        /// <summary>
        /// The identifier of this effect.
        /// When two <see cref="EffectItem"/>s have the same Name and Author, they are considered to be equal.
        /// </summary>
        public EffectIdentifier Identifier { get; set;}

        /// <summary>
        /// Information about the source of the effect if it originated from the online platform
        /// </summary>
        public EffectSourceInfo EffectSource { get; set; }

        /// <summary>
        /// Some metadata not specific to one single FE object. Includes MCode and media.
        /// </summary>
        public Metadata Metadata { get; set; }
      
        #region Interface redirects
        // For IFileSerializable
        [XmlIgnore]
        public new BaseIdentifier BaseID
        {
            // Hides the base BaseID so that IFileSerializable callers see this effect's
            // Identifier.
            get { return Identifier; }
        }
        #endregion

        #region Additional interface implementations

        #region Overrides
        /// <summary>
        /// Override dictonary. Key is the type of override, the value the FireworkEffect that is the override.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        [XmlIgnore]
        public Dictionary<Override, FireworkEffect> Overrides { get; set; }
        #endregion


        /// <summary>
        /// The effect's author.
        /// </summary>
        [XmlIgnore]
        public string Author
        {
            get
            {
                return Identifier.Author;
            }
            set
            {
                Identifier.Author = value;
            }
        }

        /// <summary>
        /// The effects name.
        /// </summary>
        [XmlIgnore]
        public string Name
        {
            get
            {
                return Identifier.Name;
            }
            set
            {
                Identifier.Name = value;
            }
        }


        #region IFileSerializable Members

        /// <summary>
        /// Name of the File.
        /// </summary>
        [XmlIgnore]
        public string FileName { get; set; }


        [XmlIgnore]
        private bool read_only;
        /// <summary>
        /// Whether this item is read-only
        /// </summary>
        [XmlIgnore]
        public bool ReadOnly
        {
            get
            {
                return read_only;
            }
            set
            {
                read_only = value;
            }
        }

        #endregion

        #endregion
        #endregion

        #region methods
        #region deserialization

        /// <summary>
        /// The stream is closed when deserialization returns or throws. The file name is passed on
        /// as the source path.
        /// </summary>
        internal static FireworkEffect LoadFromFile(string fileName)
        {
            using (var file = File.OpenRead(fileName))
            {
                return LoadFromStream(file, fileName);
            }
        }

        internal static FireworkEffect LoadFromStream(Stream fileName, string path)
        {
            return SerializeHelper.LoadFromStream<FireworkEffect>(fileName, null, true, path);
        }

        /// <summary>
        /// Deserializes the <see cref="FireworkEffect"/> in the given data.
        /// </summary>
        internal static FireworkEffect LoadFromText(string data)
        {
            // Text-loaded effects have an empty source path.
            using (System.IO.Stream str = data.ToStream())
                return LoadFromStream(str, String.Empty);
        }

        /// <summary>
        /// Gets the tags.
        /// </summary>
        /// <returns></returns>
        public TagCollection GetAutoTags()
        {
            // The node tags gathered by GetTags come first. Author and Source are then appended to
            // them.
            TagCollection tags = new TagCollection();
            GetTags(tags);

            tags.Add("Author", Author);

            string effectlocation = String.Empty;
            // The standard-effect path is checked first, so a standard effect that also has
            // EffectSource set is tagged "Standard Effect", not "Online". FileName must be
            // non-null here.
            if (FileName.StartsWith(GlobalSettings.GetInstance().StandardEffectPath))
                effectlocation = "Standard Effect";
            else if (EffectSource != null)
                effectlocation = "Online";
            else
                effectlocation = "Library";

            tags.Add("Source", effectlocation);

            return tags;
        }
        #endregion

        #region tree
        /// <summary>
        /// Determines if this node can have a child of the given type.
        /// </summary>
        /// <param name="childType">The child Type.</param>
        /// <returns>
        /// True if a child of the given type is allowed.
        /// </returns>
        public override bool AcceptsChild(Type childType)
        {
            // Only an IEffectRoot is accepted, and only while the effect has no child yet. An
            // effect therefore has at most one root.
            return typeof(IEffectRoot).IsAssignableFrom(childType) && Children.Count < 1;
        }

        /// <summary>
        /// Determines if the given child of this node can be removed from the tree.
        /// </summary>
        /// <param name="node">Child node to check.</param>
        /// <returns></returns>
        public virtual bool CanRemove(MyTreeNode<BaseEffectNode> node)
        {
            return true;
        }
        #endregion

        #region (de)serialization
        /// <summary>
        /// Called when object has been deserialized.
        /// </summary>
        /// <param name="args"><see cref="DeserializationArgs"/> objects.</param>
        public override void OnDeserialized(DeserializationArgs args)
        {
            base.OnDeserialized(args);
        }

        /// <summary>
        /// Called before serialization takes place.
        /// </summary>
        /// <param name="args"><see cref="SerializationArgs"/> object.</param>
        public override void BeforeSerialized(SerializationArgs args)
        {
            base.BeforeSerialized(args);
        }
        #endregion

        #region utility
        /// <summary>
        /// Returns a new <see cref="FireworkEffect"/> which is initialized as default shell.
        /// </summary>
        /// <returns>New <see cref="FireworkEffect"/>.</returns>
        public static FireworkEffect NewDefaultShell()
        {
            FireworkEffect fe = new FireworkEffect();

            // The root goes in through AddChild, so it is subject to the same tree rules as nodes
            // added in the editor.
            fe.AddChild(Shell.NewDefaultShell());

            return fe;
        }

        internal static FireworkEffect NewMineEffect()
        {
            FireworkEffect fe = new FireworkEffect();

            fe.AddChild(new Mine());

            return fe;
        }
        /// <summary>
        /// Returns a new empty <see cref="FireworkEffect"/>.
        /// </summary>
        /// <returns>New <see cref="FireworkEffect"/>.</returns>
        public static FireworkEffect NewEmpty()
        {
            return new FireworkEffect();
        }

        /// <summary>
        /// Checks if this <see cref="FireworkEffect"/> is empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // Empty means no root node. Name, metadata and overrides are not considered.
                return Children.Count == 0;
            }
        }

        internal BaseEffectNode GetFirstChild()
        {
            if (Children.Count > 0)
                return Children[0];
            return null;
        }

        /// <summary>
        /// Used by FileSaveDialog to indicate the filetype to the user
        /// </summary>
        public string FileTypeDescription
        {
            get
            {
                return L.Loc("Fireworks Effect");
            }
        }

        public string Extension
        {
            get
            {
                return ".fwe";
            }
        }

        /// <summary>
        /// String representation of the <see cref="FireworkEffect"/>.
        /// </summary>
        /// <returns><see cref="string"/></returns>
        public override string ToString()
        {
            return Identifier.ToString();
        }

        /// <summary>
        /// The effect and its file, for messages.
        /// </summary>
        internal string ToStringWithFileName()
        {
            return Identifier + " (" + FileName + ")";
        }

        /// <summary>
        /// Gets the version of Fireworks Simulator that created this effect.
        /// </summary>
        public MyVersion AuthorSoftwareVersion { get; set; }



        [XmlIgnore]
        public Serialization.Hash16Byte MD5Hash { get; set; }

        #endregion

        #region Content timing

        /// <summary>
        /// DON'T use this for setting the camera initially, ever!
        /// Because the thumbnail is rendered using this, but the camera is also changed it's a 
        /// graphic loop of a rendering based on the last rendered thumbnail rendering!
        /// </summary>
        internal void ComputeFlashTime(out float lastExplosionTime, ref DirectCamera camera)
        {
            // The camera is moved as a side effect, before any timing is worked out. Callers
            // always get a repositioned camera, even when no timing branch matches.
            PositionCameraForRoot(ref camera, out _);

            // Stays 0 for a shell that has neither bursting charges nor eruptions.
            lastExplosionTime = 0;

            var shell = GetFirstChild() as Shell;
            var cake = GetFirstChild() as Cake;

            if (shell != null)
            {
                var explosions = shell.GetChildrenByType<BurstingCharge>();
                if (explosions.Count > 0)
                {
                    // The delay of the chosen charge is the base time. The brightest time of what
                    // it ejects is added to it below.
                    var lastExplosion = explosions.OrderBy(x => x.Delay).Last();
                    lastExplosionTime = lastExplosion.Delay;

                    var primExplosions = lastExplosion.GetChildrenByType<INodeWithParticles>().FirstOrDefault();
                    var subShells = lastExplosion.GetChildrenByType<SubShells>().FirstOrDefault();

                    // Particle-emitting children take precedence over subshells.
                    if (primExplosions != null)
                    {
                        lastExplosionTime += primExplosions.GetBrightestTime();
                        return;
                    }
                    if (subShells != null)
                    {
                        // For subshells, time is the outer charge delay plus the first inner
                        // charge delay plus the brightest time of that charge's stars. Example:
                        // delays 3.0 and 1.2 with a brightest time of 0.5 give 4.7.
                        var subshellburstingcharge = subShells.GetChildrenByType<BurstingCharge>().FirstOrDefault();
                        Stars stars = null;
                        if (subshellburstingcharge != null)
                        {
                            stars = subshellburstingcharge.GetChildrenByType<Stars>().FirstOrDefault();
                            lastExplosionTime += subshellburstingcharge.Delay;
                        }
                        if (stars != null)
                        {
                            lastExplosionTime += stars.GetBrightestTime();
                            return;
                        }
                    }
                    else
                    {
                        // A charge with neither particles nor subshells flashes a fixed 0.03
                        // seconds after it fires.
                        lastExplosionTime += 0.03f;
                        return;
                    }
                    return;
                }
                else
                {
                    var allEruptions = shell.GetChildrenByType<Eruption>();
                    if (allEruptions.Count > 0)
                    {
                        // Only the first eruption is used, and its midpoint is taken as the flash.
                        lastExplosionTime = allEruptions.First().GetHalfDuration();
                        return;
                    }
                }
            }
            else if (cake != null)
            {
                var delays = new List<float>();
                float ___Delay;
                // The first output of GetTimeInfo is not used. Only the collected delay list
                // matters.
                cake.GetTimeInfo(out ___Delay, delays);
                if (delays.Count == 0)
                {
                    // A cake without delays falls back to 40% of its duration. For example, 10
                    // seconds gives 4.0.
                    lastExplosionTime = cake.GetDuration() * 0.4f;
                    return;
                }
                else
                {
                    // The last entry of the delay list, in the order GetTimeInfo filled it.
                    lastExplosionTime = delays.Last();
                    return;
                }
            }
            else
                lastExplosionTime = GetDuration() * 0.4f;
        }

        public float MortarDiameter
        {
            get
            {
                // Returns 0 for an empty effect and for any root other than a shell.
                var root = GetFirstChild();
                if (root == null) return 0;
                var   sh = (root as Shell);
                if (sh != null)
                    return sh.Diameter;
                return 0;
            }
        }

        public bool HasMortar
        {
            get
            {
                var root = GetFirstChild();
                return root is Shell;
            }
        }

        private void PositionCamera(ref DirectCamera camera, BaseEffectNode child, out FramingBounds extends)
        {
            // The default frame height when the child matches no branch. A null child also lands
            // here.
            float displayMaxHeight = 200;
            var mortar = child as Mortar2;
            var cake = child as Cake;
            var sun = child as Sun;

            if (mortar != null)
            {
                var shell = child as Shell;
                // Only a Shell can lack lift. Any other Mortar2 is always framed by its predicted
                // flight.
                bool shellLacksLift = shell != null && !shell.HasLiftCharge;

                if (!shellLacksLift)
                {
                    float minHeightAchieved;
                    var maxHeight = mortar.PredictMaximumHeight(out minHeightAchieved);
                    extends = new FramingBounds();
                    extends.Height = maxHeight;

                    // The burst allowance is at least 135, or half the largest average burst
                    // diameter if that is larger. Example: a diameter of 300 gives 150.
                    float burstAltitude = 135;
                    if (shell != null)
                    {
                        var burstsize = (shell.Children.OfType<BurstingCharge>().MaxOrDefault(b => b.AverageDiameter)) * 0.5f;
                        burstAltitude = Math.Max(burstAltitude, burstsize);
                    }
                    // The frame covers the predicted apex plus the burst allowance above it.
                    displayMaxHeight = maxHeight + burstAltitude;
                    extends.Span = burstAltitude;
                }
                else
                {
                    var maxChargeSize = shell.GetChildrenByType<BurstingCharge>().MaxOrDefault(x => x.Energy);
                    var maxEruptionSpeed = shell.GetChildrenByType<Eruption>().MaxOrDefault(x => x.Speed);
                    // Without lift the shell bursts near the ground. The largest charge energy or
                    // eruption speed is used directly as the frame height.
                    displayMaxHeight = Math.Max(maxChargeSize, maxEruptionSpeed);
                    extends = new FramingBounds();
                }
            }
            else if (cake != null)
            {
                // Each cake child is framed on its own. Extents are merged by maximum and the
                // camera is not changed by the code below.
                var cameras = new List<DirectCamera>();
                var totalextends = new FramingBounds();
                foreach (var child2 in cake.Children)
                {
                    DirectCamera cam = new DirectCamera();
                    FramingBounds exte;
                    PositionCamera(ref cam, child2, out exte);
                    totalextends = FramingBounds.Merge(totalextends, exte);
                    cameras.Add(cam);
                }
                if (cameras.Count > 0)
                    camera = cameras.MaxElement(x => -x.Position.Z);
                extends = totalextends;
                return;
            }
            else if (sun != null)
            {
                // A sun is framed at four times its height above ground. Example: a height of 50
                // gives a frame of 200.
                displayMaxHeight = (sun.HeightAboveGround * 4);
                extends = new FramingBounds();
                extends.Span = displayMaxHeight;
            }
            else
            {
                extends = new FramingBounds();
            }

            // The target sits 20 units below the middle of the frame height.
            var focus_altitude = (displayMaxHeight / 2) - 20;
      
            camera.Target = new Vector3(0, focus_altitude, 0);
            // The distance makes the frame height exactly fill the vertical FOV: distance =
            // (height/2) / tan(fov/2). Example: height 200 and FOV 90° give focus 80 and Z = -100.
            camera.Position = new Vector3(0, focus_altitude, -displayMaxHeight / 2 / (float)Math.Tan(camera.VerticalFOV / 2));
        }

        internal void PositionCameraForRoot(ref DirectCamera camera, out FramingBounds extends)
        {
            PositionCamera(ref camera, GetFirstChild(), out extends);
        }

        internal float GetEarliestCueTime()
        {
            var allcues = GetCueEvents();
            // The earliest start time over all cue events.
            return allcues.OrderBy(x => x.StartTime).FirstOrDefault().StartTime;
        }

        internal float GetExplosionCueTime(int index)
        {
            var allcues = GetCueEvents();
            var allExplosions = allcues.Where(y => y.Type == CueEvent.EventTypeEnum.Explosion);
            var allExplosionTimes = allExplosions.OrderBy(x => x.StartTime).ToList();
            // An index past the last explosion yields 0 rather than throwing. Explosions are
            // counted in order of start time.
            if (allExplosionTimes.Count <= index)
                return 0;
            else
                return allExplosionTimes[index].StartTime;
        }
        
        /// <summary>
        /// Gets the number of shots of this effect: the shot count of a cake, otherwise one.
        /// </summary>
        /// <returns></returns>
        internal int GetShotCount()
        {
            var root = GetFirstChild();
            var cake = root as Cake;
            if (cake != null)
                return cake.NrShots;

            return 1;
        }


        /// <summary>
        /// This function calculates the height and the span of the effect as seen from the camera.
        /// Useful for deciding how to display the fuse-fireworks effects.
        /// </summary>
        /// <returns></returns>
        internal FramingBounds GetFramingBounds()
        {
            // A throwaway camera is used, so only the extents matter and no caller camera is
            // touched.
            var camera = new DirectCamera();
            FramingBounds ret;
            PositionCameraForRoot(ref camera, out ret);
            return ret;
        }

        private Stars GetMainStar()
        {
            var stars = GetDescendantsByType<Stars>();
            if (stars.Any())
            {
                // The Stars node with the highest Count is the one that represents the effect.
                return stars.MaxElement(x => x.Count);
            }
            return null;
        }

        /// <summary>
        /// Tries to find the <see cref="BurnColor"/> to indicate in the interface.
        /// </summary>
        [XmlIgnore]
        public BurnColor MainColor
        {
            get
            {
                var stars = GetMainStar();
                if (stars != null)
                    return stars.Color;
                // Effects without stars report Invisible, never null.
                return new BurnColor() { Color = BurnColor.ColorEnum.Invisible};
            }
        }
        #endregion

        #region Temporary implementation

        /// <summary>
        /// Initializes a new BaseEffectNode that is placed after the referenced node.
        /// </summary>
        /// <param name="referenced"></param>
        /// <param name="newnode"></param>
        internal void InitializeNode(BaseEffectNode referenced, BaseEffectNode newnode)
        {
            // The ancestors of the referenced node form the context in which the new node is
            // initialized.
            var stack = MyTreeNode<BaseEffectNode>.TraversalStack.GetAllAncestors(this, referenced);

            newnode.InitNew(stack);


            var nodewithparticles = newnode as INodeWithParticles;
            if (nodewithparticles != null)
            {
                // Applies inside any Mine ancestor, or when the direct parent is a bursting charge
                // with a delay under 0.01 seconds.
                if (stack.ContainsType<Mine>() || (stack.Count > 0 && stack.Peek() is BurstingCharge && ((BurstingCharge) stack.Peek()).Delay < 0.01))
                {   // Inside a mine, or directly after the launch you see rainbow. Make it white instead.
                    nodewithparticles.Distribution = MineDistribution.Default;
                }
            }
        }

        #endregion

        #endregion

        internal struct FramingBounds
        {
            public float Height;
            public float Span;

            /// <summary>
            /// Merging takes the larger value of each field independently, so the result can
            /// combine height from one input and span from another.
            /// </summary>
            public static FramingBounds Merge(FramingBounds first, FramingBounds second)
            {
                FramingBounds merged = new FramingBounds();
                merged.Height = Math.Max(first.Height, second.Height);
                merged.Span = Math.Max(first.Span, second.Span);
                return merged;
            }
        }
    }
}
